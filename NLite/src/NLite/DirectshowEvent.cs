using System.Linq;

namespace NLite
{
    /// <summary>
    /// Message and event codes shared between the video graph and the main window; values must
    /// match what the graph posts, so never renumber them.
    /// </summary>
    public class DirectshowEvent
    {
        // window messages to receive messages from the graph
 
        // Windows message sent by the graph for graph event notification
        public const int WM_GRAPH_NOTIFYEVENT = 0x81FF;
        /// <summary>
        /// Application command message, handled alongside graph notifications by the window that
        /// owns the graph.
        /// </summary>
        public const int WM_APPCOMMAND = 0x0319;

        // define some event codes
        public const int EC_TIMEDATE = (0x8100);

        /// <summary>
        /// The EC_TIMEDATE family is built by offset, so the order of these definitions sets their
        /// values: 0x8101, 0x8102 and so on.
        /// </summary>
        public const int EC_ASPECT_RATIO_CHANGED = (EC_TIMEDATE + 1);
        // EC_ASPECT_RATIO_CHANGED
        // lParam1    New aspect x
        // lParam2    New aspect y
        //
        // Indicates that the video renderer has detected a change in the physical size of the
        // native video.  The instantaneous video image size and/or aspect ratio will be adjusted
        // to produce the old on-screen size and geometry.
        // The application may need to change the video destination clipping window (ie: Vista)
        // to show as little extra video as possible.

        public const int EC_AUDIO_RENDERER = (EC_TIMEDATE + 2);
        // EC_AUDIO_RENDERER (INTERNAL when using with ActiveMovie)
        // lParam1    Should the audio renderer be used?
        //            0 = no
        //            1 = yes

        public const int EC_RUNNING_STATUS = (EC_TIMEDATE + 3);
        // EC_RUNNING_STATUS
        // lParam1  Current running status
        //          0 graph stopped (when IMediaControl::GetState will return anything but State_Running)
        //          1 graph running (when IMediaControl::GetState will return State_Running)

        public const int EC_STILL_GOT_VIDEO = (EC_TIMEDATE + 4);
        // EC_STILL_GOT_VIDEO (INTERNAL)
        //
        // Signals that a still frame is being displayed now that the video connection has been made


        public const int EC_MAP_PIDS = 0x8201;
        /// <summary>
        /// The PID filter and timestamp codes follow 0x8201 one by one and sit apart from the
        /// 0x8100 range above.
        /// </summary>
        public const int EC_PIDFILTER_ADD_PID = 0x8202;
        public const int EC_PIDFILTER_REMOVE_PID = 0x8203;
        public const int EC_TARDIS_TIMESTAMP = 0x8204;


        /// <summary>
        /// Low codes from 0x00 to 0x0E are the standard graph events; gaps between them are left
        /// unused here.
        /// </summary>
        public const int EC_ZERO = 0x0;    // an async operation has finished without an error.

        /// <summary>
        /// A completed stream may still carry a failure code in lParam2, so check it before
        /// treating this as a clean end.
        /// </summary>
        public const int EC_COMPLETE = 0x01;    // the stream has finished. If lparam2 is non zero then lParam2 is an HRESULT which indicated why Just reaching the end and the disk being full are common causes.

        public const int EC_USERABORT = 0x02;    // the end user has aborted the job.

        public const int EC_ERRORABORT = 0x03;    // a major error occurred. lParam 1 contains the error code.

        public const int EC_TIME = 0x04;    // signals a change in time

        public const int EC_REPAINT = 0x05;    // the video renderer needs repainting. This is usually caused by somebody else using the same screen surface.

        public const int EC_STREAM_ERROR_STOPPED = 0x06;    // an output stream has provided bad data which causes an error to be displayed.   lParam2 is HRESULT

        public const int EC_STREAM_ERROR_STILLPLAYING = 0x07;    // the source has 'given up' on the last bit of data

        public const int EC_ERROR_STILLPLAYING = 0x08;    // the transform gave an error on Receive; but the error was ignored

        public const int EC_CLOCK_CHANGED = 0x0D;    // The clock has changed

        public const int EC_PAUSED = 0x0E;    // Change to or from Paused state
    }
}
