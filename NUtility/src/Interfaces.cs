using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using System.Data.Common;
using System.Windows.Forms;

namespace NUtility
{
    /// <summary>
    /// Proxy type
    /// </summary>
    public enum ProxyType
    {
        /// <summary>
        /// None is pinned to 0, so default(ProxyType) and an unset field both read as None; the
        /// later members take 1 to 4 by position, so reordering them changes their numeric values.
        /// </summary>
        None = 0,
        Music,
        Video,
        TV,
        DVD
    }

    /// <summary>
    /// Interface PlaybackProxy
    /// The PlaybackProxy enables a screenplugin to use the mediaportals player for watching tv, listening to music etc etc
    /// </summary>
    public interface IPlaybackProxy
    {
        /// <summary>
        /// The proxy type says which kind of playback the remaining calls act on; None is the zero
        /// value.
        /// </summary>
        ProxyType GetProxyType();
        void Pause();
        void Play();
        void Stop();
        bool IsPaused();

        /// <summary>
        /// Duration, position and start share one unit, so SetPosition takes a value on the same
        /// scale as GetPosition and GetStart.
        /// </summary>
        double GetDuration();
        double GetPosition();
        double GetStart();
        void SetPosition(double position);

        void IncreaseVolume();
        void DecreaseVolume();
        void Mute();
        void Unmute();
        bool IsMuted();
        double GetVolume();
        void SetVolume(double volume);

        /// <summary>
        /// The colour returned is the one treated as transparent over video, so an OSD drawn in
        /// this colour shows the video through it.
        /// </summary>
        Color GetTransparentColor();

        /// <summary>
        /// The OSD is given as the same UiElement list type screen plugins return from
        /// GetRenderList; HideOSD removes it.
        /// </summary>
        void SetOSD(List<UiElement> renderer);
        void HideOSD();

        /// <summary>
        /// Streams are exchanged as strings; pass back an entry from the matching list rather than
        /// building one by hand.
        /// </summary>
        List<String> GetAudioStreamList();
        /// <summary>
        /// Takes one entry from GetAudioStreamList.
        /// </summary>
        void SetAudioStream(string streamXML);

        List<String> GetSubtitleStreamList();
        /// <summary>
        /// Takes one entry from GetSubtitleStreamList.
        /// </summary>
        void SetSubtitleStream(string streamXML);

        List<String> GetAspectRatioModes();
        /// <summary>
        /// The mode should be one of the names from GetAspectRatioModes; GetAspectRatioMode reports
        /// the current one in the same form.
        /// </summary>
        void SetAspectRatioMode(string mode);
        string GetAspectRatioMode();
    }

    /// <summary>
    /// Interface for screen plugins
    /// </summary>
    public interface IScreenPlugin
    {
        /// <summary>
        /// Screen plugins receive the host callback through SetPluginCallback and release resources
        /// in Dispose, which is declared here rather than through IDisposable.
        /// </summary>
        string GetName();
        string GetDescription();
        void Activate();
        void Deactivate();
        /// <summary>
        /// Paired with GetRenderList: the host can ask whether a redraw is needed before fetching
        /// the element list.
        /// </summary>
        bool NeedsRendering();
        List<UiElement>GetRenderList();

        /// <summary>
        /// Pointer positions arrive as PointF rather than integer points; the bool results let the
        /// host tell whether the plugin took the input.
        /// </summary>
        bool OnClick(PointF location);
        bool OnDblClick(PointF location);
        bool OnKeyDown(KeyEventArgs e);
        /// <summary>
        /// Unlike the other input calls this returns nothing, so the host gets no handled flag for
        /// wheel input.
        /// </summary>
        void OnMouseWheel(MouseEventArgs e);
        bool OnMouseMove(PointF location);
        void SetPluginCallback(IPluginCallback callback);
        void Dispose();
    }

    /// <summary>
    /// Optional interface for screen plugins to indicate they support Mouse up / down events
    /// Used by the NUplayer as pause / play video when clicking
    /// </summary>
    public interface IScreenExtra
    {
        /// <summary>
        /// Optional interface discovered by type test; plugins without it never receive press and
        /// release events, only clicks.
        /// </summary>
        bool OnMouseDown(PointF location);
        bool OnMouseUp(PointF location);
    }

