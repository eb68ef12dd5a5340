/*
 * Message-box popup with zero, one or two buttons, built on the background and close logic of its
 * base. Each button's label is also the command it sends. Choosing a button by click or by Return
 * passes its label to HandleCommand, which forwards it to the callback, and then issues Close,
 * which reports Closing and dismisses the popup. The MessageBox skin element may carry centre
 * points that move the buttons from their default places. Once AutoClose is set, the deadline is
 * checked on each render poll, and the box closes itself when it has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;


namespace NUtility.Base
{
    public class SimpleMessageBox : SimplePopup
    {
        private Controls.UiButton uiButton1;
        private Controls.UiButton uiButton2;
        /// <summary>
        /// MinValue means no deadline has been set.
        /// </summary>
        private DateTime autoCloseTime = DateTime.MinValue;

        /// <summary>
        /// No buttons are created, so only Escape or AutoClose can close this box.
        /// </summary>
        public SimpleMessageBox(Hashtable args, IPluginCallback callback)
            : base(new SkinHelper(System.IO.Path.Combine("Popups", "MessageBox.xml")), "MessageBox", args, callback)
        {
        }

        /// <summary>
        /// Central button central message box
        /// </summary>
        /// <param name="args"></param>
        /// <param name="button1"></param>
        /// <param name="callback"></param>
        public SimpleMessageBox(Hashtable args, string button1, IPluginCallback callback)
            : base(new SkinHelper(System.IO.Path.Combine("Popups", "MessageBox.xml")), "MessageBox", args, callback)
        {
            uiButton1 = new Controls.UiButton("PopupCenterButtonNormal", "PopupCenterButtonSelected", button1, new Hashtable(), skinHelper);
            uiButton1.Selected = true;


            //set custom positioning if it exists
            XmlNode messageBoxNode = skinHelper.GetElementNode("MessageBox");
            if (messageBoxNode != null)
            {
                // The attribute holds a centre as "x,y" in invariant-culture numbers. The button
                // keeps its size and is shifted so its middle lands there; for example, "200, 120"
                // with an 80 by 30 button gives a top-left corner of (160, 105).
                if (messageBoxNode.Attributes.GetNamedItem("singleButtonCenter") != null)
                {
                    string center = messageBoxNode.Attributes.GetNamedItem("singleButtonCenter").InnerText;
                    float centerx = float.Parse(center.Substring(0, center.IndexOf(",")).Trim(), System.Globalization.NumberFormatInfo.InvariantInfo);
                    float centery = float.Parse(center.Substring(center.IndexOf(",") + 1).Trim(), System.Globalization.NumberFormatInfo.InvariantInfo);
                    uiButton1.Location = new RectangleF(centerx - (uiButton1.Location.Width / 2.0f), centery - (uiButton1.Location.Height / 2.0f), uiButton1.Location.Width, uiButton1.Location.Height);
                }
            }
        }

        /// <summary>
        /// Plus OK/Cancel
        /// </summary>
        /// <param name="args"></param>
        /// <param name="button1"></param>
        /// <param name="button2"></param>
        /// <param name="callback"></param>
        public SimpleMessageBox(Hashtable args, string button1, string button2, IPluginCallback callback)
            : base(new SkinHelper(System.IO.Path.Combine("Popups", "MessageBox.xml")), "MessageBox", args, callback)
        {
            uiButton1 = new Controls.UiButton("PopupCenterButtonNormal", "PopupCenterButtonSelected", button1, new Hashtable(), skinHelper);
            uiButton2 = new Controls.UiButton("PopupCenterButtonNormal", "PopupCenterButtonSelected", button2, new Hashtable(), skinHelper);

            //set custom positioning if it exists
            XmlNode messageBoxNode = skinHelper.GetElementNode("MessageBox");
            if (messageBoxNode != null)
            {
                // The two-button form reads a separate centre for each button in the same "x,y"
                // format; if either is missing, that button stays where the skin placed it.
                if (messageBoxNode.Attributes.GetNamedItem("doubleButton1Center") != null)
                {
                    string center = messageBoxNode.Attributes.GetNamedItem("doubleButton1Center").InnerText;
                    float centerx = float.Parse(center.Substring(0, center.IndexOf(",")).Trim(), System.Globalization.NumberFormatInfo.InvariantInfo);
                    float centery = float.Parse(center.Substring(center.IndexOf(",") + 1).Trim(), System.Globalization.NumberFormatInfo.InvariantInfo);
                    uiButton1.Location = new RectangleF(centerx - (uiButton1.Location.Width / 2.0f), centery - (uiButton1.Location.Height / 2.0f), uiButton1.Location.Width, uiButton1.Location.Height);
                }

                if (messageBoxNode.Attributes.GetNamedItem("doubleButton2Center") != null)
                {
                    string center = messageBoxNode.Attributes.GetNamedItem("doubleButton2Center").InnerText;
                    float centerx = float.Parse(center.Substring(0, center.IndexOf(",")).Trim(), System.Globalization.NumberFormatInfo.InvariantInfo);
                    float centery = float.Parse(center.Substring(center.IndexOf(",") + 1).Trim(), System.Globalization.NumberFormatInfo.InvariantInfo);
                    uiButton2.Location = new RectangleF(centerx - (uiButton1.Location.Width / 2.0f), centery - (uiButton1.Location.Height / 2.0f), uiButton1.Location.Width, uiButton1.Location.Height);
                }
            }

            // The first button starts selected, so Return alone picks it.
            uiButton1.Selected = true;
        }

        public void AutoClose(int milliseconds)
        {
            // The deadline counts from now, and calling again replaces any earlier one.
            autoCloseTime = DateTime.Now.AddMilliseconds(milliseconds);
        }

        public override bool NeedsRendering()
        {
            // The time is only checked when the host polls for rendering, so closing can lag the
            // deadline by up to one poll.
            if (autoCloseTime != DateTime.MinValue && autoCloseTime < DateTime.Now)
            {
                HandleCommand("Close");
            }
            return base.NeedsRendering();
        }

        public override List<UiElement> GetRenderList()
        {
            List<UiElement> renderList = base.GetRenderList();
            if (uiButton1 != null)
            {
                renderList.AddRange(uiButton1.GetRenderList());
            }
            if (uiButton2 != null)
            {
                renderList.AddRange(uiButton2.GetRenderList());
            }
            return renderList;
        }
        
        public override Boolean OnClick(PointF location)
        {
            if (uiButton1 != null && uiButton1.OnClick(location))
            {
                // The callback first gets the button's label as the command, then Closing from the
                // Close step.
                HandleCommand(uiButton1.Name);
                HandleCommand("Close");
                return true;
            }
            else if (uiButton2 != null && uiButton2.OnClick(location))
            {
                HandleCommand(uiButton2.Name);
                HandleCommand("Close");
                return true;
            }
            return base.OnClick(location);
        }

        public override Boolean OnKeyDown(KeyEventArgs e)
        {
            // Left and Right swap the selection only when both buttons exist. The wheel also
            // arrives here as Left or Right through the base popup.
            if (e.KeyCode == Keys.Right)
            {
                if (uiButton1 != null && uiButton1.Selected && uiButton2 != null)
                {
                    uiButton1.Selected = false;
                    uiButton2.Selected = true;
                }
            }
            else if (e.KeyCode == Keys.Left)
            {
                if (uiButton1 != null && uiButton2 != null && uiButton2.Selected)
                {
                    uiButton1.Selected = true;
                    uiButton2.Selected = false;
                }
            }
            else if (e.KeyCode == Keys.Return)
            {
                if (uiButton1 != null && uiButton1.Selected)
                {
                    HandleCommand(uiButton1.Name);
                    HandleCommand("Close");
                }
                else if (uiButton2 != null && uiButton2.Selected)
                {
                    HandleCommand(uiButton2.Name);
                    HandleCommand("Close");
                }
            }

            // The key is always passed on afterwards, so Escape closes the box through the base.
            return base.OnKeyDown(e);
        }

        public override void Dispose()
        {
            // The fields are set to null after disposal, so GetRenderList and the input handlers
            // then skip the buttons.
            base.Dispose();
            //clean up
            if (uiButton1 != null)
            {
                uiButton1.Dispose();
                uiButton1 = null;
            }
            if (uiButton2 != null)
            {
                uiButton2.Dispose();
                uiButton2 = null;
            }
        }
    }
}
