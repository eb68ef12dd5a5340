/*
 * Settings panel for a capture source that lists its channels and runs a live preview by starting
 * a recorder stream into a temporary .ts file that a native player reads.
 * AboutToStartPreviewStream captures the selected channel, which StartPreviewStream then uses and
 * clears. Selecting another channel during preview switches the recorder stream, reuses or
 * recreates the player, and deletes the previous temp file. Recording opens a second stream on the
 * current channel and locks the channel list until StopRecording.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using NUtility;
using NShared;
using NShared.Visible;
using Native;

namespace TelbeNor
{
  public partial class DeviceSettingsHDHomeRunControl : DeviceSettingsControl
  {
    private CaptureSource source;
    private Channel currentChannel;
    /// <summary>
    /// Zero means no preview stream is open; StartRecording and StopPreview check this.
    /// </summary>
    private int streamHandle = 0;
    private int recordingStreamHandle = 0;
    PlaybackNative playbackNative = null;
    bool recording = false;
    string targetFile;

    public DeviceSettingsHDHomeRunControl( CaptureSource source )
    {
      this.source = source;
      InitializeComponent();
    }

    private void DeviceSettingsHDHomeRunControl_Load( object sender, EventArgs e )
    {
      LoadChannels();
    }

    /// <summary>
    /// Each list item's Tag holds its Channel, which the selection handlers read back.
    /// </summary>
    private void LoadChannels()
    {
      listViewChannels.Items.Clear();
      List<Channel> channels = Channel.LoadForCaptureSource( source.OID );
      foreach (Channel channel in channels)
      {
        ListViewItem li = listViewChannels.Items.Add( new ListViewItem( new string[] { channel.Number.ToString(), channel.Name } ) );
        li.Tag = channel;
      }
    }

    private void buttonScan_Click( object sender, EventArgs e )
    {
      // Only an OK result saves the source and refreshes the list; the form is disposed either
      // way.
      Form settingsForm = source.Recorder.GetSettingsForm();
      if (settingsForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        source.Save();

        LoadChannels();
      }
      settingsForm.Dispose();
    }

    /// <summary>
    /// The player is stopped before the recorder stream so it is not left reading a stream that has
    /// ended. Errors deleting the temp file are ignored.
    /// </summary>
    public override void StopPreview()
    {
      if (playbackNative != null)
      {
        playbackNative.Stop();
        playbackNative = null;
      }
      if (streamHandle != 0)
      {
        source.Recorder.StopStream( streamHandle );
        source.Recorder.StopAllStreams();
        streamHandle = 0;
      }

      try
      {
        if (File.Exists( targetFile ))
        {
          File.Delete( targetFile );
        }
        targetFile = null;
      }
      catch (Exception) { }

      recording = false;
    }

    private Channel selectedChannel = null;
    public override void AboutToStartPreviewStream()
    {
      selectedChannel = null;
      if (listViewChannels.SelectedItems.Count > 0)
      {
        selectedChannel = (Channel)listViewChannels.SelectedItems[0].Tag;
      }
    }

    /// <summary>
    /// Fails unless AboutToStartPreviewStream found a selected list item.
    /// </summary>
    public override bool StartPreviewStream( IntPtr window, out string reason )
    {
      if (selectedChannel == null)
      {
        reason = "Recording is only possible when device is started";
        return false;
      }

      this.window = window;

      currentChannel = selectedChannel;
      ChannelMapping map = currentChannel.GetChannelMapping( source.OID );
      string recordingStorageDir = SettingsHelper.GetInstance().GetSetting( "/Settings/Recording/RecordingDirectory", "c:\\temp" );
      if (!recordingStorageDir.EndsWith( Path.DirectorySeparatorChar.ToString() )) recordingStorageDir += Path.DirectorySeparatorChar;
      // With the default directory and streamCount 0, this gives "c:\temp\live-hdhr-1.ts", and
      // targetURI becomes "LIVE&c:\temp\live-hdhr-1.ts".
      string recordingFilename = recordingStorageDir + @"live-hdhr-" + (streamCount + 1) + ".ts";
      string targetURI = "LIVE&"+recordingFilename;
      streamHandle = source.Recorder.StartStream( map, targetURI, out reason );
      // Only the low 16 bits of the returned handle are tested for failure.
      if ((streamHandle & 0xffff) == 0)
      {
        return false;
      }

      targetFile = recordingFilename;

      try
      {
        try
        {
          // Errors from the FPU reset are ignored, so the player is created either way.
          FloatingPointControl.FixFPU();
        }
        catch (Exception) { }
        DateTime tmp = DateTime.Now.AddSeconds( 10 );
        Logger.Debug( "Temp at " + tmp );
      }
      catch (Exception) { }

      playbackNative = new PlaybackNative();
      if (!playbackNative.PlayLiveStream( window, targetURI, map.serviceType, out reason ))
      {
        return false;
      }

      // Bumping the counter gives the next stream a new file name, and clearing the selection
      // means a later start needs a new AboutToStartPreviewStream call.
      streamCount++;
      selectedChannel = null;

      return true;
    }

    public override void Tick()
    {
    }

    public override bool StartRecording( string filename, out string reason )
    {
      reason = "";
      // A recording can only be added on top of an active preview stream.
      if (streamHandle != 0)
      {
        ChannelMapping map = currentChannel.GetChannelMapping( source.OID );
        recordingStreamHandle = source.Recorder.StartStream( map, filename, out reason );
        if (recordingStreamHandle == 0)
        {
          return false;
        }
        // Disabling the list stops channel switching while a recording stream is open.
        listViewChannels.Enabled = false;
        return true;
      }
      reason = "Recording only possible while preview is active";
      return false;
    }

    public override void StopRecording()
    {
      if (recordingStreamHandle != 0)
      {
        source.Recorder.StopStream( recordingStreamHandle );
        recordingStreamHandle = 0;
        listViewChannels.Enabled = true;
      }
    }
    
    public override void HandleDirectshowEvent()
    {
      if (playbackNative != null)
      {
        uint code = 0;
        uint parameter = 0;
        int result = playbackNative.GetEventCode( out code, out parameter );

        Logger.Debug( "eventCode=" + result + " (" + code + ", " + parameter + ")" );

        // The event parameter packs the width in bits 16–27 and the height in the low 16 bits. For
        // example, 0x050002D0 gives 1280x720.
        if (result == 0x8101)
        {
          int width = (int)((parameter & 0x0fff0000) >> 16);
          int height = (int)(parameter & 0x0000ffff);

          appControl.SetStreamInfo( width + "x" + height );
        }
      }
    }

    private void listViewChannels_SelectedIndexChanged( object sender , EventArgs e )
    {
      // Channel switching only runs while a player exists, so selecting an item with no preview
      // running does nothing here.
      if (listViewChannels.SelectedItems.Count > 0 && playbackNative != null)
      {
        string reason;

        string oldTarget = this.targetFile;

        int oldStreamHandle = streamHandle;
        ChannelMapping fromMap = currentChannel.GetChannelMapping( source.OID );

        // start recorderstream on new channel
        Channel selectedChannel = (Channel)listViewChannels.SelectedItems[0].Tag;
        ChannelMapping toMap = selectedChannel.GetChannelMapping( source.OID );
        string targetURI;
        string recordingStorageDir = SettingsHelper.GetInstance().GetSetting( "/Settings/Recording/RecordingDirectory", "c:\\temp" );
        if (!recordingStorageDir.EndsWith( Path.DirectorySeparatorChar.ToString() )) recordingStorageDir += Path.DirectorySeparatorChar;
        string recordingFilename = recordingStorageDir + @"live-hdhr-" + (streamCount + 1) + ".ts";
        targetFile = recordingFilename;
        targetURI = "LIVE&" + recordingFilename;

        // The player is kept only if the old and new service types are compatible. Otherwise it is
        // stopped here and recreated below on the new URI.
        streamHandle = source.Recorder.SwitchStream( selectedChannel, toMap, streamHandle, targetURI );
        if (!IsCompatibleServiceType( fromMap.serviceType, toMap.serviceType )) {
          playbackNative.Stop();
          playbackNative = null;
        }

        // The old stream is stopped only after the switch has returned the new handle.
        source.Recorder.StopStream( oldStreamHandle );

        try
        {
          try
          {
            FloatingPointControl.FixFPU();
          }
          catch (Exception) { }
          DateTime tmp = DateTime.Now.AddSeconds( 10 );
          Logger.Debug( "Temp at " + tmp );
        }
        catch (Exception) { }

        if (playbackNative == null) {
          playbackNative = new PlaybackNative();
          if (!playbackNative.PlayLiveStream( window, targetURI, toMap.serviceType, out reason )) {
            appControl.SetStatusInfo( reason );
          }
        }
        else {
          // play stream from new file
          string newFile = targetURI.Replace( "LIVE&", "" );
          // A player that was kept is redirected to the new file path, which is the URI without
          // its "LIVE&" prefix.
          playbackNative.SwitchToStream( newFile );
        }

        // The old temp file is deleted once the player has stopped or moved to the new one.
        try
        {
          if (File.Exists( oldTarget ))
          {
            File.Delete( oldTarget );
          }
          recordingFilename = null;
        }
        catch (Exception) { }

        currentChannel = selectedChannel;
        // The counter is incremented so the next switch writes to a different temp file.
        streamCount++;
      }
    }

    private void OnChannelDoubleClick( object sender , EventArgs e )
    {
      // A double-click only starts the preview when none is running.
      if (!appControl.PreviewRunning()) {
        appControl.StartPreview();
      }
    }
  }
}