    /// <summary>
    /// Interface for plugins to give feedback to the application
    /// </summary>
    public interface IPluginCallback
    {
        /// <summary>
        /// A single entry point for all plugin feedback: the command string selects the action and
        /// args carries its payload, untyped.
        /// </summary>
        void PluginCallback(object source, string command, object args);
    }

    /// <summary>
    /// Interface for an IScreenPlugin that provides plugin settings via the Settings Screen
    /// </summary>
    public interface IPluginConfiguration
    {
        /// <summary>
        /// Optional for a screen plugin; only plugins that implement it get a page on the settings
        /// screen.
        /// </summary>
        SettingsPage GetSettingsPage();
    }

    /// <summary>
    /// Enum for streamtypes
    /// </summary>
    public enum StreamType
    {
        /// <summary>
        /// Not supported is pinned to 0, so default(StreamType) means not supported rather than
        /// unknown; the following members are numbered by position, so new entries belong at the
        /// end.
        /// </summary>
        STREAM_TYPE_NOT_SUPPORTED = 0,
        STREAM_TYPE_UNKNOWN,
        STREAM_TYPE_MPEG2,
        STREAM_TYPE_H264
    };

    /// <summary>
    /// Optional interface for recording plugins to indicate they support EPG rollover of recordings
    /// </summary>
    public interface IRecorderRollOver
    {
        /// <summary>
        /// The optional recorder interfaces are found by type test on the recorder object and all
        /// take the stream handle returned by StartStream or SwitchStream.
        /// </summary>
        void EnableEPGBasedTimeshift(int handle);
        /// <summary>
        /// Returns whether the roll to the given file took place for that handle.
        /// </summary>
        bool RollTo(int handle, string filename);
    }

    /// <summary>
    /// Optional interface for recording plugins to indicate the input of client is protected
    /// </summary>
    public interface IRecorderStreamType
    {
        /// <summary>
        /// The handle is a stream handle from StartStream or SwitchStream;
        /// STREAM_TYPE_NOT_SUPPORTED is the zero value.
        /// </summary>
        StreamType GetStreamType(int handle);
    }

    /// <summary>
    /// Optional interface for recording plugins to indicate that a preview video is provided
    /// </summary>
    public interface IRecorderPreview
    {
        /// <summary>
        /// Takes a native window handle, so the window must stay alive while the preview draws into
        /// it.
        /// </summary>
        void SetPreviewWindow(IntPtr windowHandle);
    }

    /// <summary>
    /// Optional interface for screen plugins to indicate they support swipe events
    /// </summary>
    public interface ISwipe
    {
        /// <summary>
        /// The swipe arrives as a string and the bool reports whether the plugin took it.
        /// </summary>
        bool Swipe(string swipe);
    }

    /// <summary>
    /// The interface for recorders
    /// </summary>
    public interface IRecorder
    {
        /// <summary>
        /// Configuration is keyed by capture source: loading takes only the key, while saving also
        /// takes the open DbConnection the caller owns.
        /// </summary>
        void LoadConfiguration(int captureSourceOID);
        /// <summary>
        /// The connection belongs to the caller; the key is the same captureSourceOID given to
        /// LoadConfiguration.
        /// </summary>
        void SaveConfiguration(DbConnection connection, int captureSourceOID);
        Form GetSettingsForm();
        Form GetScanningForm();
        /// <summary>
        /// ignoreHandle lets the check disregard a stream the caller already holds, so a channel
        /// change is not refused because of the caller's own stream.
        /// </summary>
        bool IsLiveTVPossibleNow(Channel channel, int ignoreHandle);
        /// <summary>
        /// Returns an int handle that StopStream, IsActiveHandle and the optional recorder
        /// interfaces take back; reason is an out parameter, so an implementation must assign it on
        /// every path, including success.
        /// </summary>
        int StartStream(ChannelMapping channelMapping, string target, out string reason);
        /// <summary>
        /// ignoreHandle names a stream the switch may disregard, mirroring IsLiveTVPossibleNow, so
        /// one caller can test feasibility and then switch with the same handle.
        /// </summary>
        int SwitchStream(Channel channel, ChannelMapping channelMapping, int ignoreHandle, string target);
        /// <summary>
        /// Reports per handle whether the stop took place; StopAllStreams has no result.
        /// </summary>
        bool StopStream(int streamHandle);
        void StopAllStreams();
        bool StreamsAreActive();
        /// <summary>
        /// Lets callers test a handle from StartStream or SwitchStream before using it with the
        /// optional recorder interfaces.
        /// </summary>
        bool IsActiveHandle(int handle);
        /// <summary>
        /// Metadata, status and multi-record availability are all returned as plain strings whose
        /// format the caller must agree with the recorder.
        /// </summary>
        string GetStreamMetadata();
        string GetResourceIdentifier();
        string GetStatus();
        /// <summary>
        /// Reports the same kind of string as IScheduleHelper.GetMultiAvailable, which asks per
        /// capture source instead.
        /// </summary>
        string GetMultiAvailable();
    }

