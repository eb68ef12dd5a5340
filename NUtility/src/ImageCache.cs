using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace NUtility
{
    /// <summary>
    /// GDI+ uses this for storing an intialized state of GDI+.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct StartupInput
    {
        /// <summary>
        /// Field order and types must match the native GDI+ startup structure, because it is passed
        /// by reference.
        /// </summary>
        public int GdiplusVersion;
        public IntPtr DebugEventCallback;
        public bool SuppressBackgroundThread;
        public bool SuppressExternalCodecs;

        public static StartupInput GetDefaultStartupInput()
        {
            StartupInput result = new StartupInput();
            // GDI+ accepts only version 1 here.
            result.GdiplusVersion = 1;
            result.SuppressBackgroundThread = false;
            result.SuppressExternalCodecs = false;
            return result;
        }
    }

    /// <summary>
    /// Process-wide thumbnail cache. Hits are served from a memory table, then from JPG-named files
    /// under the data directory's Thumbs folder. Otherwise the thumbnail is rendered from the
    /// source. Cache keys are hashes of "file:width,height:fixedAspectRatio".
    /// </summary>
    public class ImageCache
    {
        /// <summary>
        /// Creates a new image from the specified file.
        /// </summary>
        /// <param name="filename">
        /// A string that contains the name of the file  from which to create
        /// the new image.
        /// </param>
        /// <param name="image">
        /// Receives the handle to the new image.
        /// </param>
        [DllImportAttribute("gdiplus.dll", CharSet = CharSet.Unicode, 
        SetLastError = false, ThrowOnUnmappableChar = true)]
        static extern int GdipLoadImageFromFile([InAttribute(), MarshalAs(
        UnmanagedType.LPWStr)] String filename, out IntPtr image);

        [DllImportAttribute("gdiplus.dll", CharSet = CharSet.Unicode, 
        SetLastError = false, ThrowOnUnmappableChar = true)]
        static extern int GdiplusStartup(out IntPtr token, ref StartupInput input,
        out StartupOutput output);

        [DllImportAttribute("gdiplus.dll", CharSet = CharSet.Unicode, 
        SetLastError = false, ThrowOnUnmappableChar = true)]
        private static extern int GdiplusShutdown(IntPtr token);

        [DllImportAttribute("gdiplus.dll", CharSet = CharSet.Unicode, 
        SetLastError = false, ThrowOnUnmappableChar = true)]
        private static extern int GdipGetImageType(IntPtr image, 
        out GdipImageTypeEnum type);

        [DllImportAttribute("gdiplus.dll", SetLastError = false, 
        ThrowOnUnmappableChar = true)]
        private static extern int GdipDisposeImage(IntPtr image);

        public enum GdipImageTypeEnum {
            ImageTypeUnknown,
            ImageTypeBitmap,
            ImageTypeMetafile,
        }

        private static IntPtr gdipToken;
        
        Hashtable thumbnailCache = new Hashtable();
        Queue thumbnailDisposeQueue = new Queue();
        Queue thumbnailDisposeKeyQueue = new Queue();

        private string dataDirectory;
        /// <summary>
        /// Built on first use of the class. SettingsHelper must already be able to supply the data
        /// directory by then.
        /// </summary>
        private static ImageCache singleton = new ImageCache();
        private static Type bmpType = typeof(System.Drawing.Bitmap);
        private static Type emfType = typeof(System.Drawing.Imaging.Metafile);

        private ImageCache()
        {
            // The path pieces are appended directly, so this value has to end with a path
            // separator.
            dataDirectory = SettingsHelper.GetInstance().
                                GetDataDirectory();

            StartupInput startupInput = StartupInput.GetDefaultStartupInput();


            gdipToken = IntPtr.Zero;


            StartupOutput hook;

            // The result is ignored. If startup leaves the token zero, GetImage falls back to
            // Image.FromFile.
            GdiplusStartup(out gdipToken, ref startupInput, out hook);
        }

        public static ImageCache GetInstance()
        {
            return singleton;
        }

        /// <summary>
        /// Generate a hashcode based on a supplied string value.
        /// </summary>
        /// <param name="sDataToHash">String to be hashed</param>
        /// <returns>Hashed System.String</returns>
        static string GenerateHash(string sDataToHash)
        {
            // Hashed value to return
            string sResult = "";

            // Byte Array for incoming String to hash
            string[] strTemp = new string[16];

            // Instance of the Hashing Algoritm MD5, although SHA is supported
            // as well
            MD5CryptoServiceProvider hAlg =
                new MD5CryptoServiceProvider();

            // Temp counter
            int iCounter;

            // Object used to get Array of Bytes from passed value; UTF-8 keeps non-ASCII names
            // apart and gives ASCII names the same bytes as ASCII does.
            System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding();

            // Get a array of bytes from string
            Byte[] bValue = enc.GetBytes(sDataToHash);

            // Hash the value
            Byte[] bHashedValue = hAlg.ComputeHash(bValue);

            // Each byte is written as uppercase hex without zero padding, so 0x0A becomes "A". The
            // key length therefore varies between 16 and 32 characters.
            for (iCounter = 0; iCounter < bHashedValue.Length;
                iCounter++)
            {
                // print out the hashed array to the specific string format
                strTemp[iCounter] =
                    bHashedValue[iCounter].ToString("X");

                sResult = sResult + strTemp[iCounter];
            }

            return sResult;
        }

        public bool HasCachedImage(string sourceFile, int width, 
                                    int height, 
                                    bool fixedAspectRatio)
        {
            // The key covers size and aspect mode, so the same file at another size is a separate
            // entry. Example: "C:\p.jpg:200,100:True". A "source;name" is keyed on the name, as in
            // GetImage.
            string sizeContext = sourceFile.Substring(sourceFile.IndexOf(';') + 1) + ":" +
             width + "," + height + ":" + fixedAspectRatio;
            string hashcode = GenerateHash(sizeContext);

            // Check the cache first
            if (thumbnailCache.ContainsKey(hashcode))
            {
                Logger.Debug("CheckCache() indicates:" + sourceFile + 
                            " is cached.");
                return true;
            }
            else
            {
                if (System.IO.File.Exists(dataDirectory +
                                    "Thumbs" + Path.DirectorySeparatorChar + hashcode + ".jpg"))
                {
                    Logger.Debug("CheckCache() indicates:" + sizeContext + 
                        " is cached (" + dataDirectory + 
                        "Thumbs" + Path.DirectorySeparatorChar + hashcode + ".jpg)");
                    return true;


                }
                else
                {
                    Logger.Debug("CheckCache() indicates:" + sourceFile + 
                        " is not cached.");
                    return false;
                }
            }
        }

        public static Image FromFile(string filename)
        {
            return LoadImageNonLocking(filename);
        }

        /// <summary>
        /// PreloadImage - like GetImage, but returns whether
        /// or not we loaded something (either from disk,
        /// or in memory).
		///
		/// Also, SourceFile may have ';cacheAsName' at the end
		/// of the name, for when the image is a shell file
		/// and can be identified by some other unique key.
        /// </summary>
        public bool PreloadImage(string sourceFile, int width, int height,
                        bool fixedAspectRatio, bool requiresAutoRotation)
        {
            return this.PreloadImage(sourceFile, width, height, fixedAspectRatio,
                requiresAutoRotation, sourceFile);
        }


        public bool PreloadImage(string sourceFile, int width, int height,
                bool fixedAspectRatio, bool requiresAutoRotation, 
				string cacheAsName)
        {
            // A "source;name" is keyed on the name and loaded from the source, as in GetImage.
            string sizeContext = sourceFile.Substring(sourceFile.IndexOf(';') + 1) + ":" +
             width + "," + height + ":" + fixedAspectRatio;
            string hashcode = GenerateHash(sizeContext);

            // Returns false both when nothing was loaded and when no load was needed.
            if (this.thumbnailCache.ContainsKey(hashcode))
            {
                return false;
            }

            // Check the cache first
            if (!System.IO.File.Exists(dataDirectory +
                                    "Thumbs" + Path.DirectorySeparatorChar + hashcode + ".jpg"))
            {
                if (System.IO.File.Exists(sourceFile.Split(';')[0]))
                {
                    Image img = GetImage(sourceFile, width, height, 
							fixedAspectRatio, requiresAutoRotation,
							cacheAsName);

                    if (img != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public Image GetImage(string sourceFile, int width, int height,
                              bool fixedAspectRatio, bool requiresAutoRotation)
        {
            return this.GetImage(sourceFile, width, height, fixedAspectRatio,
                                    requiresAutoRotation, sourceFile);
        }
        private static Image LoadImageNonLocking(string filename)
        {
            // Returns null when the file is missing or cannot be decoded. The error is logged
            // rather than thrown.
            Image img = null;

            try
            {

                if (System.IO.File.Exists(filename))
                {
                    // Locking is bad, so the image reads a copy of the file, which stays open
                    // for as long as the image needs it.
                    img = Image.FromStream(new MemoryStream(File.ReadAllBytes(filename)), false);
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("Unexpected error in LoadImage (" + 
                                filename + "): " + ex.ToString());
            }

            return img;
        }

		public Image GetImage(string sourceFile, int width, int height, 
							  bool fixedAspectRatio, bool requiresAutoRotation,
							  string cacheAsName)
		{
			string cacheFile = sourceFile;
			// "source;name" renders from the part before the semicolon and keys the cache on the
			// part after it. Example: "a.lnk;id7" loads "a.lnk" and caches as "id7".
			if (sourceFile.Contains(";")) 
			{
				cacheFile = sourceFile.Substring(sourceFile.IndexOf(';')+1);
				sourceFile = sourceFile.Substring(0, sourceFile.IndexOf(';'));
			}
			
			// A zero dimension returns null before any lookup or file access.
			if (width == 0 || height == 0)
				return null;

			string sizeContext = cacheFile + ":" +
				width + "," + height + ":" + fixedAspectRatio;
			string hashcode = GenerateHash(sizeContext);

			// Check the cache first
			if (thumbnailCache.ContainsKey(hashcode))
			{
				return (Image)thumbnailCache[hashcode];
			}
			else
			{
				bool doGdi = true;

				// Check the DataDir thumbnail cache
				if (System.IO.File.Exists(dataDirectory +
						"Thumbs" + Path.DirectorySeparatorChar + hashcode + ".jpg"))
				{
					DateTime thumbDate = System.IO.File.GetLastWriteTime(
							dataDirectory + "Thumbs" + Path.DirectorySeparatorChar + hashcode + ".jpg");

					if (doGdi)
					{
						Logger.Debug("Loading cached file: " + sizeContext + 
							" (" + dataDirectory + 
							"Thumbs" + Path.DirectorySeparatorChar + hashcode + ".jpg)");

						Image img = null;
                        // A zero token means the startup call did not yield a token. In that case
                        // Image.FromFile is used, which keeps the file open.
                        if (gdipToken == IntPtr.Zero)
                        {
                            img = Image.FromFile(dataDirectory + "Thumbs" + Path.DirectorySeparatorChar +
                                                 hashcode + ".jpg");
                        }
                        else
                        {
                            img = LoadImageNonLocking(dataDirectory + "Thumbs" + Path.DirectorySeparatorChar +
                                                 hashcode + ".jpg");
                        }

                        // An unreadable cache file is rebuilt from the source below.
                        if (img != null)
                        {
                            // Both queues are filled together, so each dequeued image lines up with
                            // its own key.
                            thumbnailCache[hashcode] = img;
                            thumbnailDisposeQueue.Enqueue(img);
                            thumbnailDisposeKeyQueue.Enqueue(hashcode);

							// At most 200 thumbnails stay in memory. The oldest are
							// disposed on eviction, so callers must not keep using an image after many
							// later loads.
							while (thumbnailDisposeQueue.Count > 200)
							{
								((Image)thumbnailDisposeQueue.Dequeue()).Dispose();
								string key = ((string)
												thumbnailDisposeKeyQueue.
												Dequeue());
								thumbnailCache.Remove(key);
							}

							return img;
                        }
					
					}
				}

				// Load source file
				Bitmap thumbnail = new Bitmap(width, height);
				Graphics g = Graphics.FromImage(thumbnail);
				bool cacheToDisk = false;

				if (System.IO.File.Exists(sourceFile))
				{
					cacheToDisk = true;
					Image unsizedImg = null;
                    if (gdipToken == IntPtr.Zero)
                    {
                        unsizedImg = Image.FromFile(sourceFile);
                    }
                    else
                    {
                        unsizedImg = LoadImageNonLocking(sourceFile);
                    }
                    // Rotation runs before resizing so the aspect ratio uses the upright
                    // dimensions. EXIF orientation 6 is turned 90 degrees clockwise and 8 is
                    // turned 270. A missing tag or a read error leaves the image unrotated.
                    if (requiresAutoRotation) 
					{
						try 
						{
							EXIF.EXIFextractor e = new EXIF.EXIFextractor( 
								sourceFile, "\r", "");
							Logger.Debug("File: " + sourceFile + 
										"  Orientation: " + e["Orientation"]);

							String orientation = e["Orientation"].ToString();
							if (orientation == "6")
							{
								unsizedImg.RotateFlip(RotateFlipType.Rotate90FlipNone);
							}
							else if (orientation == "8")
							{
								unsizedImg.RotateFlip(RotateFlipType.Rotate270FlipNone);
							}
						} 
						catch 
						{
						}
					}
                    
					if (unsizedImg == null)
					{
						cacheToDisk = false;
					}
					else if (fixedAspectRatio)
					{
						/* Figure original aspect ratio */
						float ar = ((float) 
							unsizedImg.Height / 
							(float) unsizedImg.Width);

						/* Given width height and AR figure bounded area */
						int nwidth = width;
						// Fits the image inside width x height and centres it. Example: a 400x300
						// source into 200x100 gives ar 0.75 and nheight 150, which exceeds 100. So
						// nheight becomes 100, nwidth 133, and padding is 33 on the left and 0 on
						// top.
						int nheight = (int) (width*ar);

						if (nheight > height)
						{
							nheight = height;
							nwidth = (int)(nheight/ar);
						}
				
						int padw = 0;
						if (nwidth < width)
						{
							padw = (int)((width-nwidth)/2.0);
						}
						int padh = 0;
						if (nheight < height)
						{
							padh = (int)((height-nheight)/2.0);
						}
						int ax = padw, ay = padh;
						width = nwidth; height = nheight;
						g.DrawImage(unsizedImg, ax, ay, width, height);
					}
					else
					{
						g.DrawImage(unsizedImg, 0, 0, width, height);
					}
					if (unsizedImg != null)
					{
						unsizedImg.Dispose();
					}
				}
				// If the source file is missing or cannot be decoded, a blank bitmap of the
				// requested size is still cached in memory and returned, but is never written to
				// disk.
				g.Dispose();

				// Save to cache; rendered thumbnails are evicted with the disk-loaded ones.
				thumbnailCache[hashcode] = thumbnail;
				thumbnailDisposeQueue.Enqueue(thumbnail);
				thumbnailDisposeKeyQueue.Enqueue(hashcode);
				while (thumbnailDisposeQueue.Count > 200)
				{
					((Image)thumbnailDisposeQueue.Dequeue()).Dispose();
					thumbnailCache.Remove((string)thumbnailDisposeKeyQueue.Dequeue());
				}
				
				Logger.Debug("Loading disk file: " + sizeContext + 
					" (and cached to " + dataDirectory + 
					"Thumbs" + Path.DirectorySeparatorChar + hashcode + ".jpg)");

				if (cacheToDisk)
				{
					try
					{
						// A failed save is only logged; the in-memory thumbnail is still returned.
						Directory.CreateDirectory(dataDirectory + "Thumbs");
						thumbnail.Save(dataDirectory + "Thumbs" + Path.DirectorySeparatorChar +
								hashcode + ".jpg");
					}
					catch (Exception ex)
					{
						Logger.Debug("Unexpected error saving thumbnail: " + ex.ToString());
					}
				}
				


				return thumbnail;
			}

		
		}
    }
}
