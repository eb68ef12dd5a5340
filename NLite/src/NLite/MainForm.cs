/*
 * Runs a thin client window that shows screens drawn by a remote server and turns every key,
 * click, wheel turn and mouse move into an HTTP request to its /control endpoint. Each reply's
 * image goes through Render, and its X-Activity header, or a separate /activity poll, is handled
 * by ProcessActivityInner, which starts, seeks, pauses or stops a video player or a queued music
 * player. timer1 sends pending mouse moves, reports playback position and polls for server-side
 * changes, while timerFast only ticks the video player. All requests share one WebClient and the
 * extras query string built during Form1_Load, so a request made before that point would carry no
 * session id. While video plays, screens go to an overlay form or to the player instead of the
 * SkiaSharp control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using NLite.Players;
using NLite.Utility;
using NUtility;
using SkiaSharp;
using SkiaSharp.Views.Desktop;

namespace NLite
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// One WebClient serves every request, and callers read its ResponseHeaders straight after
        /// each download, so another request in between would replace the headers being read. It is
        /// set to null when start-up or the connection fails, so that OnClosing skips the exit
        /// request.
        /// </summary>
        WebClient client = new WebClient();
        string server = "http://127.0.0.1:8866";
        /// <summary>
        /// Query string appended to every request, of the form "res=WxH&amp;sid=..." once
        /// Form1_Load has run; it is empty until then.
        /// </summary>
        string extras = "";

        /// <summary>
        /// Pending mouse position in percent of the client area, set by Form_MouseMove and sent,
        /// then cleared, by timer1_Tick; Point.Empty means there is nothing to send.
        /// </summary>
        PointF mousePoint = Point.Empty;
        /// <summary>
        /// Time of the last SetThreadExecutionState call; timer1_Tick repeats the call every 30
        /// seconds while video plays.
        /// </summary>
        private DateTime lastPowerManagement = DateTime.Now;

        // SystemMenu
        private static MainForm instance;
        /// <summary>
        /// Adds the Settings entry to the window menu; WndProc passes it WM_SYSCOMMAND messages
        /// once it exists.
        /// </summary>
        private SystemMenu systemMenu;
        // Screen
        SKBitmap compositeRendering;
        /// <summary>
        /// Server-supplied background drawn beneath compositeRendering; while it is set, key
        /// requests ask for JPEG screens.
        /// </summary>
        SKBitmap backgroundImage;
        // Player
        PlayerBase player;
        /// <summary>
        /// Audio player kept apart from player, and music never hides the control, so the menu
        /// stays on screen during a track. StopPlayback acts on it before player, while WndProc
        /// reads graph events from player first.
        /// </summary>
        PlayerBase musicPlayer;
        /// <summary>
        /// True while the last screen went to the OSD rather than the control; timer1_Tick
        /// refreshes the OSD only in that state.
        /// </summary>
        bool osdVisible = false;
        // Mouse
        Point lastNotifiedMouseLocation = new Point(0, 0);
        bool autoHideMouse = true;
        /// <summary>
        /// Idle time in milliseconds before timer1_Tick hides the cursor; the check runs every 500
        /// ms tick, so hiding can lag by up to half a second.
        /// </summary>
        int mouseHideMS = 6000;
        DateTime lastMouseEvent = DateTime.Now;
        /// <summary>
        /// Tracks whether Cursor.Hide is in effect, because Windows counts Show and Hide calls and
        /// unpaired calls would leave the cursor in the wrong state.
        /// </summary>
        bool mouseHidden = false;
        // Queue for Music
        Queue<string> urlQueue = new Queue<string>();
        // List of known servers
        List<String> servers = new List<String>();
        // Settings form
        bool showingSettings = false;
        // OSD
        bool usedOSDForm = false;
        /// <summary>
        /// Overlay window used only with -osd on Windows and created lazily by FixOSDPosition;
        /// while it exists, screens shown during video go to it instead of to player.SetOSD.
        /// </summary>
        OSDForm osdForm;
        // Full Screen
        bool fullScreenMode = false;
        // Multi-monitor
        int displayAdapter = 0;
        // Command Line
        string[] args = new string[0];

        // Window size memory
        Point lastKnownPosition = new Point(0, 0);
        /// <summary>
        /// Windowed size and position restored when leaving full screen; Form_Move and Form_Resize
        /// update them only while windowed and outside ToggleFullscreen.
        /// </summary>
        Size lastKnownSize = new Size(824, 510);

        // Aspect Ratio Helper
        float constantWidth = 16f;
        /// <summary>
        /// Client width-to-height ratio that the WM_SIZING handling keeps, 16 to 9.4.
        /// </summary>
        float constantHeight = 9.4f;

        // OSD
        DateTime lastOSDRefresh = DateTime.Now;
        // Resize Support
        bool ignoreSizeChanges = false;
        /// <summary>
        /// Outer size minus client size, measured in Form1_Load, so WndProc can apply the ratio to
        /// the client area while adjusting the outer rectangle.
        /// </summary>
        int chromeWidth;
        int chromeHeight;
        /// <summary>
        /// Windows sends this message while a border is dragged, with lParam pointing at the
        /// proposed window rectangle. The WMSZ values name the dragged edge, and their sums name
        /// the corners: 4 top-left, 5 top-right, 7 bottom-left, 8 bottom-right.
        /// </summary>
        private const int WM_SIZING = 532;
        private const int WMSZ_LEFT = 1;
        private const int WMSZ_RIGHT = 2;
        private const int WMSZ_TOP = 3;
        private const int WMSZ_BOTTOM = 6;

        // Debug
        bool saveScreens = false;

        /// <summary>
        /// Same field order as the Win32 RECT, four ints, so Marshal can copy the WM_SIZING
        /// rectangle in and back out.
        /// </summary>
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Only stores the command-line arguments; Form1_Load parses them, and nothing contacts the
        /// server here.
        /// </summary>
        public MainForm(string[] args)
        {
            this.args = args;
            InitializeComponent();
        }

        /// <summary>
        /// Returns the form registered in Form1_Load; it is null before that handler runs.
        /// </summary>
        public static MainForm GetInstance()
        {
            return MainForm.instance;
        }

        /// <summary>
        /// Runs start-up in an order the later steps rely on: arguments, server discovery, login,
        /// then extras, which every later request needs, and only after that the background fetch,
        /// the first screen request and the timers. If no server is found or login fails, the form
        /// closes before any timer starts.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            MainForm.instance = this;
            client.Headers["user-agent"] = "NLite-DShow";
            NUtility.Logger.SetLogFileName(Path.Combine("logs", "nlite.log"));
            systemMenu = new SystemMenu(this);
            systemMenu.AddCommand("&Settings…", new Action(this.OnSysMenuSettings), true);

            // Default resolution is the current client size
            int screenWidth = ClientSize.Width;
            // Without -low, -high, -full or -half, the requested resolution is the designer's
            // client size.
            int screenHeight = ClientSize.Height;
            string desiredResolution = screenWidth.ToString() + "x" + screenHeight.ToString();
            bool startFullScreen = false;

            // Esnure our servers array is empty, we'll fill it in the next code block
            servers = new List<String>();

            // Parse our arguments in
            foreach (string arg in this.args)
            {
                // Server
                if (arg.StartsWith("-server:"))
                {
                    // Keeps everything after the first colon, so "-server:host:8866:1234" adds
                    // "host:8866:1234", the host:port:pin form that the parsing below expects.
                    String serverDef = arg.Substring(arg.IndexOf(":") + 1);
                    servers.Add(serverDef);
                }
                else if (arg.StartsWith("-osd"))
                {
                    // The OSD window is see-through only by its colour key, which only Windows
                    // offers: elsewhere it would hide the menu and video, so the player draws the OSD.
                    usedOSDForm = RuntimePlatform.IsWindows();
                }
                // Resolutions
                else if (arg.StartsWith("-low"))
                {
                    // Later resolution arguments win, since each one simply reassigns
                    // desiredResolution.
                    desiredResolution = "1280x720";
                }
                else if (arg.StartsWith("-high"))
                {
                    desiredResolution = "1920x1080";
                }
                else if (arg.StartsWith("-fullscreen"))
                {
                    // -fullscreen is tested before -full because StartsWith("-full") also matches
                    // it; swapping the branches would turn -fullscreen into a resolution switch.
                    // The window stays hidden until full screen is applied further down.
                    startFullScreen = true;
                    Visible = false;
                }
                else if (arg.StartsWith("-full"))
                {
                    // Takes the screen that holds the window's top-left corner; if no screen holds
                    // it, the resolution stays unchanged.
                    foreach (Screen screen in Screen.AllScreens)
                    {
                        if (screen.Bounds.Contains(Location))
                        {
                            desiredResolution = screen.Bounds.Width.ToString() + "x" + screen.Bounds.Height.ToString();
                            break;
                        }
                    }
                }
                else if (arg.StartsWith("-half"))
                {
                    foreach (Screen screen in Screen.AllScreens)
                    {
                        if (screen.Bounds.Contains(Location))
                        {
                            // Halves each side, so a 1920x1080 screen gives "960x540".
                            desiredResolution = (screen.Bounds.Width / 2).ToString() + "x" + (screen.Bounds.Height / 2).ToString();
                            break;
                        }
                    }
                }
                // Debug
                else if (arg.StartsWith("-images"))
                {
                    // Makes Render write each received screen to disk as a numbered PNG.
                    saveScreens = true;
                }
            }

            // Look for servers
            DiscoverServerList();
            // Discovery adds to any entries already given by -server and skips duplicates, so an
            // empty list here means neither source found a server.
            if (servers.Count == 0)
            {
                MessageBox.Show("No LandaRia servers were detected on the network");
                Close();
                return;
            }

            // Default pin, try the first PIN from our list of servers
            String pin = "0000";

            // Parse our first server entry
            if (servers.Count > 0)
            {
                String[] chunks = servers[0].Split(':');
                if (chunks.Length == 3)
                {
                    this.server = "http://" + chunks[0] + ":" + chunks[1];
                    pin = chunks[2];
                    this.Text = "LandaRia [" + chunks[0] + ":" + chunks[1] + "]";
                }
            }

            // Login
            NUtility.Logger.DisableLogging();
            // Logging is switched off during the login call and switched back on whichever way the
            // login ends.
            if (Session.GetInstance().Login(server, pin) == null)
            {
                NUtility.Logger.EnableLogging();
                NUtility.Logger.EnableVerboseLogging();
                NUtility.Logger.AutoFlush();
                MessageBox.Show("Unable to login to server.\n\nCheck the server is running, and using the default 0000 pin.");
                // Clearing client makes OnClosing skip the exit request to a server that was never
                // joined.
                client = null;
                Close();
                return;
            }
            NUtility.Logger.EnableLogging();
            NUtility.Logger.EnableVerboseLogging();
            NUtility.Logger.AutoFlush();

            // Calculate the difference between the outer size and client size
            chromeWidth = this.Width - ClientSize.Width;
            chromeHeight = this.Height - ClientSize.Height;

            // Remember the current size and position
            lastKnownSize = Size;
            lastKnownPosition = Location;

            // Create the OSD form and keep it hidden for now
            if (usedOSDForm)
            {
                // Creates the overlay once and places it over the client area, then keeps it
                // hidden until video starts.
                FixOSDPosition();
                osdForm.Visible = false;
            }

            // Generate Extras
            String sid = Session.GetInstance().GetSid();
            // Built after login because it needs the session id, for example "res=1280x720&sid="
            // followed by that id.
            extras = "res=" + desiredResolution + "&sid=" + sid;

            // Events etc
            skControl.PaintSurface += this.SkControl_PaintSurface;
            skControl.Enabled = false;
            if (startFullScreen)
            {
                // The window is shown only after switching, so it never appears at its windowed
                // size first.
                ToggleFullscreen();
                Visible = true;
            }

            // Must run after extras is set, since the background URL carries it.
            CheckFastBackgroundMode();

            // Initial Control Request
            ProcessKey(0x1F, false);

            // Start our timers
            timer1.Start();
            timerFast.Start();

            // Trigger our position saving logic
            Form_Move(null, null);

            // Initialise MCE remote support
            try
            {
                // Remote support is optional: a failure is only logged, and start-up continues.
                NLite.Utility.MCERemoteHelper.Init(this);
            }
            catch (Exception ex)
            {
                NUtility.Logger.Debug("Unexpected error initialising MCE remote support: " + ex.ToString());
            }
        }

        /// <summary>
        /// Asks the server once for a full-window background. If the request throws, only an error
        /// is logged and backgroundImage keeps its previous value, so screens are drawn without a
        /// background.
        /// </summary>
        private void CheckFastBackgroundMode()
        {
            // Fetch background
            try
            {
                String url = server + "/background?" + extras;
                byte[] imageData = client.DownloadData(url);

                this.backgroundImage = SKBitmap.Decode(imageData);
            }
            catch (Exception)
            {
                NUtility.Logger.Error("Server does not support fast background mode...");
            }
        }

        /// <summary>
        /// Counts as mouse activity, so the auto-hide countdown restarts even when the cursor was
        /// already visible.
        /// </summary>
        void ShowMouse()
        {
            if (mouseHidden)
            {
                Cursor.Show();
                mouseHidden = false;
            }
            lastMouseEvent = DateTime.Now;
        }

        void HideMouse()
        {
            if (!mouseHidden)
            {
                Cursor.Hide();
                mouseHidden = true;
            }
        }

        /// <summary>
        /// showingSettings stops timer1_Tick from hiding the cursor while the modal dialog is open;
        /// ShowDialog blocks until the dialog closes.
        /// </summary>
        private void OnSysMenuSettings()
        {
            ShowMouse();
            showingSettings = true;
            SettingsForm settings = new SettingsForm();
            settings.ShowDialog();
            showingSettings = false;
        }

        /// <summary>
        /// Reports only the video player; music playing through musicPlayer returns false.
        /// </summary>
        public bool PlaybackActive()
        {
            if (player != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Music takes precedence. If a track is playing, it is stopped and the next queued URL
        /// starts, or musicPlayer is cleared when the queue is empty, and any video is left alone.
        /// Only when no music is playing is the video stopped, the server told, the control shown
        /// again and a fresh screen requested.
        /// </summary>
        public void StopPlayback()
        {
            if (musicPlayer != null)
            {
                musicPlayer.Stop();
                if (urlQueue.Count > 0)
                {
                    string url = urlQueue.Dequeue();
                    // Queued tracks start with no duration, no in-progress flag and no recording
                    // id.
                    musicPlayer = new PlayerUrl(url, 0L, false, 0);
                    musicPlayer.Initialize(this, server);
                }
                else
                {
                    musicPlayer = null;
                }
            }
            else
            {
                if (player != null)
                {
                    try
                    {
                        // A Stop that throws is logged, and player is still cleared below.
                        player.Stop();
                        if (usedOSDForm)
                        {
                            osdForm.SetImage(null);
                            osdForm.Hide();
                        }
                    }
                    catch (Exception ex)
                    {
                        NUtility.Logger.Error(ex.ToString());
                    }
                    player = null;
                }

                // Tell LandaRia we've stopped playback
                ProcessKey(0x20053, false);

                // Unhide the Controls
                skControl.Visible = true;

                // Trigger a render
                ProcessKey(0x1F, false);
            }
        }

        /// <summary>
        /// Routes raw Windows messages: graph events end playback, remote-control messages become
        /// key presses, and WM_SIZING keeps the client ratio while windowed. Every message except a
        /// windowed WM_SIZING still reaches base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // DirectShow Events
            const int WM_SYSCOMMAND = 0x112;
            const int WM_MOUSEHWHEEL = 0x020E;
            const int WM_INPUT = 0x00FF;

            // System menu commands go to SystemMenu first and then still reach base.WndProc for
            // the default handling.
            if (systemMenu != null && m.Msg == WM_SYSCOMMAND)
            {
                this.systemMenu.HandleMessage(ref m);
            }

            if (m.Msg == DirectshowEvent.WM_GRAPH_NOTIFYEVENT)
            {
                // When both players exist, the event is read from the video player only.
                if (player != null)
                {
                    uint p1, p2;
                    int v = player.GetEventCode(out p1, out p2);
                    NUtility.Logger.Debug("GraphEvent: " + v);

                    // EC_COMPLETE ends playback through StopPlayback, which also moves on to the
                    // next queued music track.
                    if (v == DirectshowEvent.EC_COMPLETE)
                    {
                        StopPlayback();
                    }
                }
                else if (musicPlayer != null)
                {
                    uint p1, p2;
                    int v = musicPlayer.GetEventCode(out p1, out p2);
                    NUtility.Logger.Debug("GraphEvent: " + v);

                    if (v == DirectshowEvent.EC_COMPLETE)
                    {
                        StopPlayback();
                    }

                }
            }
            else if (m.Msg == DirectshowEvent.WM_APPCOMMAND)
            {
                // Remote app commands are turned into key events, and null means there is no
                // matching key. OnKeyDown raises KeyDown, so Form_KeyDown handles the command like
                // a keyboard press.
                System.Windows.Forms.KeyEventArgs keyArgs = NLite.Utility.MCERemoteHelper.GetKeyEquivalent((uint)m.LParam.ToInt32(), (uint)m.WParam.ToInt32());
                if (keyArgs != null) this.OnKeyDown(keyArgs);
            }
            else if (m.Msg == WM_INPUT)
            {
                System.Windows.Forms.KeyEventArgs keyArgs = NLite.Utility.MCERemoteHelper.GetKeyEquivalentFromWMINPUT((uint)m.LParam.ToInt32(), (uint)m.WParam.ToInt32());
                if (keyArgs != null) this.OnKeyDown(keyArgs);
                // A zero result marks the raw input message as handled; base.WndProc still runs
                // afterwards.
                m.Result = IntPtr.Zero;
            }

            // Dragging does not apply in full screen, so the ratio is enforced only while
            // windowed.
            if (m.Msg == WM_SIZING && !this.fullScreenMode)
            {
                RECT rc = (RECT)Marshal.PtrToStructure(m.LParam, typeof(RECT));
                // Client width and height of the proposed rectangle, found by removing the chrome
                // from its outer size.
                int width = rc.Right - rc.Left - this.chromeWidth;
                int height = rc.Bottom - rc.Top - this.chromeHeight;

                switch ((int)m.WParam)
                {
                    case WMSZ_LEFT:
                    case WMSZ_RIGHT:
                        // Side drags let the width decide the height: a width of 1600 gives 9.4 *
                        // 1600 / 16 = 940, so the bottom edge moves to top + chromeHeight + 940.
                        rc.Bottom = rc.Top + this.chromeHeight + (int)(this.constantHeight * width / this.constantWidth);
                        break;
                    case WMSZ_TOP:
                    case WMSZ_BOTTOM:
                        // Top or bottom drags let the height decide the width: a height of 940
                        // gives 16 * 940 / 9.4 = 1600.
                        rc.Right = rc.Left + this.chromeWidth + (int)(this.constantWidth * height / this.constantHeight);
                        break;
                    case WMSZ_LEFT + WMSZ_TOP:
                    case WMSZ_LEFT + WMSZ_BOTTOM:
                        // Left-corner drags keep the right edge fixed and move the left edge to
                        // match the dragged height.
                        rc.Left = rc.Right - this.chromeWidth - (int)(this.constantWidth * height / this.constantHeight);
                        break;
                    case WMSZ_RIGHT + WMSZ_TOP:
                        // The top-right corner moves the top edge, so the height follows the width
                        // while the bottom edge stays put.
                        rc.Top = rc.Bottom - this.chromeHeight - (int)(this.constantHeight * width / this.constantWidth);
                        break;
                    case WMSZ_RIGHT + WMSZ_BOTTOM:
                        rc.Bottom = rc.Top + this.chromeHeight + (int)(this.constantHeight * width / this.constantWidth);
                        break;
                }
                // Writing the changed rectangle back into lParam and returning without
                // base.WndProc makes Windows use the adjusted size.
                Marshal.StructureToPtr(rc, m.LParam, true);
                return;
            }
            else if (m.Msg == WM_MOUSEHWHEEL)
            {
                // MCE Remote scroll left/right
                int delta = (int)(long)m.WParam >> 16;
                // The high word of wParam holds the signed wheel delta, and the cast to int before
                // shifting keeps its sign. So 120 becomes Left and -120 becomes Right in
                // OnMouseHorizontalWheel.
                this.OnMouseHorizontalWheel(delta);
            }

            base.WndProc(ref m);
        }


        /// <summary>
        /// Both bitmaps are stretched to the client size whatever their pixel size, background
        /// first so that the screen image draws over it.
        /// </summary>
        private void SkControl_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            if (this.backgroundImage != null)
            {
                e.Surface.Canvas.DrawBitmap(
                    this.backgroundImage,
                    new SKRect(0, 0, this.ClientSize.Width, this.ClientSize.Height), null);
            }
            if (this.compositeRendering != null)
            {
                e.Surface.Canvas.DrawBitmap(
                    this.compositeRendering,
                    new SKRect(0, 0, this.ClientSize.Width, this.ClientSize.Height), null);
            }
        }

        /// <summary>
        /// Replaces compositeRendering with the newly decoded screen, disposing the old one first.
        /// Empty data means no overlay, and during video the OSD is cleared. Without video the
        /// control repaints at once; with video the image goes to the overlay form or the player.
        /// Decoding errors are logged and leave compositeRendering null.
        /// </summary>
        private void Render(byte[] data, string contentType)
        {
            if (this.compositeRendering != null)
            {
                this.compositeRendering.Dispose();
                this.compositeRendering = null;
            }

            // An empty reply with no video only leaves compositeRendering null, and the control is
            // not repainted here.
            if (data.Length == 0)
            {
                if (player != null)
                {
                    if (osdForm != null)
                    {
                        osdForm.SetImage(null);
                    }
                    else
                    {
                        player.SetOSD(null);
                    }
                    osdVisible = false;
                }
            }
            else
            {
                try
                {
                    // Debug
                    if (saveScreens)
                    {
                        screenCount++;
                        // c:\temp exists on no other system: there the temporary folder takes the screens.
                        string folder = RuntimePlatform.IsWindows() ? "c:\\temp\\" : Path.GetTempPath();
                        // File names count up from screen-1.png for the life of the form.
                        File.WriteAllBytes(Path.Combine(folder, "screen-" + screenCount + ".png"), data);
                    }

                    // If SKCodec cannot read the data, compositeRendering stays null, and a
                    // running video then receives a null OSD image.
                    var codec = SKCodec.Create(new SKMemoryStream(data));
                    if (codec != null)
                    {
                        var overlay = new SKBitmap(codec.Info);
                        // Decodes straight into the bitmap's pixel memory, in the codec's own
                        // image format.
                        codec.GetPixels(overlay.Info, overlay.GetPixels());
                        this.compositeRendering = overlay;
                    }

                    if (player == null)
                    {
                        // Invalidate followed by Update paints synchronously, so the new screen is
                        // on show before the calling handler returns.
                        skControl.Invalidate();
                        skControl.Update();
                    }
                    else
                    { 

                        if (osdForm != null)
                        {
                            osdForm.SetImage(this.compositeRendering);
                        }
                        else
                        {
                            player.SetOSD(this.compositeRendering);
                        }
                        osdVisible = true;
                    }
                }
                catch (Exception ee)
                {
                    NUtility.Logger.Error("Unexpected Error in Render(): " + ee.ToString());
                }
            }
        }

        /// <summary>
        /// Horizontal wheel steps become Left or Right keys; a zero delta sends nothing.
        /// </summary>
        public void OnMouseHorizontalWheel(int delta)
        {
            if (delta > 0)
            {
                ProcessKey((int)Keys.Left, false);
            }
            else if (delta < 0)
            {
                ProcessKey((int)Keys.Right, false);
            }
        }

        /// <summary>
        /// Sends one key and renders the screen that comes back. With processActivityIfSupported
        /// set, it asks for activity XML in the same reply. The result is true only when an
        /// X-Activity header arrived and was applied; a missing header or any swallowed error gives
        /// false, and Form_KeyDown then falls back to ProcessActivity.
        /// </summary>
        private bool ProcessKey(int keycode, bool processActivityIfSupported = false)
        {
            // Generate Keypress URL
            String size = ClientSize.Width.ToString() + "x" + ClientSize.Height.ToString();
            String url = String.Format("{0}/control?{1}&key={2}", this.server, extras, keycode);
            if (backgroundImage != null)
            {
                // With a background loaded, the screen is requested as JPEG and drawn over that
                // background.
                url = String.Format("{0}/control?{1}&key={2}&prefer=jpg", this.server, extras, keycode);
            }

            // If desired, we can get an activity update in the same request
            if (processActivityIfSupported) {
                url += "&activity=xml";
            }

            bool activityApplied = false;

            // Issue command, capturing screen and optionally activity response
            try
            {
                // Fetch Screen
                byte[] imageData = client.DownloadData(url);

                // Fetch Activity
                String activity = client.ResponseHeaders["X-Activity"];

                // Decode Screen
                Render(imageData,
                        client.ResponseHeaders["Content-Type"]);

                // Decode Activity
                if (activity != null)
                {
                    // The header value is Base64-encoded UTF-8 XML.
                    byte[] data = Convert.FromBase64String(activity);
                    String xml = System.Text.Encoding.UTF8.GetString(data);

                    // Process Activity
                    ProcessActivityInner(xml);
                    activityApplied = true;
                }
            }
            catch (Exception)
            {
                // Key Failed
            }
            return activityApplied;
        }

        /// <summary>
        /// Polls /activity with updates=1 and checks the reply for a literal needsRendering true
        /// element; any error or other reply counts as false. Callers then request a fresh screen.
        /// </summary>
        public bool NeedsRendering()
        {
            try
            {
                String multiData = client.DownloadString(this.server + "/activity?" + extras + "&updates=1");
                if (multiData.Contains("<needsRendering>true</needsRendering>"))
                {
                    return true;
                }
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Creates the overlay form on first use and lays it over the main form's client area; it
        /// does nothing unless -osd was given on Windows. Position and size are set both before and
        /// after Show. When the overlay was just made or was hidden, Activate gives focus back to
        /// the main form, so keys keep reaching Form_KeyDown.
        /// </summary>
        private void FixOSDPosition()
        {
            if (!usedOSDForm)
            {
                return;
            }

            bool topMost = false;

            if (osdForm == null)
            {
                this.osdForm = new OSDForm();
                // The background colour equals TransparencyKey, so every pixel of that colour
                // shows the video beneath. Only drawn OSD content is visible, at 80 percent
                // opacity.
                this.osdForm.BackColor = Color.FromArgb(3, 2, 1);
                this.osdForm.TransparencyKey = Color.FromArgb(3, 2, 1);
                // Ownership keeps the overlay above the main form, and disabling it means it takes
                // no input of its own.
                this.osdForm.Owner = this;
                this.osdForm.Opacity = 0.8;
                this.osdForm.AllowTransparency = true;
                this.osdForm.StartPosition = FormStartPosition.Manual;
                this.osdForm.ShowInTaskbar = false;
                this.osdForm.Enabled = false;
                topMost = true;
            }

            if (!this.osdForm.Visible)
            {
                topMost = true;
            }

            Size borderSize = SystemInformation.Border3DSize;
            // Height of the title bar and borders, used to push the overlay down to the top of the
            // client area.
            int height = this.Height - ClientSize.Height;

            if (fullScreenMode)
            {
                // The first placement uses the windowed vertical offset. After Show, the overlay
                // moves to the client origin, which in borderless full screen is the window's own
                // corner.
                osdForm.Location = new Point(Location.X, Location.Y + ClientRectangle.Y + height - 10);
                osdForm.Size = new Size(ClientSize.Width, ClientSize.Height);

                // Force 2nd Updatee
                osdForm.Show();
                osdForm.Location = new Point(Location.X, Location.Y + ClientRectangle.Y);
                osdForm.Size = new Size(ClientSize.Width, ClientSize.Height);
            }
            else
            {
                // While windowed, the left edge moves in by the 3D border width plus 8, the top
                // moves down by the chrome height minus 10, and the height shrinks by 2. The same
                // values are applied again after Show.
                osdForm.Location = new Point(
                    Location.X + ClientRectangle.X + borderSize.Width + 8,
                    Location.Y + ClientRectangle.Y + height - 10);
                osdForm.Size = new Size(ClientSize.Width, ClientSize.Height - 2);

                // Force 2nd Update
                osdForm.Show();
                osdForm.Location = new Point(
                    Location.X + ClientRectangle.X + borderSize.Width + 8,
                    Location.Y + ClientRectangle.Y + height - 10);
                osdForm.Size = new Size(ClientSize.Width, ClientSize.Height - 2);
            }

            if (topMost)
            {
                Activate();
            }
        }

        /// <summary>
        /// Ends video after a failed start and shows a message screen rendered by the server. It
        /// requires player to be set, and errors from the message request are not caught here. A
        /// null message skips that request.
        /// </summary>
        private void StopWithMessage(string message)
        {
            ProcessKey(0x20053, false);
            player.Stop();
            player = null;
            if (osdForm != null)
            {
                osdForm.Hide();
            }

            // Render Message
            if (message != null)
            {
                // The message is URL-escaped so that spaces and symbols travel as one query value.
                String url = this.server + "/control?" + extras + "&message=" + Uri.EscapeDataString(message);

                // Perform the web request
                byte[] imageData = client.DownloadData(url);

                // Decode Screen
                Render(imageData,
                        client.ResponseHeaders["Content-Type"]);
            }
        }

        /// <summary>
        /// Fetches the full activity for replies that did not carry it. A WebException, meaning the
        /// server is gone, stops both timers, tells the user, clears client so OnClosing skips the
        /// exit request, and closes the form. Other exceptions, such as malformed XML, pass to the
        /// caller.
        /// </summary>
        private void ProcessActivity() 
        {
            try
            {
                String size = ClientSize.Width.ToString() + "x" + ClientSize.Height.ToString();
                String activity = client.DownloadString(this.server + "/activity?" + extras);
                ProcessActivityInner(activity);
            }
            catch (WebException)
            {
                // Lost connection to server
                timer1.Stop();
                timerFast.Stop();
                MessageBox.Show("Lost connection to server. Close NLite.");
                client = null;
                Close();
            }
        }
        /// <summary>
        /// Tells the server that this client is leaving, when a client still exists, and ignores
        /// any failure; then it frees the screen bitmap.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            try
            {
                if (client != null)
                {
                    client.DownloadString(this.server + "/control?" + extras + "&exit=true");
                }
            }
            catch
            {

            }
            if (this.compositeRendering != null)
            {
                this.compositeRendering.Dispose();
                this.compositeRendering = null;
            }
        }

        /// <summary>
        /// Applies one activity XML document, and only one branch runs, checked in this order: an
        /// action, a skip_to seek (only while video plays), a channel to tune, or a URL to play.
        /// Other elements are read only inside those branches.
        /// </summary>
        private void ProcessActivityInner(string activity)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the XML are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(activity);

            // Handle Actions
            if (xmlDoc.SelectSingleNode("/activity/action") != null)
            {
                String action = xmlDoc.SelectSingleNode("/activity/action").InnerText;
                switch (action)
                {
                    // Stop affects only the video player; a playing music track carries on.
                    case "stop":
                        if (player != null)
                        {
                            player.Stop();
                            player = null;
                            if (osdForm != null)
                            {
                                osdForm.Hide();
                            }
                        }
                        ProcessKey(0x1F, false);
                        skControl.Visible = true;
                        break;
                    case "pause":
                        if (player != null)
                        {
                            player.Pause();
                        }
                        break;
                    case "play":
                        if (player != null)
                        {
                            player.Play();
                        }
                        break;
                    case "audio":
                        break;
                    case "subtitle":
                        if (player != null)
                        {
                            player.SetSubtitleConfig(xmlDoc);
                        }
                        break;
                    case "mute":
                        if (player != null)
                        {
                            player.Mute();
                        }
                        break;
                    case "unmute":
                        if (player != null)
                        {
                            player.UnMute();
                        }
                        break;
                    // Exit stops the video and closes the form, and OnClosing then sends the exit
                    // request.
                    case "exit":
                        if (player != null)
                        {
                            player.Stop();
                        }
                        Close();
                        break;
                }
            }
            else if (
                (player != null)
                &&
                (xmlDoc.SelectSingleNode("/activity/skip_to") != null)
                )
            {
                int skipTo = int.Parse(xmlDoc.SelectSingleNode("/activity/skip_to").InnerText);
                if (player != null)
                {
                    String suggestedRange = "";
                    if (xmlDoc.SelectSingleNode("/activity/range") != null)
                    {
                        suggestedRange = xmlDoc.SelectSingleNode("/activity/range").InnerText;
                        // The range is also published as a process environment variable with its
                        // dashes removed, so "100-200" becomes "100200".
                        Environment.SetEnvironmentVariable("SUGGESTED_RANGE", suggestedRange.Replace("-", ""));
                    }
                    // Range seeking is used only for an in-progress recording played by PlayerUrl
                    // with a non-empty range; every other case is a plain seek.
                    if ((player is PlayerUrl) && (suggestedRange != "") && ((PlayerUrl)player).IsInProgressRecording())
                    {
                        ((PlayerUrl)player).SeekWithRange(suggestedRange, skipTo);
                    }
                    else
                    {
                        player.Seek(skipTo);
                    }
                }
            }
            else
            {
                // Play Channel
                if (xmlDoc.SelectSingleNode("/activity/channel_id") != null)
                {
                    // Any current video or music is stopped before a new channel replaces player.
                    if (player != null)
                    {
                        player.Stop();
                    }
                    if (musicPlayer != null)
                    {
                        musicPlayer.Stop();
                        musicPlayer = null;
                    }
                    int channelID = int.Parse(xmlDoc.SelectSingleNode("/activity/channel_id").InnerText);
                    // If the player fails to start, StopWithMessage shows the player's message. If
                    // it starts, the overlay is placed and the control is hidden so the video
                    // shows.
                    player = new PlayerLiveTV(channelID);
                    if (!player.Initialize(this, server))
                    {
                        StopWithMessage(player.GetMessage());
                    }
                    else
                    {
                        FixOSDPosition();
                        this.skControl.Visible = false;
                    }
                }
                else if (xmlDoc.SelectSingleNode("/activity/url") != null)
                {
                    // The element holds a path on the server. An empty element yields just server,
                    // which the next check ignores.
                    String url = server + xmlDoc.SelectSingleNode("/activity/url").InnerText;
                    if (url != server)
                    {
                        NUtility.Logger.Info("Activity:\n" + activity);

                        // Play Music
                        if (player != null)
                        {
                            player.Stop();
                            player = null;
                            // The menu shows again; a video hides it once more below.
                            skControl.Visible = true;
                        }
                        if (musicPlayer != null)
                        {
                            musicPlayer.Stop();
                            musicPlayer = null;
                        }

                        int recordingID = 0;
                        if (xmlDoc.SelectSingleNode("/activity/recording_id") != null)
                        {
                            recordingID = int.Parse(xmlDoc.SelectSingleNode("/activity/recording_id").InnerText);
                            url = String.Format("{0}/live?recording_id={1}&sid={2}", this.server, recordingID, Session.GetInstance().GetSid());
                            if (activity.Contains(".ts</file>"))
                            {
                                url += "&type=.ts";
                            }
                        }

                        int skipTo = 0;
                        if (xmlDoc.SelectSingleNode("/activity/skip_to") != null)
                        {
                            skipTo = int.Parse(xmlDoc.SelectSingleNode("/activity/skip_to").InnerText);
                            // Strips a "&seek=N" that matches skip_to, so skip_to 120 removes
                            // "&seek=120"; the video player seeks to skip_to itself after it
                            // starts.
                            url = url.Replace("&seek=" + skipTo, "");
                        }

                        // Stays 0 when neither element exists; recording_duration takes precedence
                        // over duration.
                        long duration = 0;
                        if (xmlDoc.SelectSingleNode("/activity/recording_duration") != null)
                        {
                            string durationInSeconds = xmlDoc.SelectSingleNode("/activity/recording_duration").InnerText;
                            if (durationInSeconds.Contains("."))
                            {
                                // Fractional seconds are cut off, so "3600.75" becomes 3600.
                                durationInSeconds = durationInSeconds.Substring(0, durationInSeconds.IndexOf("."));
                            }
                            duration = int.Parse(durationInSeconds);
                        }
                        else if (xmlDoc.SelectSingleNode("/activity/duration") != null)
                        {
                            duration = int.Parse(xmlDoc.SelectSingleNode("/activity/duration").InnerText);
                        }
                        if (duration != 0)
                        {
                            NUtility.Logger.Debug("Duration: " + duration);
                        }

                        bool inprogress = false;
                        if (xmlDoc.SelectSingleNode("/activity/recording_status") != null)
                        {
                            if (xmlDoc.SelectSingleNode("/activity/recording_status").InnerText == "recording")
                            {
                                inprogress = true;
                            }
                        }

                        // Audio is recognised only by the URL's ending, so for a multi-line list
                        // the last line decides. Audio does not hide the control, so the menu
                        // stays visible.
                        if (url.EndsWith(".mp3") || url.EndsWith(".flac")  || url.EndsWith(".wma")  || url.EndsWith(".aac"))
                        {
                            // A new queue each time drops any tracks left from an earlier list.
                            urlQueue = new Queue<string>();
                            if (url.Contains('\n'))
                            {
                                // Splitting on both line-break characters, with empty entries
                                // removed, handles "\n" and "\r\n" lists alike. Entries that
                                // already start with server are kept, and others get it as a
                                // prefix, so "/b.mp3" becomes server + "/b.mp3". The first entry
                                // plays now, and StopPlayback starts the rest as each ends.
                                string[] entries = url.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string entry in entries)
                                {
                                    string entryUrl = entry;
                                    if (!entryUrl.StartsWith(server))
                                    {
                                        entryUrl = server + entry;
                                    }
                                    urlQueue.Enqueue(entryUrl);
                                }
                                url = urlQueue.Dequeue();
                            }

                            musicPlayer = new PlayerUrl(url, duration, inprogress, recordingID);
                            musicPlayer.Initialize(this, server);
                        }
                        else
                        {
                            // Append Sid (Some NPVR endpoints do this for you, but not all)
                            if (!url.Contains("sid="))
                            {
                                // Whether the URL already has "?" decides if sid joins an existing
                                // query or starts one.
                                if (url.Contains("?"))
                                {
                                    url = url + "&sid=" + Session.GetInstance().GetSid();
                                }
                                else
                                {
                                    url = url + "?sid=" + Session.GetInstance().GetSid();
                                }
                            }

                            player = new PlayerUrl(url, duration, inprogress, recordingID);
                            player.Initialize(this, server);

                            this.skControl.Visible = false;

                            FixOSDPosition();
                            // The current screen goes to the new video at once, so the OSD shows
                            // without waiting for the next screen.
                            if (osdForm != null)
                            {
                                osdForm.SetImage(this.compositeRendering);
                            }
                            else if (this.compositeRendering != null)
                            {
                                player.SetOSD(this.compositeRendering);
                            }

                            // A recording_resume element anywhere in the document wins over
                            // skip_to, and a skip_to of 0 means starting from the beginning.
                            if (xmlDoc.SelectSingleNode("//recording_resume") != null)
                            {
                                int resume = int.Parse(xmlDoc.SelectSingleNode("//recording_resume").InnerText);
                                player.Seek(resume);
                            }
                            else if (skipTo != 0)
                            {
                                player.Seek(skipTo);
                            }

                        }
                    }
                }
            }
        }

        // flags for SetThreadExecutionState
        [FlagsAttribute]
        public enum EXECUTION_STATE : uint
        {
            ES_AWAYMODE_REQUIRED = 0x00000040,
            ES_CONTINUOUS = 0x80000000,
            ES_DISPLAY_REQUIRED = 0x00000002,
            ES_SYSTEM_REQUIRED = 0x00000001
        }

        /// <summary>
        /// kernel32 exists only on Windows, so the caller checks RuntimePlatform.IsWindows first.
        /// Without ES_CONTINUOUS, each call only resets the idle timers once, which is why
        /// timer1_Tick repeats it.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern EXECUTION_STATE SetThreadExecutionState(EXECUTION_STATE esFlags);

        /// <summary>
        /// Handles local shortcuts first (Alt+Enter, F7 during video, and Ctrl+S, Ctrl+Q or Ctrl+P
        /// during music) and sends every other key to the server with its modifier bits added. When
        /// the reply carries no activity, a separate /activity request follows.
        /// </summary>
        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            // Bare modifier presses are not sent, so pressing Shift before a letter does not reach
            // the server as its own key.
            if (e.KeyCode == Keys.ControlKey) return; // Control (Mono's KeyValue also holds the modifiers)
            if (e.KeyCode == Keys.ShiftKey) return; // Shift

            if (e.Alt && e.KeyCode == Keys.Return)
            {
                ToggleFullscreen();
            }
            else
            {
                if ((player != null) && (e.KeyCode == Keys.F7))
                {
                    player.ToggleAspectRatio();
                }
                else if ((musicPlayer != null) && e.Control && (e.KeyCode == Keys.S))
                {
                    musicPlayer.Stop();
                    musicPlayer = null;

                    // Tell LandaRia we've stopped playback
                    ProcessKey(0x20053, false);

                    // Unhide the Controls
                    skControl.Visible = true;
                }
                else if ((musicPlayer != null) && e.Control && (e.KeyCode == Keys.Q))
                {
                    musicPlayer.Pause();
                }
                else if ((musicPlayer != null) && e.Control && (e.KeyCode == Keys.P))
                {
                    musicPlayer.Play();
                }
                else
                {
                    // Modifier flags use the Keys bit values, so Shift+A gives 65 | 0x10000 =
                    // 0x10041.
                    int fancyKey = e.KeyValue;
                    if (e.Shift)
                    {
                        fancyKey |= (int)Keys.Shift;
                    }
                    if (e.Control)
                    {
                        fancyKey |= (int)Keys.Control;
                    }
                    if (e.Alt)
                    {
                        fancyKey |= (int)Keys.Alt;
                    }

                    // Key Data implies Key Code in cases where Shifts don't get handled correctly
                    if (e.KeyData == Keys.OemQuotes)
                    {
                        // The quote key, with or without Shift, is replaced by fixed codes instead
                        // of the KeyValue-based code built above.
                        fancyKey = 0x27;
                    } else if (e.KeyData == (Keys.OemQuotes | Keys.Shift))
                    {
                        fancyKey = 0x22;
                    }

                    if (!ProcessKey(fancyKey, true))
                    {
                        // Some Results Take Longer
                        ProcessActivity();
                    }
                    // SuppressKeyPress stops the KeyPress event and the default key handling for
                    // keys sent to the server; the local shortcuts above are not suppressed.
                    e.SuppressKeyPress = true;
                }               
            }
        }

        /// <summary>
        /// Switches between a borderless window on displayAdapter's screen and the saved windowed
        /// bounds. ignoreSizeChanges stays true throughout, so the Move and Resize events raised by
        /// these property changes do not save intermediate bounds as the windowed ones.
        /// </summary>
        private void ToggleFullscreen()
        {
            ignoreSizeChanges = true;
            fullScreenMode = !fullScreenMode;
            if (fullScreenMode)
            {
                FormBorderStyle = FormBorderStyle.None;
                // displayAdapter is kept by Form_Move as the index of the screen that holds the
                // window's corner.
                Location = Screen.AllScreens[displayAdapter].Bounds.Location;
                Size = Screen.AllScreens[displayAdapter].Bounds.Size;
                // Repeating this seems to fix screen placement
                Location = Screen.AllScreens[displayAdapter].Bounds.Location;
            }
            else
            {
                FormBorderStyle = FormBorderStyle.Sizable;
                Location = lastKnownPosition;
                Size = lastKnownSize;
            }
            ignoreSizeChanges = false;

            // Redraw for the new mode
            skControl.Invalidate();
        }

        /// <summary>
        /// Lets another window pass its mouse events to the form's handlers; the sender is the
        /// overlay form, which those handlers do not read.
        /// </summary>
        public void TriggerMouseMove(MouseEventArgs e) {
            Form_MouseMove(osdForm, e);
        }

        public void TriggerMouseClick(MouseEventArgs e) {
            Form_MouseClick(osdForm, e);
        }

        public void TriggerMouseDoubleClick(MouseEventArgs e) {
            Form_MouseDoubleClick(osdForm, e);
        }

        /// <summary>
        /// Only movement of more than 5 pixels on either axis since the last accepted point counts;
        /// smaller moves neither restart the hide countdown nor send anything. An accepted move
        /// only stores a percent position, and timer1_Tick sends at most one per tick.
        /// </summary>
        private void Form_MouseMove(object sender, MouseEventArgs e)
        {
            // Ignore tiny movements
            Point newPoint = MousePosition;
            if (lastNotifiedMouseLocation != newPoint)
            {
                // The threshold uses the cursor's screen coordinates, while the position sent uses
                // e.Location, which is relative to the control raising the event.
                int deltan1X = Math.Abs(lastNotifiedMouseLocation.X - newPoint.X);
                int deltan1Y = Math.Abs(lastNotifiedMouseLocation.Y - newPoint.Y);

                if ((deltan1X > 5) || (deltan1Y > 5))
                {
                    PointF loc = e.Location;
                    // Percent of the client size: x 200 in an 800-wide client area gives 25.
                    loc.X = 100f / ClientRectangle.Width * loc.X;
                    loc.Y = 100f / ClientRectangle.Height * loc.Y;

                    this.mousePoint = loc;

                    lastNotifiedMouseLocation = newPoint;
                    ShowMouse();
                }
            }
        }

        /// <summary>
        /// Sends the click as whole percent of the client area and always asks for activity in the
        /// same reply; without an X-Activity header it falls back to ProcessActivity. Errors are
        /// swallowed, including those from ProcessActivityInner.
        /// </summary>
        private void Form_MouseClick(object sender, MouseEventArgs e)
        {
            Point loc = e.Location;
            // A click at pixel 399 of 800 gives 49.875, sent as 49.
            loc.X = (int) (100f / ClientRectangle.Width * loc.X);
            loc.Y = (int) (100f / ClientRectangle.Height * loc.Y);

            String size = ClientSize.Width.ToString() + "x" + ClientSize.Height.ToString();
            String url = String.Format("{0}/control?{1}&click={2}x{3}&activity=xml", this.server, extras, loc.X, loc.Y);

            try
            {
                // Fetch Screen
                byte[] imageData = client.DownloadData(url);

                // Decode Screen
                Render(imageData,
                        client.ResponseHeaders["Content-Type"]);

                // Decode Activity
                String activity = client.ResponseHeaders["X-Activity"];
                if (activity != null)
                {
                    byte[] data = Convert.FromBase64String(activity);
                    String xml = System.Text.Encoding.UTF8.GetString(data);

                    // Process Activity
                    ProcessActivityInner(xml);
                }
                else
                {
                    // Some Results Take Longer
                    ProcessActivity();
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Works like Form_MouseClick but sends dblclick. Windows Forms raises MouseClick for the
        /// first click, so the server receives a click before the double-click.
        /// </summary>
        private void Form_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Point loc = e.Location;
            loc.X = (int)(100f / ClientRectangle.Width * loc.X);
            loc.Y = (int)(100f / ClientRectangle.Height * loc.Y);

            String size = ClientSize.Width.ToString() + "x" + ClientSize.Height.ToString();
            String url = String.Format("{0}/control?{1}&dblclick={2}x{3}&activity=xml", this.server, extras, loc.X, loc.Y);

            try
            {
                // Fetch Screen
                byte[] imageData = client.DownloadData(url);

                // Decode Screen
                Render(imageData,
                        client.ResponseHeaders["Content-Type"]);

                // Decode Activity
                String activity = client.ResponseHeaders["X-Activity"];
                if (activity != null)
                {
                    byte[] data = Convert.FromBase64String(activity);
                    String xml = System.Text.Encoding.UTF8.GetString(data);

                    // Process Activity
                    ProcessActivityInner(xml);
                }
                else
                {
                    // Some Results Take Longer
                    ProcessActivity();
                }
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// Forwards clicks on the control to the form's handlers, which give the same percent
        /// coordinates.
        /// </summary>
        private void skControl_MouseClick(object sender, MouseEventArgs e)
        {
            Form_MouseClick(sender, e);
        }

        private void skControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Form_MouseDoubleClick(sender, e);
        }

        /// <summary>
        /// Runs every 500 ms and, in order, hides an idle cursor and sends a pending mouse move.
        /// Then, with video, it ticks the player, refreshes the OSD, keeps the system awake and
        /// reports the position; without video, it polls whether the server wants a new screen. Any
        /// exception ends the tick silently and skips the later steps until the next tick.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // Idle means longer than mouseHideMS: with the last event at 0 s, the first tick
                // after 6 s hides the cursor.
                if (
                    !showingSettings &&
                    autoHideMouse &&
                    !mouseHidden && (lastMouseEvent.AddMilliseconds(mouseHideMS) < DateTime.Now))
                {
                    TimeSpan delta = DateTime.Now - lastMouseEvent;
                    HideMouse();
                }
                // Process Mouse Location
                if (this.mousePoint != Point.Empty)
                {
                    // The percent position is truncated to whole numbers. mousePoint is cleared
                    // only after the request succeeds, so a failed move is sent again on the next
                    // tick.
                    int x = (int)this.mousePoint.X;
                    int y = (int)this.mousePoint.Y;

                    // Generate Control URL
                    String size = ClientSize.Width.ToString() + "x" + ClientSize.Height.ToString();
                    String url = String.Format("{0}/control?{1}&move={2}x{3}", this.server, extras, x, y);

                    // Perform the web request
                    byte[] imageData = client.DownloadData(url);

                    // Decode Screen
                    Render(imageData, client.ResponseHeaders["Content-Type"]);

                    // Mouse Point Handled
                    this.mousePoint = Point.Empty;
                }

                // Tick Player
                if (player != null)
                {
                    player.Tick();

                    if (osdVisible)
                    {
                        // The OSD is refreshed at most every 2 seconds, and only while an OSD
                        // image is up.
                        if (this.lastOSDRefresh.AddSeconds(2) < DateTime.Now)
                        {
                            if (NeedsRendering())
                            {
                                ProcessKey(0x1F, false);
                                ProcessActivity();
                            }
                            this.lastOSDRefresh = DateTime.Now;
                        }
                    }

                    // Power Management (kernel32 exists only on Windows: elsewhere the call would
                    // throw on every tick and the position below would never be reported)
                    if (RuntimePlatform.IsWindows() && this.lastPowerManagement.AddSeconds(30) < DateTime.Now)
                    {
                        // The display and system flags keep both the screen and the machine from
                        // going idle during video.
                        SetThreadExecutionState(
                            EXECUTION_STATE.ES_DISPLAY_REQUIRED |
                            EXECUTION_STATE.ES_SYSTEM_REQUIRED
                            );
                        this.lastPowerManagement = DateTime.Now;
                    }

                    // Position
                    if (player.Position > 0)
                    {
                        String size = ClientSize.Width.ToString() + "x" + ClientSize.Height.ToString();

                        // Every tick with a positive position reports it, and the reply's screen
                        // and X-Activity are applied, which may stop the video or seek it.
                        String url = String.Format("{0}/control?{1}&media={2}&activity=xml", this.server, extras, player.Position);

                        byte[] imageData = client.DownloadData(url);

                        Render(imageData, client.ResponseHeaders["Content-Type"]);

                        // Apply Activity
                        String activity = client.ResponseHeaders["X-Activity"];
                        if (activity != null)
                        {
                            byte[] data = Convert.FromBase64String(activity);
                            String xml = System.Text.Encoding.UTF8.GetString(data);

                            // Process Activity
                            NUtility.Logger.Debug("X-Activity");
                            ProcessActivityInner(xml);
                        }

                    }
                } else
                {
                    // With no video, the server is polled on every tick for changes it wants
                    // shown.
                    if (NeedsRendering())
                    {
                        ProcessKey(0x1F, false);
                        ProcessActivity();
                    }
                }


               
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Lets the video player adapt and moves the overlay; the windowed bounds are saved only
        /// outside full screen and outside ToggleFullscreen.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e)
        {
            if (player != null)
            {
                player.Resize();
            }
            FixOSDPosition();
            if (!ignoreSizeChanges && !fullScreenMode)
            {
                lastKnownPosition = Location;
                lastKnownSize = Size;
            }
        }

        /// <summary>
        /// The overlay follows the window only during video. displayAdapter becomes the index of
        /// the first screen holding the window's top-left corner; if the corner lies off every
        /// screen, the previous index stays. Form1_Load calls this once with null arguments, which
        /// the code here never reads.
        /// </summary>
        private void Form_Move(object sender, EventArgs e)
        {
            if (player != null)
            {
                FixOSDPosition();
            }
            if (!ignoreSizeChanges && !fullScreenMode)
            {
                lastKnownPosition = Location;
                lastKnownSize = Size;
            }
            int i = 0;
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.Bounds.Contains(Location))
                {
                    displayAdapter = i;
                    break;
                }
                i++;
            }
        }

        /// <summary>
        /// Wheel turns become Up and Down key events, which pass through Form_KeyDown to the server
        /// like typed arrows; a zero delta does nothing.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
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

        /// <summary>
        /// Broadcasts a fixed UTF-8 query to UDP port 16891 from every IPv4 address of each
        /// Ethernet adapter and collects the replies into servers, skipping duplicates. The work
        /// runs in one background task, and the caller waits at most 4 seconds, then carries on
        /// with whatever has been found.
        /// </summary>
        private void DiscoverServerList()
        {
            NetworkInterface[] nics;
            IPEndPoint ip;

            List<Task> tasks = new List<Task>();
            byte[] data = Encoding.UTF8.GetBytes("LANDARIA?");

            try
            {
                ip = new IPEndPoint(IPAddress.Broadcast, 16891);
                nics = NetworkInterface.GetAllNetworkInterfaces();

                tasks.Add(Task.Factory.StartNew(() =>
                {
                    // Traverse Adapters
                    foreach (NetworkInterface netInterface in nics)
                    {
                        // Only adapters reported as Ethernet that support IPv4 are used.
                        if ((netInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet) &&
                            netInterface.Supports(NetworkInterfaceComponent.IPv4))
                        {
                            try
                            {
                                foreach (UnicastIPAddressInformation ip4 in netInterface.GetIPProperties().UnicastAddresses)
                                {
                                    if (ip4.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                    {
                                        // Binding & Opening Port .....
                                        var listener = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp);
                                        // The broadcast option is needed to send to the broadcast
                                        // address, and binding to port 0 on this address picks a
                                        // free port and sends from that address.
                                        listener.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.Broadcast, 1);
                                        // Each receive waits up to 500 ms, so listening on one
                                        // address ends half a second after its last reply.
                                        listener.ReceiveTimeout = 500;
                                        IPEndPoint ipLocalEndPoint = new IPEndPoint(ip4.Address, 0);
                                        listener.Bind(ipLocalEndPoint);
                                        listener.SendTo(data, ip);

                                        byte[] buffer = new byte[1024];

                                        while (true)
                                        {
                                            try
                                            {

                                                int n = listener.Receive(buffer);

                                                string server = Encoding.UTF8.GetString(buffer, 0, n);
                                                // The reply text is cut at its first zero byte, so
                                                // padding after the server entry is dropped.
                                                server = server.Substring(0, server.IndexOf('\0'));
                                                NUtility.Logger.Debug("Discovered: " + server);
                                                if (!servers.Contains(server))
                                                {
                                                    servers.Add(server);
                                                }
                                            }
                                            catch
                                            {
                                                // A timeout or any other error ends listening on
                                                // this address, after which the socket is closed.
                                                break;
                                            }
                                            if (listener.ReceiveTimeout == 0)
                                            {
                                                break;
                                            }
                                        }

                                        listener.Close();
                                    }
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                }));
            }
            catch
            {

            }
            // With a single task, this waits until discovery finishes or 4000 ms pass, whichever
            // comes first.
            Task.WaitAny(tasks.ToArray(), 4000);
        }

        // Debug
        int screenCount = 0;

        /// <summary>
        /// Runs at the Timer's default 100 ms interval, since the designer sets none, and ticks
        /// only the video player.
        /// </summary>
        private void timerFast_Tick(object sender, EventArgs e)
        {
            if (player != null)
            {
                player.FastTick();
            }
        }
    }
}
