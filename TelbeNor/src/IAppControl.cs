/*
 * Callbacks the application window implements so other parts can report stream and status text,
 * events, playback, preview and new versions.
 */
using System;
using NUtility;

namespace TelbeNor
{
    public interface IAppControl
    {
        void SetStreamInfo(String streamInfo);

        void SetStatusInfo(String status);
        void HandleEvent();
        void PlayScheduledRecording(ScheduledRecording scheduledRecording);
        void PlaybackEnded();
        void StartPreview();
        void StopPreview();
        bool PreviewRunning();

        void NotifyUserOfNewVersion();
    }
}