    /// <summary>
    /// Recording types
    /// </summary>
    public enum RecordingQuality
    {
        /// <summary>
        /// QUALITY_DEFAULT is 0, so default(RecordingQuality) selects it; GOOD, BETTER and BEST
        /// follow as 1 to 3, and inserting between them shifts any stored numeric value.
        /// </summary>
        QUALITY_DEFAULT = 0,
        QUALITY_GOOD,
        QUALITY_BETTER,
        QUALITY_BEST
    }

    /// <summary>
    /// Recording Status
    /// </summary>
    public enum RecordingStatus
    {
        /// <summary>
        /// Members take 0 to 7 in declaration order and PENDING is the default value; any persisted
        /// numeric status depends on this order, so new states go at the end.
        /// </summary>
        STATUS_PENDING = 0,
        STATUS_IN_PROGRESS,
        STATUS_COMPLETED,
        STATUS_COMPLETED_WITH_ERROR,
        STATUS_PLACE_HOLDER,
        STATUS_CONFLICT,
        STATUS_DELETED,
        STATUS_RESOLVED
    }
    /// <summary>
    /// Interface for schdule helper
    /// </summary>
    public interface IScheduleHelper
    {
        /// <summary>
        /// Schedules a recoding of a given epg event
        /// </summary>
        /// <param name="epgEvent">epg event</param>
        /// <returns>the scheduled recording</returns>
        ScheduledRecording ScheduleRecording(EPGEvent epgEvent, RecordingQuality quality);

        /// <summary>
        /// Schedules a recording of a given epg event with custom pre and post padding
        /// </summary>
        /// <param name="epgEvent">epg event</param>
        /// <param name="prePadding">padding in seconds of the actual recording before the event start time</param>
        /// <param name="postPadding">padding in seconds of the actual recording after the event end time</param>
        /// <returns>the scheduled recording</returns>
        ScheduledRecording ScheduleRecording(EPGEvent epgEvent, int prePadding, int postPadding, RecordingQuality quality);

        /// <summary>
        /// Schedules a recording of a given epg event with custom pre and post padding and place it in a given recording directory
        /// </summary>
        ScheduledRecording ScheduleRecording(EPGEvent epgEvent, int prePadding, int postPadding, RecordingQuality quality, String recordingDirectoryID);

        /// <summary>
        /// Schedules a recording of a given epg event it's rule is taken from a given recurring recording
        /// </summary>
        /// <param name="epgEvent">epg event</param>
        /// <param name="recurrenceParent">recurrence rule</param>
        /// <returns>the scheduled recording</returns>
        ScheduledRecording ScheduleRecording(EPGEvent epgEvent, RecurringRecording recurrenceParent);

        /// <summary>
        /// Schedules a non recurring recording
        /// </summary>
        /// <param name="name">name of the recording</param>
        /// <param name="channelOID">primary key of the channel to record</param>
        /// <param name="startTime">date and time at which the recording should start</param>
        /// <param name="endTime">date and time at which the recording should end</param>
        /// <param name="prePadding">padding in seconds of the actual recording before the event start time</param>
        /// <param name="postPadding">padding in seconds of the actual recording after the event end time</param>
        /// <returns>the scheduled recording</returns>
        ScheduledRecording ScheduleRecording(string name, int channelOID, System.DateTime startTime, System.DateTime endTime, int prePadding, int postPadding, RecordingQuality quality);

        /// <summary>
        /// Schedules a non recurring recording
        /// </summary>
        /// <param name="name">name of the recording</param>
        /// <param name="channelOID">primary key of the channel to record</param>
        /// <param name="startTime">date and time at which the recording should start</param>
        /// <param name="endTime">date and time at which the recording should end</param>
        /// <param name="prePadding">padding in seconds of the actual recording before the event start time</param>
        /// <param name="postPadding">padding in seconds of the actual recording after the event end time</param>
        /// <param name="recordingDirectoryID">The ID of the recording directory to organise recordings by</param>
        /// <returns>the scheduled recording</returns>
        ScheduledRecording ScheduleRecording(string name, int channelOID, System.DateTime startTime, System.DateTime endTime, int prePadding, int postPadding, RecordingQuality quality, String recordingDirectoryID);

