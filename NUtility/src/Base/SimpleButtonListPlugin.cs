/*
 * Adds a selectable list beside the inherited column of command buttons, so one screen shows both
 * and keyboard focus moves between them. The focus field records which part receives keys. Right
 * on the buttons hands focus to a visible list, and the list's ExitLeft callback hands it back;
 * each switch sets both parts' Selected flags together. Clicks and double-clicks try the buttons
 * first and move focus to the list only when the list takes the click. Subclasses fill the list in
 * PopulateList and react to items through ActivateItem and SelectedItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


namespace NUtility.Base
{
    public class SimpleButtonListPlugin : SimpleButtonPlugin, Controls.UiList.IUiListCallback
    {
        protected enum Focus
        {
            FOCUS_ON_BUTTONS,
            FOCUS_ON_LIST
        }

        /// <summary>
        /// Starts on the buttons, and must agree with which of uiList and uiButtonList has Selected
        /// set, which is why every switch below sets all three.
        /// </summary>
        protected Focus focus = Focus.FOCUS_ON_BUTTONS;
        protected Controls.UiList uiList;

        #region Setup

        /// <summary>
        /// Hook run once from Initialise, after uiList exists; the base leaves the list empty.
        /// </summary>
        protected virtual void PopulateList()
        {
        }

        protected override void Initialise()
        {
            // The base call must come first because it sets skinHelper and uiButtonList, which the
            // list constructor and later focus switches use.
            base.Initialise();

            uiList = new Controls.UiList(this, "View", "Item", new Hashtable(), skinHelper, Controls.UiList.ViewMode.LIST);

            PopulateList();
        }

        #endregion

        #region IScreenPlugin Members

        /// <summary>
        /// Both parts are asked on every poll, so each finishes its pending move, and a change in
        /// either one redraws the screen.
        /// </summary>
        public override Boolean NeedsRendering()
        {
            return base.NeedsRendering() | uiList.NeedsRendering();
        }

        public override List<UiElement> GetRenderList()
        {
            List<UiElement> renderList = uiList.GetRenderList();
            renderList.AddRange(base.GetRenderList());
            return renderList;
        }

        public override Boolean OnKeyDown(KeyEventArgs e)
        {
            // Keys the list does not consume fall through to the base, which handles Escape. At
            // that point the button list has no selected button, since setting its Selected to
            // false clears them all, so Up and Down move nothing.
            if (focus == Focus.FOCUS_ON_LIST)
            {
                if (uiList.OnKeyDown(e))
                {
                    return true;
                }
            }
            else if (focus == Focus.FOCUS_ON_BUTTONS && e.KeyCode == Keys.Right && uiList.Visible)
            {
                focus = Focus.FOCUS_ON_LIST;
                uiList.Selected = true;
                uiButtonList.Selected = false;
                return true;
            }
            return base.OnKeyDown(e);
        }

        public override Boolean OnClick(PointF location)
        {
            // Buttons take the click first, and a click on a button leaves the focus field as it
            // was.
            if (base.OnClick(location))
            {
                return true;
            }

            if (uiList.OnClick(location))
            {
                focus = Focus.FOCUS_ON_LIST;
                uiList.Selected = true;
                uiButtonList.Selected = false;
                return true;
            }

            return false;
        }

        public override Boolean OnDblClick(PointF location)
        {
            if (base.OnDblClick(location))
            {
                return true;
            }

            if (uiList.OnDblClick(location))
            {
                focus = Focus.FOCUS_ON_LIST;
                uiList.Selected = true;
                uiButtonList.Selected = false;
                return true;
            }

            return false;
        }

        public override void Dispose()
        {
            uiList.Dispose();
            base.Dispose();
        }
        #endregion

        #region UiList.IUiListCallback Members

        public virtual void ActivateItem(Controls.UiList.ListObject selectedObject)
        {
        }

        public virtual void SelectedItem(Controls.UiList.ListObject selectedObject)
        {
        }

        public void ExitLeft()
        {
            focus = Focus.FOCUS_ON_BUTTONS;
            uiList.Selected = false;
            uiButtonList.Selected = true;
        }

        public void ExitRight()
        {
        }

        public void ExitUp()
        {
        }

        public void ExitDown()
        {
        }

        #endregion
    }
}
