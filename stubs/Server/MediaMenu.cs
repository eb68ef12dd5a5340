// Part of the stand-in for NLite's media server (Program.cs): it stands in for the server's menus
// with one screen plugin listing what the stand-in serves.
using System;
using System.Collections.Generic;
using System.IO;
using NUtility;
using NUtility.Base;
using NUtility.Controls;

namespace Server
{
    /// <summary>
    /// The stand-in's one screen, a NUtility screen plugin: a button per list and, beside it, the
    /// videos and music of the media folder, TelbeNor's recordings, the channels and the playback
    /// actions. Whatever an item asks for goes to the host through IPluginHelper and its playback
    /// proxy.
    /// </summary>
    public class MediaMenu : SimpleButtonListPlugin
    {
        private static readonly string[] VideoExtensions = { ".ts", ".mpg", ".mpeg", ".mp4", ".mkv", ".avi", ".m2ts", ".wmv" };
        private static readonly string[] MusicExtensions = { ".mp3", ".flac", ".wma", ".aac" };
        private static readonly string[] Actions = { "Stop", "Pause", "Play", "Mute", "Unmute", "Subtitles", "Forward 30s", "Exit" };

        private string mediaFolder;
        private string shownList = "Videos";

        public MediaMenu(string mediaFolder)
        {
            this.mediaFolder = mediaFolder;
        }

        public override string GetName()
        {
            return "MediaMenu";
        }

        protected override SkinHelper GetSkinHelper()
        {
            return new SkinHelper(Path.Combine("Demo2", "skin.xml"));
        }

        protected override string[] GetButtonList()
        {
            return new string[] { "Videos", "Music", "Recordings", "Channels", "Playback" };
        }

        protected override void HandleCommand(string command)
        {
            shownList = command;
            PopulateList();
        }

        protected override void PopulateList()
        {
            List<UiList.ListObject> items = new List<UiList.ListObject>();
            switch (shownList)
            {
                case "Videos":
                    foreach (string file in MediaFiles(VideoExtensions))
                    {
                        items.Add(Item(Path.GetFileName(file), "video", file));
                    }
                    break;
                case "Music":
                    List<string> music = MediaFiles(MusicExtensions);
                    if (music.Count > 1)
                    {
                        items.Add(Item("Play all", "playlist", music));
                    }
                    foreach (string file in music)
                    {
                        items.Add(Item(Path.GetFileName(file), "music", file));
                    }
                    break;
                case "Recordings":
                    foreach (ScheduledRecording recording in ScheduledRecording.LoadAll())
                    {
                        if (recording.Status == RecordingStatus.STATUS_COMPLETED || recording.Status == RecordingStatus.STATUS_IN_PROGRESS)
                        {
                            items.Add(Item(recording.Name + " " + recording.StartTime.ToLocalTime().ToString("g"), "video", recording.Filename));
                        }
                    }
                    break;
                case "Channels":
                    foreach (Channel channel in Channel.LoadAll())
                    {
                        items.Add(Item(channel.FormattedNumber + " " + channel.Name, "channel", channel));
                    }
                    break;
                case "Playback":
                    foreach (string action in Actions)
                    {
                        items.Add(Item(action, "action", action));
                    }
                    break;
            }
            uiList.SetListObjects(items, 0);
        }

        public override void ActivateItem(UiList.ListObject item)
        {
            IPluginHelper helper = PluginHelperFactory.GetPluginHelper();
            IPlaybackProxy playback = helper.GetPlaybackProxy();
            switch ((string)item["kind"])
            {
                case "video":
                    helper.PlayVideoFile((string)item["target"]);
                    break;
                case "music":
                    helper.PlayMusicFile((string)item["target"]);
                    break;
                case "playlist":
                    helper.PlayMusicFiles((List<string>)item["target"]);
                    break;
                case "channel":
                    helper.PlayLiveTV((Channel)item["target"]);
                    break;
                case "action":
                    switch ((string)item["target"])
                    {
                        case "Stop":
                            playback.Stop();
                            break;
                        case "Pause":
                            playback.Pause();
                            break;
                        case "Play":
                            playback.Play();
                            break;
                        case "Mute":
                            playback.Mute();
                            break;
                        case "Unmute":
                            playback.Unmute();
                            break;
                        case "Subtitles":
                            List<string> subtitles = playback.GetSubtitleStreamList();
                            if (subtitles.Count > 0)
                            {
                                playback.SetSubtitleStream(subtitles[0]);
                            }
                            else
                            {
                                helper.ShowMessage("No subtitles beside this video.");
                            }
                            break;
                        case "Forward 30s":
                            playback.SetPosition(playback.GetPosition() + 30);
                            break;
                        case "Exit":
                            helper.ActivateScreen(null);
                            break;
                    }
                    break;
            }
        }

        private List<string> MediaFiles(string[] extensions)
        {
            List<string> files = new List<string>();
            foreach (string file in Directory.GetFiles(mediaFolder, "*", SearchOption.AllDirectories))
            {
                if (Array.IndexOf(extensions, Path.GetExtension(file).ToLower()) >= 0)
                {
                    files.Add(file);
                }
            }
            files.Sort();
            return files;
        }

        private static UiList.ListObject Item(string name, string kind, object target)
        {
            UiList.ListItem item = new UiList.ListItem();
            item["@name"] = name;
            item["kind"] = kind;
            item["target"] = target;
            return item;
        }
    }
}
