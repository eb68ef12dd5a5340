/*
 * Controls playback through a native graph and the video renderer attached to it, and answers EPG
 * queries. AddVideoRenderer creates the renderer from the graph and window handle. Until then, the
 * aspect-ratio, OSD, colour, hide and resize methods do nothing or return defaults such as "Auto"
 * and 0. SetOSD turns a Bitmap into a GDI handle for the renderer. GetNow and GetNext pass service
 * IDs and the EPG handler to Module1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NUtility;

namespace Native
{
    public partial class PlaybackNative : IEventNotification
    {
        /// <summary>
        /// Null until AddVideoRenderer assigns it; the other methods test it before any call.
        /// </summary>
        private VideoRenderer videoRenderer;
        /// <summary>
        /// Native graph pointer; the aspect-ratio methods and UsingVideoRenderer require it to be
        /// non-null as well as the renderer.
        /// </summary>
        private unsafe IGraphBuilder* pGB;
        /// <summary>
        /// GetNow and GetNext read this pointer and return null while it is null.
        /// </summary>
        private unsafe EPGCallbackHandler* pEPGCallbackHandler;
        /// <summary>
        /// Window handle handed to the renderer in AddVideoRenderer, so it must be set before that
        /// call.
        /// </summary>
        private unsafe HWND__* hwnd;
        private SortedDictionary<int, ulong> skipmap;
        private string currentFileName;
        private string videoCodec;
        private string renderDemuxFailureMessage;
        private uint timingInfoDuration;
        private ulong timingInfoLength;
        private bool allowDynamicAudioRenderer;
        private bool isH264;
        private bool isHEVC;
        private bool isMuted;
        private bool paused;
        private bool skippedWhilePaused;
        private double lastVolumePercentage;
        private uint rot;
        private int lastVideoPID;
        private bool inProgressRecording;
        private bool frameCapMode;

        /// <summary>
        /// Fields not assigned here keep their default values, such as null, false and 0.
        /// </summary>
        public unsafe PlaybackNative()
        {
            pGB = null;
            pEPGCallbackHandler = null;
            // Registers for event bus notifications at construction.
            EventBus.GetInstance().AddListener(this);
            // Dynamic audio rendering starts allowed; PlayVideoFileTS switches it off.
            allowDynamicAudioRenderer = true;
            rot = 0;
            isH264 = false;
            isHEVC = false;
            paused = false;
            isMuted = false;
            lastVolumePercentage = 0d;
            frameCapMode = false;
            videoCodec = null;
        }

        public bool IsMuted()
        {
            return isMuted;
        }

        /// <summary>
        /// The mode is not stored here, so a call made while no graph or renderer exists is
        /// dropped.
        /// </summary>
        public unsafe void SetAspectRatioMode(string aspectRatioMode)
        {
            if (pGB != null)
            {
                VideoRenderer renderer = videoRenderer;
                if (renderer != null)
                {
                    renderer.SetAspectRatio(aspectRatioMode);
                }
            }
        }

        public unsafe string GetAspectRatioMode()
        {
            if (pGB != null)
            {
                VideoRenderer renderer = videoRenderer;
                if (renderer != null)
                {
                    return renderer.GetAspectRatioName();
                }
            }
            // "Auto" is returned when no graph or renderer exists, matching the renderer default.
            return "Auto";
        }

        /// <summary>
        /// True only when both a graph and a renderer exist.
        /// </summary>
        public unsafe bool UsingVideoRenderer()
        {
            return pGB != null && videoRenderer != null;
        }

        public unsafe void SetOSD(Bitmap osdImage)
        {
            if (videoRenderer != null)
            {
                // GetHbitmap creates a new GDI bitmap; it is deleted right after ShowOSD, so the
                // renderer must not keep the handle. A null image throws here.
                IntPtr bitmapHandle = osdImage.GetHbitmap();
                // The handle value is reinterpreted as the native bitmap pointer type that ShowOSD
                // expects.
                HBITMAP__* hbitmap = (HBITMAP__*)bitmapHandle.ToPointer();
                videoRenderer.ShowOSD(hbitmap);
                Module1.DeleteObject(hbitmap);
            }
        }

        public void HideOSD()
        {
            VideoRenderer renderer = videoRenderer;
            if (renderer != null)
            {
                renderer.HideOSD();
            }
        }

        /// <summary>
        /// Returns the renderer's clear colour, the same key that ShowOSD uses for the OSD.
        /// </summary>
        public uint GetTransparentColor()
        {
            // 0 is returned when no renderer exists.
            uint color = 0;
            VideoRenderer renderer = videoRenderer;
            if (renderer != null)
            {
                color = renderer.GetClearColor();
            }
            return color;
        }

        public void HideVideoRenderer()
        {
            VideoRenderer renderer = videoRenderer;
            if (renderer != null)
            {
                renderer.HideVideo();
            }
        }

        /// <summary>
        /// The three IDs are passed to Module1 unchanged, together with the EPG handler.
        /// </summary>
        public unsafe EPGEvent GetNow(int serviceID, int tsid, int onid)
        {
            EPGCallbackHandler* handler = pEPGCallbackHandler;
            if (handler != null)
            {
                // Null is returned when no EPG handler is attached.
                return Module1.GetNowEvent(handler, serviceID, tsid, onid);
            }
            return null;
        }

        /// <summary>
        /// Same shape as GetNow, but asks Module1 for the following event.
        /// </summary>
        public unsafe EPGEvent GetNext(int serviceID, int tsid, int onid)
        {
            EPGCallbackHandler* handler = pEPGCallbackHandler;
            if (handler != null)
            {
                return Module1.GetNextEvent(handler, serviceID, tsid, onid);
            }
            return null;
        }

        private unsafe void AddVideoRenderer()
        {
            // The renderer named in the settings draws into the window the graph was given.
            videoRenderer = VideoRenderer.CreateVideoRendererHelper(pGB);
            // The 1 fills the renderer's pins parameter; the base VideoRenderer implementation
            // only stores the window handle.
            videoRenderer.AddRendererToGraph(hwnd, 1);
        }

        /// <summary>
        /// Clears the in-progress recording flag; the result and message then come unchanged from
        /// PlayLiveStream.
        /// </summary>
        private bool PlayVideoFileTS(IntPtr hwndIntPtr, string filename, out string message)
        {
            inProgressRecording = false;
            // Disabled before and after playback, so the setting stays off for this file type.
            allowDynamicAudioRenderer = false;
            // The 0 argument is passed through to PlayLiveStream as its third parameter.
            bool result = PlayLiveStream(hwndIntPtr, filename, 0, out message);
            allowDynamicAudioRenderer = false;
            return result;
        }

        /// <summary>
        /// Asks the renderer to recompute its window position; nothing happens before a renderer
        /// exists.
        /// </summary>
        private void HandleWindowResize()
        {
            VideoRenderer renderer = videoRenderer;
            if (renderer != null)
            {
                renderer.UpdateVideoWindowPosition();
            }
        }
    }
}
