/*
 * Popup that shows a list of options and reports the one the user activates to its callback. Both
 * constructor forms turn the options into list items carrying @name and @index, and the object
 * form also keeps the option itself under @object. ActivateItem then sends @object when present,
 * else @name, as a SelectListItem callback. The list is selected from the start and gets every
 * key, click and double-click before the inherited popup handling, which closes on Escape. As an
 * IPluginCallback the popup also receives commands: DropOut re-activates it, and any other command
 * disposes its controls, closes it and forwards the command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


namespace NUtility.Base
{
    public class SimpleListPopup : SimplePopup, Controls.UiList.IUiListCallback, IPluginCallback
    {
        protected Controls.UiList uiList;
        protected List<Object> availableOptions;

        public SimpleListPopup(List<string> availableOptions)
            : this(System.IO.Path.Combine("Popups", "SelectList.xml"), availableOptions)
        {
        }
        
        /// <summary>
        /// Private and set only here, so NeedsRendering returns true on every poll.
        /// </summary>
        private bool forceRender = true;

        public SimpleListPopup(string relativeSkinFilename, List<string> availableOptions)
            : base(new SkinHelper(relativeSkinFilename), "SelectListPopup", new Hashtable(), null)
        {
            // The strings are copied into a new list of objects, so later changes to the caller's
            // list do not reach this popup. These items carry no @object, so callbacks receive the
            // displayed name.
            this.availableOptions = new List<Object>();
            foreach ( String s in availableOptions )
            {
                this.availableOptions.Add(s);
            }

            Hashtable orphanArgs = new Hashtable();
            // Replaces the background element's arguments with a table holding only @title.
            orphanArgs["@title"] = "title";
            backgroundUiStatic.Args = orphanArgs;

            uiList = new Controls.UiList(this, "View", "Item", new Hashtable(), skinHelper, Controls.UiList.ViewMode.LIST);
            // The list is the popup's only control, so it starts selected and receives keys
            // straight away.
            uiList.Selected = true;

            Dictionary<int, Channel> mapChannelsByOID = new Dictionary<int, Channel>();
            List<Channel> channels = Channel.LoadAll();
            foreach (Channel channel in channels)
            {
                mapChannelsByOID[channel.OID] = channel;
            }

            List<Controls.UiList.ListObject> listObjects = new List<Controls.UiList.ListObject>();

            int index = 0;
            foreach (String s in availableOptions)
            {
                Controls.UiList.ListItem item = new Controls.UiList.ListItem();
                item["@name"] = s;
                item["@index"] = index;
                listObjects.Add(item);
                index++;
            }
            uiList.SetListObjects(listObjects, 0);
        }

        public SimpleListPopup(List<Object> availableOptions)
            : this(System.IO.Path.Combine("Popups", "SelectList.xml"), availableOptions)
        {
        }

        public SimpleListPopup(string relativeSkinFilename, List<Object> availableOptions)
            : base(new SkinHelper(relativeSkinFilename), "SelectListPopup", new Hashtable(), null)
        {
            // Keeps the caller's list itself, not a copy.
            this.availableOptions = availableOptions;

            Hashtable orphanArgs = new Hashtable();
            orphanArgs["@title"] = "title";
            backgroundUiStatic.Args = orphanArgs;

            uiList = new Controls.UiList(this, "View", "Item", new Hashtable(), skinHelper, Controls.UiList.ViewMode.LIST);
            uiList.Selected = true;

            Dictionary<int, Channel> mapChannelsByOID = new Dictionary<int, Channel>();
            List<Channel> channels = Channel.LoadAll();
            foreach (Channel channel in channels)
            {
                mapChannelsByOID[channel.OID] = channel;
            }

            List<Controls.UiList.ListObject> listObjects = new List<Controls.UiList.ListObject>();

            int index = 0;
            foreach (Object o in availableOptions)
            {
                Controls.UiList.ListItem item = new Controls.UiList.ListItem();
                // The label is the option's ToString, while @object keeps the option for the
                // callback; for example, two options give items with @index 0 and 1.
                item["@name"] = o.ToString();
                item["@index"] = index;
                item["@object"] = o;
                listObjects.Add(item);
                index++;
            }
            uiList.SetListObjects(listObjects, 0);
        }

        public override Boolean NeedsRendering()
        {
            // Each check returns as soon as one is true, so later controls are not polled in that
            // call.
            if (backgroundUiStatic.NeedsRendering())
            {
                return true;
            }
            if (uiList.NeedsRendering())
            {
                return true;
            }
            if (forceRender)
            {
                return true;
            }
            return false;
        }

        public override List<UiElement> GetRenderList()
        {
            List<UiElement> renderList = base.GetRenderList();
            renderList.AddRange(uiList.GetRenderList());
            return renderList;
        }
        
        public override Boolean OnKeyDown(KeyEventArgs e)
        {
            // The list sees the key first; only keys it leaves unhandled reach the popup base,
            // where Escape closes.
            if (uiList.OnKeyDown(e))
            {
                return true;
            }
            return base.OnKeyDown(e);
        }

        public override Boolean OnClick(PointF location)
        {
            if (uiList.OnClick(location))
            {
                return true;
            }
            return base.OnClick(location);
        }

        public override Boolean OnDblClick(PointF location)
        {
            if (uiList.OnDblClick(location))
            {
                return true;
            }
            return base.OnDblClick(location);
        }

        /// <summary>
        /// The base popup maps the wheel to Left and Right for buttons; this maps it to Up and Down
        /// so the wheel moves through the list.
        /// </summary>
        public override void OnMouseWheel(MouseEventArgs e)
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

        public void ActivateItem(Controls.UiList.ListObject selectedObject)
        {
            if (callback != null)
            {
                // Object options send the stored object, and string options fall back to the
                // displayed name.
                if (selectedObject.properties.ContainsKey("@object"))
                {
                    callback.PluginCallback(this, "SelectListItem", selectedObject["@object"]);
                }
                else
                {
                    callback.PluginCallback(this, "SelectListItem", selectedObject["@name"]);
                }
            }
        }

        public Controls.UiList.ListObject GetSelectedObject()
        {
            return uiList.GetSelectedObject();
        }

        public void SelectedItem(Controls.UiList.ListObject selectedObject)
        {
        }

        //needed for UiList.IUiListCallback
        public void ExitLeft()
        {
            //can't move focus left
        }

        //needed for UiList.IUiListCallback
        public void ExitRight()
        {
            //can't move focus right
        }

        //needed for UiList.IUiListCallback
        public void ExitUp()
        {
            //this will never happen as there is only one list
            //in the popup
        }

        //needed for UiList.IUiListCallback
        public void ExitDown()
        {
            //can't move focus down
        }

        //overridden from IScreenPlugin
        public override void Dispose()
        {
            base.Dispose();

            uiList.Dispose();
        }

        //implemented from IPluginCallback
        public void PluginCallback(object source, string command, object args)
        {
            // DropOut makes this popup the active one again and keeps it open, without forwarding
            // the command.
            if (command == "DropOut")
            {
                PluginHelperFactory.GetPluginHelper().ActivatePopup(this);
                return;
            }
            //this means we're shutting down anyway so don't worry
            //about updating anything

            uiList.Dispose();
            base.Dispose();

            // Once both controls are released, the popup is closed and the command is forwarded
            // unchanged, with its original source and arguments, to this popup's own callback.
            PluginHelperFactory.GetPluginHelper().ActivatePopup(null);

            if (callback != null)
            {
                callback.PluginCallback(source, command, args);
            }
        }
    }
}