        /// <summary>
        /// Schedules a recurring recording
        /// </summary>
        /// <param name="prePadding">padding in seconds of the actual recording before the event start time</param>
        /// <param name="postPadding">padding in seconds of the actual recording after the event end time</param>
        /// <param name="dayMask">bitmask of the recording weekdays where bit 0 is weekend until bit 6 which is saturday</param>
        /// <param name="keepCount">number of recordings to keep</param>
        /// <param name="quality">specifies quality of the recording</param>
        /// <param name="timeslot">if true the recording should match the start time of the epg event</param>
        /// <returns>the scheduled recording</returns>
        ScheduledRecording ScheduleRecording(EPGEvent epgEvent, int prePadding, int postPadding, DayMask dayMask, int keepCount, RecordingQuality quality, bool timeslot);

        /// <summary>
        /// Schedules a recurring recording
        /// </summary>
        /// <param name="onlyNewEpisodes">only record new episodes</param>
        /// <param name="prePadding">padding in seconds of the actual recording before the event start time</param>
        /// <param name="postPadding">padding in seconds of the actual recording after the event end time</param>
        /// <param name="dayMask">bitmask of the recording weekdays where bit 0 is weekend until bit 6 which is saturday</param>
        /// <param name="keepCount">number of recordings to keep</param>
        /// <param name="quality">specifies quality of the recording</param>
        /// <param name="timeslot">if true the recording should match the start time of the epg event</param>
        /// <returns>the scheduled recording</returns>
        ScheduledRecording ScheduleRecording(EPGEvent epgEvent, bool onlyNewEpisodes, int prePadding, int postPadding, DayMask dayMask, int keepCount, RecordingQuality quality, bool timeslot);

        /// <summary>
        /// Schedules a recurring recording
        /// </summary>
        /// <param name="onlyNewEpisodes">only record new episodes</param>
        /// <param name="prePadding">padding in seconds of the actual recording before the event start time</param>
        /// <param name="postPadding">padding in seconds of the actual recording after the event end time</param>
        /// <param name="dayMask">bitmask of the recording weekdays where bit 0 is weekend until bit 6 which is saturday</param>
        /// <param name="keepCount">number of recordings to keep</param>
        /// <param name="quality">specifies quality of the recording</param>
        /// <param name="timeslot">if true the recording should match the start time of the epg event</param>
        /// <returns>the scheduled recording</returns>
        ScheduledRecording ScheduleRecording(EPGEvent epgEvent, bool onlyNewEpisodes, int prePadding, int postPadding, DayMask dayMask, int keepCount, RecordingQuality quality, bool timeslot, string recordingDirectoryID);
        /// <summary>
        /// Schedules a recurring recording
        /// </summary>
        /// <param name="name">name of the recording</param>
        /// <param name="channelOID">primary key of the channel to record</param>
        /// <param name="startTime">date and time at which the recording should start</param>
        /// <param name="endTime">date and time at which the recording should end</param>
        /// <param name="prePadding">padding in seconds of the actual recording before the event start time</param>
        /// <param name="postPadding">padding in seconds of the actual recording after the event end time</param>
        /// <param name="dayMask">bitmask of the recording weekdays where bit 0 is weekend until bit 6 which is saturday</param>
        /// <param name="keepCount">number of recordings to keep</param>
        /// <param name="quality">specifies quality of the recording</param>
        /// <returns>the scheduled recording</returns>
        ScheduledRecording ScheduleRecording(string name, int channelOID, System.DateTime startTime, System.DateTime endTime, int prePadding, int postPadding, DayMask dayMask, int keepCount, RecordingQuality quality);

