/*
 * Vertical column of UiButton controls built from a list of names, stacked under the first
 * button's skin position, that reports choices by button name through IUiButtonListCallback. Up
 * and Down do not light the new button at once. Instead they clear the current one and store the
 * target in nextButtonIndex, and the next NeedsRendering call selects it and asks for a redraw.
 * The Selected property hides or restores the highlight as the whole list loses or gains focus,
 * remembering the position in lastSelectedIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace NUtility.Controls
{
    public class UiButtonList : UiControl
    {
        private List<UiButton> buttonList;
        private List<String> buttonNames;
        private IUiButtonListCallback callback;

        /// <summary>
        /// Button restored when the list regains focus; saved when the list loses focus.
        /// </summary>
        private int lastSelectedIndex = 0;

        /// <summary>
        /// Pending target of an Up or Down move, or -1 when there is none; while it is set, no
        /// button is selected.
        /// </summary>
        private int nextButtonIndex = -1;

        /// <summary>
        /// Gap between stacked buttons: 0.5 plus any offset attribute on the normal skin element.
        /// </summary>
        private float verticalOffset = 0.5f;

        /// <summary>
        /// buttonNames[0] is read first, so an empty list throws; the same list object is kept, not
        /// copied.
        /// </summary>
        public UiButtonList(string normalElementName, string selectedElementName, List<String> buttonNames, SkinHelper skinHelper, IUiButtonListCallback callback)
            : base(buttonNames[0] + "...etc...", new Hashtable(), skinHelper)
        {
            this.callback = callback;
            this.buttonNames = buttonNames;

            buttonList = new List<UiButton>();
            foreach (string buttonName in buttonNames)
            {
                buttonList.Add(new UiButton(normalElementName, selectedElementName, buttonName, new Hashtable(), skinHelper));
            }

            if (skinHelper.GetElementNode(normalElementName)!=null&&skinHelper.GetElementNode(normalElementName).Attributes.GetNamedItem("offset") != null)
            {
                verticalOffset += float.Parse(skinHelper.GetElementNode(normalElementName).Attributes.GetNamedItem("offset").InnerText, System.Globalization.NumberFormatInfo.InvariantInfo);
            }

            for (int i = 0; i < buttonList.Count; i++)
            {
                UiButton button = buttonList[i];
                // Every button takes the first one's X, width and height and moves down by height
                // plus gap. For example, a first button at Y 100 with height 40 and gap 2.5 gives
                // Y 100, 142.5 and 185.
                button.Location = new System.Drawing.RectangleF(buttonList[0].Location.X, buttonList[0].Location.Y + (i * (buttonList[0].Location.Height + verticalOffset)), buttonList[0].Location.Width, buttonList[0].Location.Height);
            }

            buttonList[0].Selected = true;
        }

        public List<String> GetButtonNames()
        {
            return buttonNames;
        }

        public override Boolean NeedsRendering()
        {
            // Applies a pending move by selecting the target button and requesting a redraw; with
            // no move pending, the list asks for nothing.
            if (nextButtonIndex != -1)
            {
                buttonList[nextButtonIndex].Selected = true;
                nextButtonIndex = -1;
                return true;
            }
            return false;
        }

        public int GetSelectedButtonIndex()
        {
            int buttonIndex = -1;

            // Gives -1 when the list is not focused or when a move is pending, since then no
            // button is selected.
            if (Selected)
            {
                buttonIndex = 0;
                foreach (UiButton button in buttonList)
                {
                    if (button.Selected)
                    {
                        return buttonIndex;
                    }
                    buttonIndex++;
                }
            }
            return -1;
        }

        public override Boolean OnClick(PointF point)
        {
            Boolean handled = false;
            foreach (UiButton button in buttonList)
            {
                // Every button under the point fires its command and becomes selected, and all
                // others lose selection. A click outside every button therefore clears the
                // highlight before the base handles it.
                if (button.Location.Contains(point))
                {
                    callback.HandleButtonCommand(button.Name);
                    button.Selected = true;
                    handled = true;
                }
                else
                {
                    button.Selected = false;
                }
            }

            if (handled)
            {
                return true;
            }

            return base.OnClick(point);
        }

        public override List<UiElement> GetRenderList()
        {
            List<UiElement> renderList = new List<UiElement>();
            if (visible)
            {
                foreach (UiButton button in buttonList)
                {
                    renderList.AddRange(button.GetRenderList());
                }
            }
            return renderList;
        }

        public Boolean OnKeyDown(KeyEventArgs e)
        {
            Boolean handled = true;
            switch (e.KeyCode)
            {
                // Only the first selected button fires. During a pending move none is selected, so
                // Return does nothing but still counts as handled.
                case Keys.Return:
                    foreach (UiButton button in buttonList)
                    {
                        if (button.Selected)
                        {
                            callback.HandleButtonCommand(button.Name);
                            break;
                        }
                    }
                    break;

                case Keys.Up:
                    for (int i = 0; i < buttonList.Count; i++)
                    {
                        if (buttonList[i].Selected)
                        {
                            // Up wraps from the first button to the last; with three buttons, 0
                            // goes to 2.
                            int previousButton = i - 1;
                            if (previousButton < 0)
                            {
                                previousButton = buttonList.Count - 1;
                            }
                            buttonList[i].Selected = false;
                            nextButtonIndex = previousButton;
                            break;
                        }
                    }
                    break;

                case Keys.Down:
                    for (int i = 0; i < buttonList.Count; i++)
                    {
                        if (buttonList[i].Selected)
                        {
                            // Down wraps from the last button back to 0.
                            int nextButton = i + 1;
                            if (nextButton >= buttonList.Count)
                            {
                                nextButton = 0;
                            }
                            buttonList[i].Selected = false;
                            nextButtonIndex = nextButton;
                            break;
                        }
                    }
                    break;

                default:
                    handled = false;
                    break;
            }

            return handled;
        }

        public override Boolean Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                // Gaining focus clears every button and re-selects the one at lastSelectedIndex.
                base.Selected = value;
                if (value)
                {
                    for (int i = 0; i < buttonList.Count; i++)
                    {
                        buttonList[i].Selected = false;
                        if (i == lastSelectedIndex)
                        {
                            buttonList[i].Selected = true;
                        }
                    }
                }
                else
                {
                    // A move still waiting for the render poll is saved as the selected button, so
                    // it does not light up while unfocused and focus returns to it.
                    if (nextButtonIndex != -1)
                    {
                        lastSelectedIndex = nextButtonIndex;
                        nextButtonIndex = -1;
                    }
                    for (int i = 0; i < buttonList.Count; i++)
                    {
                        if (buttonList[i].Selected)
                        {
                            lastSelectedIndex = i;
                        }
                        buttonList[i].Selected = false;
                    }
                }
            }
        }

        public override void Dispose()
        {
            foreach (UiButton button in buttonList)
            {
                button.Dispose();
            }
        }

        #region IUiButtonListCallback Members

        /// <summary>
        /// Implemented by the owner, which receives the name of the chosen button and treats it as
        /// a command.
        /// </summary>
        public interface IUiButtonListCallback
        {
            void HandleButtonCommand(string buttonName);
        }

        #endregion
    }
}
