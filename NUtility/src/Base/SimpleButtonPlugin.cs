/*
 * Base for a screen made of one vertical column of command buttons whose labels double as command
 * strings. Activate builds everything once: Initialise takes the skin helper from GetSkinHelper
 * and the labels from GetButtonList. When a button is chosen, the button list calls back through
 * HandleButtonCommand into HandleCommand. Rendering and input calls use uiButtonList, so they rely
 * on Activate having run first. Escape and the default Main Menu command both leave the screen by
 * activating a null screen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace NUtility.Base
{
    public class SimpleButtonPlugin : IScreenPlugin, Controls.UiButtonList.IUiButtonListCallback
    {
        protected bool initialised;
        
        protected SkinHelper skinHelper;
        protected Controls.UiButtonList uiButtonList;

        #region Setup

        /// <summary>
        /// Each string becomes both a button label and the command passed to HandleCommand. At
        /// least one is needed, because the button list reads its first name.
        /// </summary>
        protected virtual String[] GetButtonList()
        {
            return new String[] { "Main Menu" };
        }

        protected virtual void HandleCommand(String command)
        {
            switch (command)
            {
                case "Main Menu":
                    PluginHelperFactory.GetPluginHelper().ActivateScreen(null);
                    break;
            }
        }

        protected virtual void Initialise()
        {
            // The base GetSkinHelper returns this same field, so it stays null unless a subclass
            // sets the field or overrides the getter.
            skinHelper = GetSkinHelper();

            List<String> buttonList = new List<String>();
            buttonList.AddRange(GetButtonList());

            uiButtonList = new Controls.UiButtonList("ScreenButtonNormal", "ScreenButtonSelected", buttonList, skinHelper, this);
        }

        protected virtual SkinHelper GetSkinHelper()
        {
            return skinHelper;
        }

        #endregion

        #region IScreenPlugin Members

        public virtual String GetName()
        {
            return "SimpleButtonListPlugin";
        }

        public virtual String GetDescription()
        {
            return GetName();
        }

        public virtual void Activate()
        {
            // The flag makes setup run only on the first activation; later activations reuse the
            // same buttons.
            if (!initialised)
            {
                Initialise();
                initialised = true;
            }
        }

        public virtual void Deactivate()
        {
        }

        public virtual Boolean NeedsRendering()
        {
            return uiButtonList.NeedsRendering();
        }

        public virtual List<UiElement> GetRenderList()
        {
            List<UiElement> renderList = new List<UiElement>();

            renderList.AddRange(uiButtonList.GetRenderList());

            return renderList;
        }

        public virtual Boolean OnClick(PointF location)
        {
            if (uiButtonList.OnClick(location))
            {
                return true;
            }

            return false;
        }

        public virtual Boolean OnDblClick(PointF location)
        {
            return false;
        }

        public virtual Boolean OnKeyDown(KeyEventArgs e)
        {
            Boolean handled = true;
            switch (e.KeyCode)
            {
                // Escape is checked before the buttons see the key, so it leaves the screen
                // whichever button is selected.
                case Keys.Escape:
                    PluginHelperFactory.GetPluginHelper().ActivateScreen(null);
                    break;

                default:
                    handled = false;
                    break;
            }

            if (!handled)
            {
                handled = uiButtonList.OnKeyDown(e);
            }

            return handled;
        }

        /// <summary>
        /// The wheel is turned into Up or Down and sent through the virtual OnKeyDown, so a
        /// subclass that routes keys to another control routes the wheel there too; a zero delta
        /// does nothing.
        /// </summary>
        public virtual void OnMouseWheel(MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                OnKeyDown(new KeyEventArgs(Keys.Up));
            }
            else if (e.Delta < 0)
            {
                OnKeyDown(new KeyEventArgs(Keys.Down));
            }
        }

        public virtual Boolean OnMouseMove(PointF location)
        {
            return false;
        }

        public virtual void SetPluginCallback(IPluginCallback callback)
        {
        }

        public virtual void Dispose()
        {
            uiButtonList.Dispose();
        }

        #endregion

        #region IUiButtonListCallback Members

        public void HandleButtonCommand(string buttonName)
        {
            HandleCommand(buttonName);
        }

        #endregion
    }
}