        /// <summary>
        /// Schedules a recurring recording
        /// </summary>
        /// <param name="name">name of the recording</param>
        /// <param name="channelOID">primary key of the channel to record</param>
        /// <param name="startTime">date and time at which the recording should start</param>
        /// <param name="endTime">date and time at which the recording should end</param>
        /// <param name="prePadding">padding in seconds of the actual recording before the event start time</param>
        /// <param name="postPadding">padding in seconds of the actual recording after the event end time</param>
        /// <param name="dayMask">bitmask of the recording weekdays where bit 0 is weekend until bit 6 which is saturday</param>
        /// <param name="keepCount">number of recordings to keep</param>
        /// <param name="quality">specifies quality of the recording</param>
        /// /// <param name="advancedRules">XML string that defines advanced recording options</param>
        /// <returns>the scheduled recording</returns>
        ScheduledRecording ScheduleRecording(string name, int channelOID, System.DateTime startTime, System.DateTime endTime, int prePadding, int postPadding, DayMask dayMask, int keepCount, RecordingQuality quality, string advancedRules);

        /// <summary>
        /// Schedules a recurring recording
        /// </summary>
        /// <param name="name">name of the recording</param>
        /// <param name="channelOID">primary key of the channel to record</param>
        /// <param name="startTime">date and time at which the recording should start</param>
        /// <param name="endTime">date and time at which the recording should end</param>
        /// <param name="prePadding">padding in seconds of the actual recording before the event start time</param>
        /// <param name="postPadding">padding in seconds of the actual recording after the event end time</param>
        /// <param name="dayMask">bitmask of the recording weekdays where bit 0 is weekend until bit 6 which is saturday</param>
        /// <param name="keepCount">number of recordings to keep</param>
        /// <param name="quality">specifies quality of the recording</param>
        /// <param name="advancedRules">XML string that defines advanced recording options</param>
        /// <param name="recordingDirectoryID">The ID of the recording directory to organise recordings by</param>
        /// <returns>the scheduled recording</returns>
        ScheduledRecording ScheduleRecording(string name, int channelOID, System.DateTime startTime, System.DateTime endTime, int prePadding, int postPadding, DayMask dayMask, int keepCount, RecordingQuality quality, string advancedRules, String recordingDirectoryID);

        /// <summary>
        /// Schedules a recurring recording
        /// </summary>
        /// <param name="name">name of the recording</param>
        /// <param name="channelOID">primary key of the channel to record</param>
        /// <param name="onlyNewEpisodes">only record new episodes</param>
        /// <param name="startTime">date and time at which the recording should start</param>
        /// <param name="endTime">date and time at which the recording should end</param>
        /// <param name="prePadding">padding in seconds of the actual recording before the event start time</param>
        /// <param name="postPadding">padding in seconds of the actual recording after the event end time</param>
        /// <param name="dayMask">bitmask of the recording weekdays where bit 0 is weekend until bit 6 which is saturday</param>
        /// <param name="keepCount">number of recordings to keep</param>
        /// <param name="quality">specifies quality of the recording</param>
        /// /// <param name="advancedRules">XML string that defines advanced recording options</param>
        /// <returns>the scheduled recording</returns>
        ScheduledRecording ScheduleRecording(string name, int channelOID, bool onlyNewEpisodes, System.DateTime startTime, System.DateTime endTime, int prePadding, int postPadding, DayMask dayMask, int keepCount, RecordingQuality quality, string advancedRules);
        
        /// <summary>
        /// Schedules a recurring recording
        /// </summary>
        /// <param name="name">name of the recording</param>
        /// <param name="channelOID">primary key of the channel to record</param>
        /// <param name="onlyNewEpisodes">only record new episodes</param>
        /// <param name="startTime">date and time at which the recording should start</param>
        /// <param name="endTime">date and time at which the recording should end</param>
        /// <param name="prePadding">padding in seconds of the actual recording before the event start time</param>
        /// <param name="postPadding">padding in seconds of the actual recording after the event end time</param>
        /// <param name="dayMask">bitmask of the recording weekdays where bit 0 is weekend until bit 6 which is saturday</param>
        /// <param name="keepCount">number of recordings to keep</param>
        /// <param name="quality">specifies quality of the recording</param>
        /// <param name="advancedRules">XML string that defines advanced recording options</param>
        /// <param name="recordingDirectoryID">The ID of the recording directory to organise recordings by</param>
        /// <returns>the scheduled recording</returns>
        ScheduledRecording ScheduleRecording(string name, int channelOID, bool onlyNewEpisodes, System.DateTime startTime, System.DateTime endTime, int prePadding, int postPadding, DayMask dayMask, int keepCount, RecordingQuality quality, string advancedRules, String recordingDirectoryID);

