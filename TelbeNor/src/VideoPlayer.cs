/*
 * Keeps at most one native playback object at a time. PlayFile stops and drops any current one
 * before creating the next, and Stop clears the reference, so every other call becomes a no-op or
 * returns a default until the next file is played. The form forwards graph events to
 * HandleDirectshowEvent, which reports end of playback back through the IAppControl given at
 * construction.
 */
using System;
using System.Diagnostics;
using NUtility;
using Native;
using System.Media;


namespace TelbeNor
{
    /// <summary>
    /// Wraps a native playback object created per file; most calls do nothing when nothing is
    /// playing.
    /// </summary>
    public class VideoPlayer
    {
        IAppControl appControl;

        PlaybackNative playbackNative;

        /// <summary>
        /// Set false by PlayFile and Play and true by Pause. Stop leaves it unchanged, so IsPaused
        /// reports the last Play or Pause state even after playback has stopped.
        /// </summary>
        Boolean paused;

        public Boolean IsPaused()
        {
            return paused;
        }

        /// <summary>
        /// Replaced only by PlayFile and never cleared by Stop, so GetRecording still returns the
        /// last file played after playback has stopped.
        /// </summary>
        ScheduledRecording recording;

        public ScheduledRecording GetRecording()
        {
            return recording;
        }

        public VideoPlayer(IAppControl appControl)
        {
            this.appControl = appControl;
        }

        public void SetMute(Boolean mute)
        {
            if (playbackNative != null)
            {
                playbackNative.SetMute(mute);
            }
        }

        public Boolean PlayFile(IntPtr videoWindow, ScheduledRecording recording, out String reason)
        {
            reason = "";
            // Stopping first releases the previous native object before its reference is
            // overwritten, so no two players run at once.
            Stop();
            this.recording = recording;
            String filename = recording.Filename;
            playbackNative = new PlaybackNative();
            paused = false;
            // The native reason overwrites the empty one, but the result is always true.
            playbackNative.PlayVideoFile(videoWindow, filename, out reason);
            return true;
        }

        public double GetPosition()
        {
            if (playbackNative != null)
                return playbackNative.GetPosition();
            // With GetDuration returning 1.0 when nothing is loaded, a position over duration
            // ratio works out to 0 / 1.0 = 0.
            return 0;
        }

        public void Stop()
        {
            if (playbackNative != null)
            {
                playbackNative.Stop();
                // Clearing the reference is what turns the other methods into no-ops until the
                // next PlayFile.
                playbackNative = null;
            }

        }

        public void SetPosition(double position)
        {
            if (playbackNative != null)
            {
                playbackNative.SetPosition(position);
            }

        }

        public double GetDuration()
        {
            if (playbackNative != null)
            {
                return playbackNative.GetDuration();
            }
            // 1.0 rather than 0 when nothing is loaded, so callers dividing by duration do not
            // divide by zero.
            return 1.0;
        }

        public void Play()
        {
            if (playbackNative != null)
            {
                playbackNative.Play();
                paused = false;
            }

        }

        public void Pause()
        {
            if (playbackNative != null)
            {
                playbackNative.Pause();
                paused = true;
            }

        }

        public void HandleDirectshowEvent()
        {
            if (playbackNative != null)
            {
                UInt32 param1;
                UInt32 param2;
                int eventCode = playbackNative.GetEventCode(out param1, out param2);
                Logger.Debug("eventCode=" + eventCode + " (" + param1 + ", " + param2 + ")");
                switch (eventCode)
                {
                        
                    // Event code 1 is treated as end of playback; other codes are only logged.
                    case 1: 
                        // The native object is left in place here. Stopping or replacing it is up
                        // to the IAppControl.
                        appControl.PlaybackEnded();
                        break;
                }
            }
        }

    }
}
