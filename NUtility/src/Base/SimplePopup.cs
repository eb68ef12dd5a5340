/*
 * Base popup that draws one background element built from the skin and an argument table, and
 * turns Close and Escape into closing the popup. Commands go through HandleCommand. For a close,
 * it tells the callback Closing and clears the active popup; any other command is passed on to the
 * callback unchanged. Most members are no-ops for subclasses to override, and NeedsRendering
 * returns false here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


namespace NUtility.Base
{
    public class SimplePopup : IScreenPlugin
    {
        protected Hashtable args;
        protected SkinHelper skinHelper;
        protected Controls.UiStatic backgroundUiStatic;
        protected IPluginCallback callback;

        protected bool initialised;

        public SimplePopup(SkinHelper skinHelper, string backgroundElementName, Hashtable args, IPluginCallback callback)
        {
            this.skinHelper = skinHelper;
            this.args = args;
            this.callback = callback;

            this.backgroundUiStatic = new Controls.UiStatic(backgroundElementName, args, skinHelper);
        }

        protected void Initialise()
        {
        }

        public Hashtable Args
        {
            get
            {
                return args;
            }
        }

        /// <summary>
        /// Returns true only for Close and Escape. Other commands return false even though the
        /// callback has received them, and with no callback they are dropped.
        /// </summary>
        public bool HandleCommand(string command)
        {
            bool handled = true;

            switch (command)
            {
                case "Close":
                case "Escape":
                    if (callback != null)
                    {
                        // The callback hears Closing before the popup is removed, and gets the
                        // same args table the popup was built with.
                        callback.PluginCallback(this, "Closing", args);
                    }
                    PluginHelperFactory.GetPluginHelper().ActivatePopup(null);
                    break;

                default:
                    handled = false;
                    break;
            }
            if (!handled && callback != null)
            {
                callback.PluginCallback(this, command, args);
            }
            return handled;
        }

        public string GetName()
        {
            return "Popup";
        }

        public string GetDescription()
        {
            return "Popup";
        }

        public virtual void Activate()
        {
            // Initialise is empty and not virtual, so on first activation this only sets the flag.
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
            return false;
        }

        public virtual List<UiElement> GetRenderList()
        {
            return backgroundUiStatic.GetRenderList();
        }

        public virtual Boolean OnClick(PointF location)
        {
            return false;
        }

        public virtual Boolean OnDblClick(PointF location)
        {
            return false;
        }

        public virtual Boolean OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                return HandleCommand("Escape");
            }
            return false;
        }

        public virtual void OnMouseWheel(MouseEventArgs e)
        {
            // The wheel becomes Left or Right and is sent through the virtual OnKeyDown, so popups
            // with side-by-side buttons move between them.
            if (e.Delta > 0)
            {
                OnKeyDown(new KeyEventArgs(Keys.Left));
            }
            else if (e.Delta < 0)
            {
                OnKeyDown(new KeyEventArgs(Keys.Right));
            }
        }

        public virtual Boolean OnMouseMove(PointF location)
        {
            return false;
        }

        public virtual void SetPluginCallback(IPluginCallback callback)
        {
            this.callback = callback;
        }

        public virtual void Dispose()
        {
            //clean up

            if (backgroundUiStatic != null)
            {
                backgroundUiStatic.Dispose();
            }
            // The field is cleared even when it was already null, so repeated Dispose calls do
            // nothing more.
            backgroundUiStatic = null;
        }
    }
}