        /// <summary>
        /// Deletes a scheduled recording
        /// </summary>
        /// <param name="scheduledRecording">SchduledRecord to Unscheduled</param>
        void DeleteRecording(ScheduledRecording scheduledRecording);

        /// <summary>
        /// Cancels a scheduled recording
        /// </summary>
        /// <param name="scheduledRecording">SchduledRecord to cancel</param>
        void CancelRecording(ScheduledRecording scheduledRecording);

        /// <summary>
        /// Cancels a recurring recording
        /// </summary>
        /// <param name="recurringRecording">RecurringScheduledRecord to cancel</param>
        void CancelRecurring(RecurringRecording recurringRecording);

        /// <summary>
        /// Reloads the schedule / Recording table
        /// </summary>
        void ReloadSchedule();

        /// <summary>
        /// Reloads the settings
        /// </summary>
        void ReloadSettings();
        /// <summary>
        /// Gets a string representation of the server status
        /// </summary>
        /// <returns>the status string</returns>
        string GetServerStatus();

        /// <summary>
        /// The the multirecord options of a given capturesource
        /// </summary>
        /// <param name="captureSourceOID">primary key of the capture source</param>
        /// <returns>the multi option</returns>
        string GetMultiAvailable(int captureSourceOID);

        /// <summary>
        /// Gets the conflicts during a timeframe for a channel
        /// </summary>
        /// <param name="channelOID">primary key of the channel to record</param>
        /// <param name="startTime">date and time at which the recording should start</param>
        /// <param name="endTime">date and time at which the recording should end</param>
        /// <returns>dictionary containing the conflicts per channel</returns>
        Dictionary<string, List<ScheduledRecording>> GetConflicts(int channelOID, DateTime startTime, DateTime endTime);

        /// <summary>
        /// Scheduling engine specific
        /// </summary>
        /// <param name="key">key of interest</param>
        /// <param name="extra">extra payload</param>
        string GetExtraInfo(string key, string extra);
    }

    /// <summary>
    /// Host services available to plugins; calls that start playback return whether they succeeded.
    /// </summary>
    public interface IPluginHelper
    {
        /// <summary>
        /// Change the active screen to the given screenplugin
        /// </summary>
        void ActivateScreen(IScreenPlugin screenPlugin);

        /// <summary>
        /// A popup is an IScreenPlugin too, so it takes the same lifecycle and input calls as a
        /// full screen.
        /// </summary>
        void ActivatePopup(IScreenPlugin popup);

        /// <summary>
        /// Returns the popup set through ActivatePopup.
        /// </summary>
        IScreenPlugin GetActivePopup();

        /// <summary>
        /// Start viewing tv
        /// </summary>
        /// <returns>if succeeded</returns>
        bool PlayLiveTV();

        /// <summary>
        /// Start viewing tv defaulting to a specific 
        /// </summary>
        /// <returns>if succeeded</returns>
        bool PlayLiveTV(Channel channel);
                
        /// <summary>
        /// Start viewing tv, this method will spawn a new instance
        /// </summary>
        bool PlayLiveTVPIP(Channel channel);

        /// <summary>
        /// Play a video file
        /// </summary>
        /// <param name="filename">file</param>
        /// <returns>if succeeded</returns>
        bool PlayVideoFile(string filename);

        /// <summary>
        /// Play a video file with the basic tags
        /// </summary>
        /// <param name="filename">file</param>
        /// <param name="metadata">hashtable with the mandatory entries SHOW_TITLE and TRACK_TITLE</param>
        /// <returns>if succeeded</returns>
        bool PlayVideoFile(string filename, Hashtable metadata);

        /// <summary>
        /// Play a list of video files
        /// </summary>
        /// <returns>if succeeded</returns>
        bool PlayVideoFiles(List<string> files);

        /// <summary>
        /// Play a DVD at the given path 
        /// On Windows 7 path should refer to device
        /// e.g. G:\VIDEO_TS
        /// </summary>
        /// <param name="path">As described</param>
        /// <returns>if succeeded</returns>
        bool PlayDVD(string path);

        /// <summary>
        /// Play DVD
        /// </summary>
        /// <returns>if succeeded</returns>
        bool PlayDVD();
        
        /// <summary>
        /// Play music file
        /// </summary>
        /// <param name="file">audio file</param>
        /// <returns>if succeeded</returns>
        bool PlayMusicFile(string file);

        /// <summary>
        /// Play a list of music file
        /// Usefull for albums
        /// </summary>
        /// <param name="files">audio files</param>
        /// <returns>if succeeded</returns>
        bool PlayMusicFiles(List<string> files);

        /// <summary>
        /// Play audio on the given channel
        /// </summary>
        bool PlayChannelAudio(Channel channel);

        /// <summary>
        /// Plays a radio stream given by an URL
        /// </summary>
        /// <param name="url">net stream URI</param>
        /// <returns>if succeeded</returns>
        bool PlayNetRadioStream(string url);

        /// <summary>
        /// Set / update the audio description of the current playback
        /// </summary>
        /// <param name="description">description</param>
        void SetAudioDescription(string description);

        /// <summary>
        /// Set / update the metadata of the player
        /// </summary>
        /// <param name="metadata">hashtable of metadata, at least expecting SHOW_TITLE and MEDIA_TYPE</param>
        void SetPlayerMetaData(Hashtable metadata);

        /// <summary>
        /// Queue an additional music file
        /// </summary>
        /// <param name="file">file</param>
        void QueueMusicFile(string file);

        /// <summary>
        /// Retrieve the list of audio files. Typically used to provide a playlist function.
        /// </summary>
        /// <param name="currentIndex">Index of the current track which is playing or -1 </param>
        /// <returns>Array of strings with the list of files</returns>
        string[] GetPlayListFiles(out int currentIndex);

        /// <summary>
        /// Set the current playing index to a given position. Typically used to jump within the currently used playlist.
        /// </summary>
        /// <param name="index">Array index of the position within the currently used in the player.</param>
        void SetPlayListIndex(int index);

        /// <summary>
        /// Remove the track with a given index from the player playlist
        /// </summary>
        /// <param name="index">Array index of the position within the currently used in the player.</param>
        void RemovePlayListIndex(int index);

        /// <summary>
        /// Force a render event
        /// </summary>
        void ForceRender();

        /// <summary>
        /// Only music has a dedicated stop here; other playback is stopped through the playback
        /// proxy.
        /// </summary>
        void StopMusic();
        
        /// <summary>
        /// Set active video layer to INSET mode
        /// </summary>
        /// <param name="relativeRect">RectangleF</param>
        void SetInsetRect(RectangleF relativeRect);
        
        /// <summary>
        /// Hides the inset window and stops p,ayback in inset window
        /// </summary>
        void HideInset();
        
        /// <summary>
        /// Determines if the inset window is visible
        /// </summary>
        bool IsInsetVisible();

        /// <summary>
        /// Switches the inset window to fullscreen if the main window was in inset state, fired from the plugin
        /// </summary>
        void SwitchInsetToFullscreen();

        /// <summary>
        /// Switches from fullscreen to inset. requested by plugin
        /// </summary>
        void SwitchFullscreenToInset();

        /// <summary>
        /// Get the playback proxy. The playback proxy is used to control specific playback from NUPlayer plugins.
        /// </summary>
        IPlaybackProxy GetPlaybackProxy();

        /// <summary>
        /// Gets an identifier for the client
        /// </summary>
        string GetClientIdentifier();

        /// <summary>
        /// Can be used to show messages from plugins
        /// </summary>
        void ShowMessage(string message);

        /// <summary>
        /// Functions to prevent screensaver from activating
        /// </summary>
        void BlockScreenSaver();
        /// <summary>
        /// Pairs with BlockScreenSaver, so every block should be matched by an unblock or the
        /// screensaver stays held off.
        /// </summary>
        void UnBlockScreenSaver();
        /// <summary>
        /// Reports whether the screensaver is showing now, not whether it is blocked.
        /// </summary>
        bool ScreenSaverIsActive();
        
        /// <summary>
        /// Optional. Mp2:Returns a list of available audio renderers.
        /// </summary>
        string[] GetAudioRendererList();
    }

    /// <summary>
    /// Optional interface used to indicate the mutli record possiblities of the scheduler
    /// </summary>
    public interface IMultiRecord
    {
        /// <summary>
        /// Optional scheduler interface: given the recording to place and those overlapping it,
        /// says whether all can be recorded at once; callers must build the overlap list
        /// themselves.
        /// </summary>
        bool IsMultiRecordPossible(ScheduledRecording requiredRecording, List<ScheduledRecording> overlappingRecordings);
    }
}
