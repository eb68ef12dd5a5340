/*
 * Decodes DVB subtitle PES packets pulled from dataSource and paints them into the single bitmap
 * held by uiElement. SetStreamPosition drives everything. It drains all packets the source offers
 * into a delay queue, then releases to ProcessPES those older than pesDelay ms and, once positions
 * are known, not ahead of playback. ProcessPES parses page, region, CLUT, object and display
 * segments into hashtables of the nested classes, then calls render. render decodes each object's
 * field bytes through ProcessPixelSubBlock into region buffers of palette indices and paints them
 * with the region's CLUT.
 */
using SkiaSharp;
using System;
using System.Collections;
using System.Collections.Generic;

namespace LandaRia.Subtitles
{
    public class DVBSubtitleRenderer : SubtitleRenderer
    {	
		/// <summary>
		/// The only drawn element; a display definition segment with a new size replaces it with
		/// one of that size.
		/// </summary>
		NUtility.UiElement uiElement = null;
		
		NLite.Subtitles.IDVBSubtitleData dataSource = null;
		
		private DateTime updated = DateTime.MinValue;

		private DateTime lastCheck = DateTime.Now;
		
		/// <summary>
		/// Returned by SetStreamPosition; it is set to the current tick count whenever a packet is
		/// processed or a timed clear runs.
		/// </summary>
		private string hash = "";
		
		/// <summary>
		/// Pages keyed by page_id; each page carries its own regions and CLUTs.
		/// </summary>
		private Hashtable pageCompositionSegments = new Hashtable();
		
		/// <summary>
		/// Decoded object field data keyed by object_id, shared by every page and region; a page
		/// state of 2 empties it.
		/// </summary>
		private Hashtable objects = new Hashtable();
		
		SKColor transparentColor;
		private int nibble_offset = 0;
		
		/// <summary>
		/// The page named by the most recent page composition segment; only this page is rendered.
		/// </summary>
		private PageCompositionSegment currentPageCompositionSegment;

		/// <summary>
		/// The PTS-relative time in ms of the last render, used to size the gap before a clear.
		/// </summary>
		private double lastRenderRelativeTime = 0;
		
		private int counter = 0;

		/// <summary>
		/// The first PTS seen, the zero point for relativeTime; 0 means none has arrived yet.
		/// </summary>
		private ulong firstPTS = 0;

		/// <summary>
		/// The playback position passed to SetStreamPosition, multiplied by 1000 so it can be
		/// compared with PTS milliseconds.
		/// </summary>
		private ulong currentPosition = 0;
	
		/// <summary>
		/// currentPosition when the first PTS arrived; while it is 0, SetStreamPosition skips the
		/// PTS-versus-position check.
		/// </summary>
		private ulong firstPosition = 0;

		private double relativeTime = 0;
		/// <summary>
		/// A packet together with its arrival time, so SetStreamPosition can hold it back for
		/// pesDelay ms.
		/// </summary>
		public class TimestampedPES
		{
			public DateTime timestamp;
			public byte[] data;
			
			public TimestampedPES(byte[] data)
			{
				this.timestamp = DateTime.Now;
				this.data = data;
			}
		}
		Queue<TimestampedPES> pesDelayQueue = new Queue<TimestampedPES>();
		
		/// <summary>
		/// Counts region segments since the last page composition segment; the 0x80 segment only
		/// renders when this is 0.
		/// </summary>
		int regionsInSegment = 0;
		
		DateTime lastRenderTime = DateTime.Now;
		/// <summary>
		/// The wall-clock time at which SetStreamPosition should wipe the picture; MinValue means
		/// no clear is pending.
		/// </summary>
		DateTime clearAtTime = DateTime.MinValue;
		
		/// <summary>
		/// Delay in ms before a queued packet may be processed; the constructor replaces it from
		/// settings with a default of 1000.
		/// </summary>
		int pesDelay = 500;
		
		/// <summary>
		/// Size of the bitmap; a display definition segment replaces it, and render clips region
		/// rows to this width.
		/// </summary>
		int SCREEN_WIDTH = 720;
		int SCREEN_HEIGHT = 576;
		
		public DVBSubtitleRenderer(NLite.Subtitles.IDVBSubtitleData dataSource, SKColor transparentColor, int pid)
		{
			this.dataSource = dataSource;
			this.transparentColor = transparentColor;

			this.uiElement = new NUtility.UiElement("DVBSubtitles", new System.Drawing.RectangleF(0, 0, 100, 100), new SKBitmap(SCREEN_WIDTH, SCREEN_HEIGHT, false));
			
			this.pesDelay = NUtility.SettingsHelper.GetInstance().GetSetting("/Settings/Subtitles/DVBSubtitlesPESDelay", 1000);
			
			// Subtitle packets are enabled only after the bitmap exists, as the last step of
			// construction.
			this.dataSource.EnableDVBSubtitles(pid);
		}
		
        public override void Dispose()
        {
            base.Dispose();
            if (this.uiElement != null)
            {
                this.uiElement.Dispose();
            }
            this.uiElement = null;
        }
		
		public void ReloadSettings()
		{
			// Queued packets keep their arrival times, so the new delay also applies to packets
			// already waiting.
			this.pesDelay = NUtility.SettingsHelper.GetInstance().GetSetting("/Settings/Subtitles/DVBSubtitlesPESDelay", 1000);
		}
		
        public override List<NUtility.UiElement> GetRenderList()
        {
            return new List<NUtility.UiElement>(new NUtility.UiElement[] { this.uiElement });
        }

        public override void Clear()
        {
            using (SKCanvas canvas = new SKCanvas(this.uiElement.image))
            {
                canvas.Clear(SKColors.Transparent);
            }
            this.uiElement.forceRefresh = true;
            this.updated = DateTime.Now;
        }

		public void render()
		{
            // The whole bitmap is wiped first, so regions no longer listed by the page disappear.
            using (SKCanvas canvas = new SKCanvas(this.uiElement.image))
            {
                canvas.Clear(SKColors.Transparent);
            }
            this.uiElement.forceRefresh = true;
			
			if (currentPageCompositionSegment != null)
			{
				NUtility.Logger.Debug("Render()");
			    foreach(RegionSegment region in currentPageCompositionSegment.page_regions.Values)
				{
					// With the fill flag set, the buffer is filled with the region's background
					// code for its depth: 1 uses the 2-bit code, 2 the 4-bit code and 3 the 8-bit
					// code. Objects are then drawn over it.
					if (region.region_fill_flag > 0)
					{
						byte[] pixels = region.pixelBuffer;
						
						if (region.region_depth == 1)
						{
							for (int p = 0; p < pixels.Length; p++)
							{
								pixels[p] = (byte)region.region_2bit_pixel_code;
							}
						}
						else if (region.region_depth == 2)
						{
							for (int p = 0; p < pixels.Length; p++)
							{
								pixels[p] = (byte)region.region_4bit_pixel_code;
							}
						}
						else if (region.region_depth == 3)
						{
							for (int p = 0; p < pixels.Length; p++)
							{
								pixels[p] = (byte)region.region_8bit_pixel_code;
							}
						}
					}
					
					foreach(RegionObject regionObject in region.objects.Values)
					{
						// Objects are decoded again from their stored field bytes on every render;
						// an object listed by the region whose data has not yet arrived is
						// skipped.
						if (objects.ContainsKey(regionObject.object_id))
						{
							SubtitleObject subtitleObject = (SubtitleObject)objects[regionObject.object_id];
                    
                  	        this.nibble_offset = 0;
							// Top field lines go to even rows and bottom field lines to odd rows,
							// given by the field argument 0 or 1.
							ProcessPixelSubBlock(region, regionObject, subtitleObject.top_field, 0, 0, subtitleObject.top_field.Length);
                    
                            this.nibble_offset = 0;
                            ProcessPixelSubBlock(region, regionObject, subtitleObject.bottom_field, 1, 0, subtitleObject.bottom_field.Length);
						}
					}
				}
		
				try
				{
					SKBitmap bitmap = this.uiElement.image;
			        foreach(RegionSegment region in currentPageCompositionSegment.page_regions.Values)
                    {
						// A missing CLUT makes clut null, so reading clut.argb throws. The catch
						// below logs it, and this region and all later ones go undrawn.
						if (!currentPageCompositionSegment.clutTable.ContainsKey(region.clut_id))
						{
							NUtility.Logger.Error("clut_id is not in table");
						}
						
						CLUT clut = (CLUT)currentPageCompositionSegment.clutTable[region.clut_id];
						
						SKColor[] colors = new SKColor[256];
						
						// Builds a 256-colour palette from packed 0xAARRGGBB entries, with 0 as
						// transparent. For example, 0x80FF0000 gives a=0x80, r=0xFF, g=0, b=0:
						// half-transparent red.
						for (int c = 0;  c < 256; c++)
						{
							uint argb = clut.argb[c];
							if (argb == 0)
							{
								colors[c] = SKColors.Transparent;
							}
							else
							{
								byte b = (byte)(argb & 0xFF);
								byte g = (byte)((argb & 0xFF00) >> 8);
								byte r = (byte)((argb & 0xFF0000) >> 16);
								byte a = (byte)((argb & 0xFF000000) >> 24);
							
								colors[c] = new SKColor(r, g, b, a);
							}
						}
						
						byte[] pixelBuffer = region.pixelBuffer;
						for (int row = 0; row < region.region_height; row++)
						{
							// The buffer is row-major. In a region 300 pixels wide, row 2 starts
							// at index 600 and is drawn at the region's vertical address plus 2.
							int arrayPosition = row * region.region_width;
							
							int len = region.region_width;
							if (len > SCREEN_WIDTH)
							{
								len = SCREEN_WIDTH;
							}
							
							for (int j = 0; j < len; j++)
							{
								int clutIndex = pixelBuffer[arrayPosition++];
								bitmap.SetPixel(region.region_horizontal_address + j, region.region_vertical_address + row, colors[clutIndex]);
							}
						}
				    }
				}
				catch (Exception ex)
				{
					NUtility.Logger.Error("Unexpected error while bit renderering DVB Subtitle: " + ex.ToString());
				}
			}
		}
		
		/// <summary>
		/// Decodes one field's pixel-data sub-block into region.pixelBuffer as palette indices.
		/// Each outer pass reads a data_type byte. The inner loop then decodes 2-bit, 4-bit or
		/// 8-bit run-length codes until an end-of-string code, a map table or an end-of-line
		/// marker. End of line moves output two rows down. The k argument is returned unchanged on
		/// every path.
		/// </summary>
		private int ProcessPixelSubBlock(RegionSegment region, RegionObject regionObject, byte[] buffer, int field, int k, int length)
        {
			byte[] pixelBuffer = region.pixelBuffer;
            // The object's top-left corner inside the region. With width 720 and the object at
            // (10, 4), the start index is 720*4+10 = 2890.
            int bufferPos = (region.region_width * regionObject.object_vertical_position) + regionObject.object_horizontal_position;
				
            if (field == 1)
            {
                // The bottom field starts one row below the top field; for the example above, at
                // 3610.
                bufferPos += region.region_width;
            }

            BitBuffer bitBuffer = new BitBuffer(buffer);
            // Start index of the line being written; end-of-line markers advance it.
            int lastPosition = bufferPos;
            while (bitBuffer.HasMoreData())
            {
                bool done = false;
				
				nibble_offset = 0;
				
                int data_type = bitBuffer.GetByte();
				
                // Pixels already written on this line count toward maxPixels. Only the 8-bit codes
                // are clipped to this width; 2- and 4-bit runs are only kept inside the buffer.
                int pixelCount = bufferPos - lastPosition;
                int maxPixels = region.region_width - regionObject.object_horizontal_position;
                while (bitBuffer.HasMoreData() && !done)
                {
                    if (data_type == 0x10)
                    {
                        int pixelcode = 0;
                        int run_length = 0;
                        int bits = bitBuffer.GetBits(2);
                        // A non-zero 2-bit code is a single pixel of that colour. After 00, the
                        // following bits select a run form.
                        if (bits != 0)
                        {
                            pixelcode = bits;
                            run_length = 1;
                        }
                        else if (bitBuffer.GetBits(1) == 1)
                        {
                            // 00 then 1: a 3-bit length plus 3 (3 to 10 pixels), then the colour.
                            // For bits 00 1 010 11 this gives 5 pixels of code 3.
                            run_length = bitBuffer.GetBits(3) + 3;
                            pixelcode = bitBuffer.GetBits(2);
                        }
                        else if (bitBuffer.GetBits(1) == 1)
                        {
                            // 00 0 1 is one pixel of code 0.
                            run_length = 1;
                        }
                        else
                        {
                            bits = bitBuffer.GetBits(2);
                            // 00 0 0 00 ends the string. The reader then consumes 2-bit pairs
                            // until it is back on a byte boundary, so the next GetByte reads the
                            // next data_type.
                            if (bits == 0)
                            {
                                while (!bitBuffer.IsByteAligned())
                                {
                                    bitBuffer.GetBits(2);
                                }
                                done = true;
                            }
                            else if (bits == 1)
                            {
                                run_length = 2;
                            }
                            else
                            {
                                // Code 10 reads 4 bits plus 12 (12 to 27 pixels); code 11 reads 8
                                // bits plus 29 (29 to 284 pixels). Each is followed by a 2-bit
                                // colour.
                                run_length = bits == 2 ? bitBuffer.GetBits(4) + 12 : bitBuffer.GetBits(8) + 29;
                                pixelcode = bitBuffer.GetBits(2);
                            }
                        }

                        for (int i = 0; i < run_length; i++)
                        {
                            if (bufferPos < pixelBuffer.Length)
                            {
                                pixelBuffer[bufferPos++] = (byte)pixelcode;
                            }
                        }
                    }
                    else if (data_type == 0x11)
                    {
						
                        int pixelcode = 0;
                        int run_length = 0;
                        int nibble = bitBuffer.GetNibble();
						
                        // A non-zero nibble is one pixel of that colour. A zero nibble is followed
                        // by a second nibble whose top bits select the run form.
                        if (nibble != 0)
                        {
                            pixelcode = nibble;
                            run_length = 1;
                        }
                        else
                        {
                            nibble = bitBuffer.GetNibble();
							if ((nibble & 0x8) == 0 )
							{
								//0x8 = 0
								if ((nibble & 0x7) != 0 )
								{
                                    // Top bit clear with non-zero low three bits gives that value
                                    // plus 2 (3 to 9) pixels of code 0. Low bits of zero end the
                                    // string, and a dangling half byte is skipped so data_type
                                    // reads stay byte-aligned.
                                    run_length = ( nibble & 0x7 ) + 2;
								}
								else
								{
									if (!bitBuffer.IsByteAligned())
									{
										bitBuffer.GetNibble();
									}
									done = true;
								}
							}
							else
							{
								//0x8 = 1
								if ((nibble & 0x4) == 0 )
								{
								    //0x4 = 0
	                                run_length = (nibble & 0x3) + 4;
	                                // Bits 10xx give (xx + 4) pixels of the colour in the next
	                                // nibble. For example, nibbles 0, A, 7 give six pixels of
	                                // colour 7.
	                                nibble = bitBuffer.GetNibble();
	                                pixelcode = nibble;
								}
								else
								{
                                    //0x4 = 1
                                    if ((nibble & 0x3) == 0)
                                    {
                                        run_length = 1;
                                    }
                                    else if ((nibble & 0x3) == 1)
                                    {
                                    	run_length = 2;
                                    }
                                    else if ((nibble & 0x3) == 2 )
                                    {
                                        int n = bitBuffer.GetNibble();
                                        // Bits 1110 read a nibble plus 9 (9 to 24 pixels). Bits
                                        // 1111 read a byte plus 25 (25 to 280 pixels). Each is
                                        // followed by a colour nibble.
                                        run_length = n + 9;
                                        n = bitBuffer.GetNibble();
                                        pixelcode = n;
                                    }
                                    else if ((nibble & 0x3) == 3 )
                                    {
                                        int n1 = bitBuffer.GetNibble();
                                        int n2 = bitBuffer.GetNibble();
                                        run_length = ((n1 << 4 ) | n2) + 25;
                                        n1 = bitBuffer.GetNibble();
                                        pixelcode = n1;
                                    }
								}
							}
                        }
							
                        for (int i = 0; i < run_length; i++)
                        {
                            if (bufferPos < pixelBuffer.Length)
                            {
                                pixelBuffer[bufferPos++] = (byte)pixelcode;
                            }
                        }
                    }
                    else if (data_type == 0x12)
                    {
                        int pixelcode;
                        int run_length;

                        int bits = bitBuffer.GetByte();
                        // A non-zero byte is one pixel of that colour. After a zero byte, the next
                        // byte's top bit chooses between runs of code 0 and runs of an explicit
                        // colour.
                        if (bits != 0)
                        {
                            pixelcode = bits;
                            if (pixelCount++ < maxPixels)
                            {
                                pixelBuffer[bufferPos++] = (byte)pixelcode;
                            }
                        }
                        else
                        {
                            bits = bitBuffer.GetByte();
                            if ((bits & 0x80) == 0)
                            {
                                if (bits != 0x0)
                                {
                                    // Top bit clear: the low 7 bits count pixels of code 0 (1 to
                                    // 127), and 0 ends the string.
                                    run_length = bits & 0x7F;
                                    for (int i = 0; i < run_length; i++)
                                    {
                                        if (pixelCount++ < maxPixels) { pixelBuffer[bufferPos++] = 0; }
                                    }
                                }
                                else
                                {
                                    done = true;
                                }
                            }
                            else
                            {
                                // Top bit set: the low 7 bits count pixels of the colour in the
                                // following byte. For example, 00 85 0C gives five pixels of code
                                // 12.
                                run_length = bits & 0x7F;
                                pixelcode = bitBuffer.GetByte();
                                for (int i = 0; i < run_length; i++)
                                {
                                    if (pixelCount++ < maxPixels) { pixelBuffer[bufferPos++] = (byte)pixelcode; }
                                }
                            }
                        }
                    }
                    else if (data_type == 0x22)
                    {
                        // The 4_to_8-bit map table: sixteen 8-bit entries.
                        for (int i = 0; i < 16; i++) { bitBuffer.GetByte(); }
                        // Table bytes are only skipped; the raw codes written above index the CLUT
                        // directly.
                        done = true;
                    }
                    else if (data_type == 0x20)
                    {
                        // The 2_to_4-bit map table: four 4-bit entries.
                        for (int i = 0; i < 2; i++) { bitBuffer.GetByte(); }
                        done = true;
                    }
                    else if (data_type == 0x21)
                    {
                        // The 2_to_8-bit map table: four 8-bit entries.
                        for (int i = 0; i < 4; i++) { bitBuffer.GetByte(); }
                        done = true;
                    }
                    else if(data_type == 0xF0)
                    {
                        // End of an object line: the outer loop reads the next data_type from the
                        // next line's start.
                        done = true;
                    }
					else
					{
						// An unknown data_type abandons the rest of this field.
						NUtility.Logger.Error("Unexpecter DVB Subtitle data_type=" + data_type.ToString());
						return k;
					}
				}
                if (data_type == 0xF0)
                {
                    // An object line is a line of its field: the next one starts two rows down.
                    lastPosition += 2 * region.region_width;
                    // Width 720 with a top-field start of 2890 puts the second top-field line at
                    // 4330.
                    bufferPos = lastPosition;
                }
				// Decoding stops once the next line would start past the end of the region buffer.
				if (bufferPos >= pixelBuffer.Length)
                {
                    return k;
                }
            }
			return k;
        }
			
		/// <summary>
		/// Parses one PES packet. It records the PTS relative to the first one seen, walks the
		/// subtitle segments in the payload, and updates pages, regions, CLUTs and objects. It then
		/// renders the current page or schedules a clear. Any exception, such as reading past the
		/// end of a short packet, ends parsing of this packet, and whatever was parsed before it
		/// stays in place.
		/// </summary>
		private void ProcessPES(byte[] data)
		{
            NUtility.Logger.Debug("Processing PES. Length=" + data.Length.ToString());
		    try
		    {
	            // Only packets whose header flags mark a PTS as present update relativeTime.
	            if( ( data[7] & 0xB0 ) >> 6 == 2 )
	            {
	                long pts0 = (( data[13] & 0xfe ) >> 1) | ((data[12] & 1) << 7);
	                ulong pts1 = (ulong)(((data[12] & 0xfe) >> 1) | ((data[11] & (2)) << 6));
	                ulong pts2 = (ulong)(((data[11] & (252)) >> 2) | ((data[10] & (3)) << 6));
	                ulong pts3 = (ulong)(((data[10] & (252)) >> 2) | ((data[9] & (6)) << 5));
	                ulong pts4 = (ulong)((data[9] & (8)) >> 3);
	                ulong ptsValue = (ulong)pts0 | pts1 << 8 | pts2 << 16 | pts3 << 24 | pts4 << 32;
	                // The first PTS becomes the zero point, and a PTS of 0 is treated as unset.
	                if (firstPTS == 0)
	                  {
	                      firstPTS = ptsValue;
	                  }
					  NUtility.Logger.Debug("PTS: " + (((long)ptsValue - (long)firstPTS) / 90d).ToString());
	                  // PTS ticks at 90 kHz, so dividing by 90 gives milliseconds; a difference of
	                  // 90000 ticks is 1000 ms.
	                  relativeTime = ((long)ptsValue - (long)firstPTS) / 90d;
	                  
					  if (firstPosition == 0)
					  {
					      firstPosition = currentPosition;
					  }
				}

	            // The payload starts after the 9 fixed header bytes plus the optional header
	            // length. A length of 5 puts the payload at index 14.
	            int PESHeaderDataLength = data[8];
	            int position = 9 + PESHeaderDataLength;

                // Only payloads whose first byte is 0x20 are parsed. The next byte is read and
                // ignored, and segments follow for as long as each is preceded by a 0x0F byte.
                if (data[position++] == 0x20)
                {
                int data_identifier = data[position++];
                byte end_marker_code = data[position++];
                while (end_marker_code == 0xF)
                {
                    int segment_type = data[position++];
                    int page_id = (data[position] << 8 | data[position + 1]);
                    position += 2;
                    int segment_length = (data[position] << 8 | data[position + 1]);
                    position += 2;
                    // offset marks the segment body; after each case, parsing resumes at offset +
                    // segment_length, however many bytes the case read.
                    int offset = position;

                    switch (segment_type)
                    {
                        case 0x10:
                            {
								// A page composition segment wipes the bitmap and restarts the
								// region count for this display set.
								Clear();
								regionsInSegment = 0;
								
                                PageCompositionSegment pageCompositionSegment = null;
                                if (pageCompositionSegments.ContainsKey(page_id))
                                {
                                    pageCompositionSegment = (PageCompositionSegment)pageCompositionSegments[page_id];
                                    currentPageCompositionSegment = pageCompositionSegment;
                                }
                                else
                                {
                                    pageCompositionSegment = new PageCompositionSegment();
                                    pageCompositionSegments[page_id] = pageCompositionSegment;
                                    currentPageCompositionSegment = pageCompositionSegment;
                                }
                                pageCompositionSegment.page_time_out = data[position++];
                                pageCompositionSegment.page_version_number = (data[position] & 0xF0) >> 4;
                                pageCompositionSegment.page_state = (data[position] & 0xC) >> 2;
                                position++;

                                if (pageCompositionSegment.page_state == 1)
                                {
                                    // Clearing here leaves previousRegions empty, so no earlier
                                    // region or its pixels carry over. State 2 also drops every
                                    // object's decoded data.
                                    pageCompositionSegment.page_regions.Clear();
                                }
                                else if (pageCompositionSegment.page_state == 2)
                                {
                                    pageCompositionSegment.page_regions.Clear();
                                    objects.Clear();
                                }

                                // Only the regions listed here are shown; a region listed again
                                // keeps what it holds.
                                Hashtable previousRegions = pageCompositionSegment.page_regions;
                                // The page's region list is rebuilt from this segment. A region
                                // listed again is taken from the old list with its buffer and
                                // objects, and regions not listed are dropped.
                                pageCompositionSegment.page_regions = new Hashtable();
                                while (position < offset + segment_length)
                                {

                                    // Each entry is 6 bytes: region_id, a skipped byte, then
                                    // 16-bit horizontal and vertical addresses.
                                    int region_id = data[position++];
                                    position++;

                                    RegionSegment region = null;
                                    if (previousRegions.ContainsKey(region_id))
                                    {
                                        region = (RegionSegment)previousRegions[region_id];
                                    }
                                    else
                                    {
                                        region = new RegionSegment();
                                        region.region_id = region_id;
                                    }
                                    pageCompositionSegment.page_regions[region_id] = region;

                                    region.region_horizontal_address = (data[position] << 8 | data[position + 1]);
                                    position += 2;

                                    region.region_vertical_address = (data[position] << 8 | data[position + 1]);
                                    position += 2;
                                }

                    			break;
                            }
                        case 0x11:
                            {
							    // Counted even when the region is ignored, so any region segment
							    // stops the 0x80 segment from rendering.
							    regionsInSegment++;
                                
                                PageCompositionSegment pageCompositionSegment = null;
                                if (pageCompositionSegments.ContainsKey(page_id))
                                {
                                    pageCompositionSegment = (PageCompositionSegment)pageCompositionSegments[page_id];
                                }
                                
                                if (pageCompositionSegment != null)
                                {
	                                int region_id = data[position++];
	                                
                                    RegionSegment region = null;
                                    // Region segments for a region the page has not listed are
                                    // ignored, along with their objects.
                                    if (pageCompositionSegment.page_regions.ContainsKey(region_id))
                                    {
                                        region = (RegionSegment)pageCompositionSegment.page_regions[region_id];
                                    }
                                    
                                    if (region != null)
                                    {
    	                                region.region_version_number = (data[position] & 0xF0) >> 4;
    	                                region.region_fill_flag = (data[position] & 0x08) >> 3;
    	                                position++;
    	
    	                                region.region_width = (data[position] << 8 | data[position + 1]);
    	                                position += 2;
    	
    	                                region.region_height = (data[position] << 8 | data[position + 1]);
    	                                position += 2;
    	
    	                                region.region_level_of_compatibility = (data[position] & 0xE0) >> 5;
    	                                region.region_depth = (data[position] & 0x1C) >> 2;
    	                                position++;
    	
    	                                region.clut_id = data[position++];
    	                                region.region_8bit_pixel_code = data[position++];
    	                                region.region_4bit_pixel_code = (data[position] & 0xF0) >> 4;
    	                                region.region_2bit_pixel_code = (data[position] & 0x0C) >> 2;
    	                                position++;
    	
    	                                // The buffer is reallocated only when width times height
    	                                // changes; otherwise the old indices remain until render
    	                                // fills or overwrites them.
    	                                if (region.pixelBuffer == null)
    	                                {
    	                                    region.pixelBuffer = new byte[region.region_width * region.region_height];
    	                                }
    	                                else if (region.pixelBuffer.Length != region.region_width * region.region_height)
    	                                {
    	                                    region.pixelBuffer = new byte[region.region_width * region.region_height];
    	                                }
    	                                // The object list is replaced by the one in this segment.
    	                                // Each entry is 6 bytes, or 8 when object_type is 1 or 2,
    	                                // which adds foreground and background codes.
    	                                region.objects.Clear();
    	
    	                                while (position < offset + segment_length)
    	                                {
    	                                    int object_id = data[position] << 8 | data[position + 1];
    	                                    position += 2;
    	
    	                                    RegionObject regionObject = null;
    	                                    if (region.objects.ContainsKey(object_id))
    	                                    {
    	                                        regionObject = (RegionObject)region.objects[object_id];
    	                                    }
    	                                    else
    	                                    {
    	                                        regionObject = new RegionObject();
    	                                        regionObject.object_id = object_id;
    	                                        region.objects[object_id] = regionObject;
    	                                    }
    	
    	                                    regionObject.object_type = (data[position] & 0xC0) >> 6;
    	                                    regionObject.object_provider_flag = (data[position] & 0x30) >> 4;
    	                                    // Positions are 12-bit offsets inside the region,
    	                                    // taken from the low nibble and the following byte.
    	                                    regionObject.object_horizontal_position = ((data[position] & 0x0F) << 8 | data[position + 1]);
    	                                    position += 2;
    	
    	                                    regionObject.object_vertical_position = (data[position] & 0x0F) << 8 | data[position + 1];
    	                                    position += 2;
    	
    	                                    if (regionObject.object_type == 0x01 || regionObject.object_type == 0x02)
    	                                    {
    	                                        regionObject.foreground_pixel_code = data[position++];
    	                                        regionObject.background_pixel_code = data[position++];
    	                                    }
    	
    	                                }
                                    }
                                }
                    			break;
                            }
                        case 0x12:
							{
								PageCompositionSegment pageCompositionSegment = null;
                                if (pageCompositionSegments.ContainsKey(page_id))
                                {
                                    pageCompositionSegment = (PageCompositionSegment)pageCompositionSegments[page_id];
                                }	
	                            if (pageCompositionSegment != null)
	                            {
	                                byte[] alpha_t = new byte[1024];
	                                for (int i = 0; i < 256; i++)
	                                {
	                                    alpha_t[i + 384] = (byte)i;
	                                }
	                                for (int i = 0; i < 384; i++)
	                                {
	                                    alpha_t[i] = 0;
	                                    alpha_t[256 + 384 + i] = 0xff;
	                                }
	
	                                // A new CLUT starts with every entry 0, which render draws as
	                                // transparent. Entries not sent keep their earlier or zero
	                                // values.
	                                int clut_id = data[position++];
	                                byte version_number = data[position];
	                                position++;
	                                if (!pageCompositionSegment.clutTable.ContainsKey(clut_id))
	                                {
	                                    pageCompositionSegment.clutTable[clut_id] = new CLUT();
	                                }
	                                        
	                                while (position < offset + segment_length)
	                                {
	                                    int clut_entry_id = data[position++];
	                                    byte clut_entry_flags = data[position++];
	                                    // Bit 0 of the flags selects four full bytes (Y, Cr, Cb,
	                                    // T) over the two-byte reduced form.
	                                    int full_range_flag = (clut_entry_flags & 0x01);
	                                    if (full_range_flag == 1)
	                                    {
	                                        byte Y_value = data[position++];
	                                        byte Cr_value = data[position++];
	                                        byte Cb_value = data[position++];
	                                        // T is transparency, so alpha is 255 minus T. With
	                                        // Y=235, Cr=Cb=128 and T=0, the entry becomes
	                                        // 0xFFEBEBEB: opaque grey.
	                                        byte T_value = (byte)(255 - data[position++]);
	                                        byte R_value = (byte)(Y_value + (1.402 * (Cr_value - 128)));
	                                        byte G_value = (byte)(Y_value - (0.34414 * (Cb_value - 128)) - (0.71414 * (Cr_value - 128)));
	                                        byte B_value = (byte)(Y_value + (1.772 * (Cb_value - 128)));
	                                        ((CLUT)pageCompositionSegment.clutTable[clut_id]).argb[clut_entry_id] = (uint)((T_value << 24) | (R_value << 16) | (G_value << 8) | B_value);
	                                        // An entry with Y of 0 is stored as 0, which render
	                                        // draws as fully transparent.
	                                        if (Y_value == 0)
	                                        {
	                                            ((CLUT)pageCompositionSegment.clutTable[clut_id]).argb[clut_entry_id] = 0x00000000;
	                                        }
	                                    }
	                                    else
	                                    {
	                                        // Reduced range: the most significant 6, 4, 4 and 2 bits
	                                        // of Y, Cr, Cb and T in two bytes.
	                                        int Y_value2 = data[position] & 0xFC;
	                                        int Cr_value2 = ((data[position] & 0x03) << 6) | ((data[position + 1] & 0xC0) >> 2);
	                                        int Cb_value2 = (data[position + 1] & 0x3C) << 2;
	                                        // The 2-bit T gives alpha 255, 191, 127 or 63.
	                                        byte T_value = (byte)(255 - ((data[position + 1] & 0x03) << 6));
	                                        position += 2;
	                                        byte R_value = (byte)(Y_value2 + (1.402 * (Cr_value2 - 128)));
	                                        byte G_value = (byte)(Y_value2 - (0.34414 * (Cb_value2 - 128)) - (0.71414 * (Cr_value2 - 128)));
	                                        byte B_value = (byte)(Y_value2 + (1.772 * (Cb_value2 - 128)));
	                                        ((CLUT)pageCompositionSegment.clutTable[clut_id]).argb[clut_entry_id] = (uint) (T_value << 24 | R_value << 16 | G_value << 8 | B_value);
	                                        if (Y_value2 == 0)
	                                        {
	                                            ((CLUT)pageCompositionSegment.clutTable[clut_id]).argb[clut_entry_id] = 0x00000000;
	                                        }
	                                    }
	                                }
	                            }
                        		break;
                            }
                        case 0x13:
							// Object data segments are ignored until some page composition segment
							// has set a current page.
							if (currentPageCompositionSegment != null)
                            {
                                int object_id = data[position] << 8 | data[position + 1];
                                position += 2;

                                SubtitleObject subtitleObject = null;
                                if (objects.ContainsKey(object_id))
                                {
                                    subtitleObject = (SubtitleObject)objects[object_id];
                                }
                                else
                                {
                                    subtitleObject = new SubtitleObject();
                                    subtitleObject.object_id = object_id;
                                    objects[object_id] = subtitleObject;
                                }
                                int object_version_number = (data[position] & 0xF0) >> 4;
                                int object_coding_method = (data[position] & 0x0C) >> 2;
                                int non_modifying_colour_flag = (data[position] & 0x2) >> 1;
                                position++;

                                if (object_coding_method == 0)
                                {
                                    int top_field_data_block_length = data[position] << 8 | data[position + 1];
                                    position += 2;

                                    int bottom_field_data_block_length = data[position] << 8 | data[position + 1];
                                    position += 2;

                                    int position2 = position;
                                    // Field bytes are copied only when the version number differs
                                    // from the stored one, so a repeated version keeps the earlier
                                    // data.
                                    if (subtitleObject.object_version != object_version_number)
                                    {
                                        subtitleObject.object_version = object_version_number;
                                        subtitleObject.non_modifying_colour_flag = non_modifying_colour_flag;
                                        subtitleObject.object_coding_method = object_coding_method;
                                        if (subtitleObject.top_field == null || top_field_data_block_length != subtitleObject.top_field.Length)
                                        {
                                            subtitleObject.top_field = new byte[top_field_data_block_length];

                                        }

                                        // A bottom length of 0 makes the bottom field a copy of
                                        // the top field.
                                        int bottomLength = bottom_field_data_block_length;
                                        if (bottomLength == 0)
                                        {
                                            bottomLength = top_field_data_block_length;
                                        }

                                        if (subtitleObject.bottom_field == null || bottomLength != subtitleObject.bottom_field.Length)
                                        {
                                            subtitleObject.bottom_field = new byte[bottomLength];
                                        }
                                        Array.Copy(data, position, subtitleObject.top_field, 0, top_field_data_block_length);
                                        if (bottom_field_data_block_length == 0)
                                        {
                                        	Array.Copy(data, position, subtitleObject.bottom_field, 0, top_field_data_block_length);
                                        }
                                        else
                                        {                                        
                                            position += top_field_data_block_length;
                                            Array.Copy(data, position, subtitleObject.bottom_field, 0, bottom_field_data_block_length);
                                            position += bottom_field_data_block_length;
                                        }
                                    }
                                    // If nothing was copied, or only the top block was, position
                                    // is moved past both blocks. Either way the segment end at
                                    // offset + segment_length decides where parsing resumes.
                                    if (position == position2)
                                    {
                                        position = position2 + bottom_field_data_block_length + top_field_data_block_length;
                                    }
                                    if (data.Length > position)
                                    {
                                        int end_mark = data[position++];
                                    }
                                }
                                else if (object_coding_method == 0x01)
                                {
                                    // Character-coded objects are read and discarded; only
                                    // pixel-coded objects are drawn.
                                    int number_of_codes = data[position++];
                                    for (int i = 0; i < number_of_codes; i++)
                                    {
                                        int character_code = (data[position] << 8) | data[position + 1];
                                        position += 2;
                                    }
                                }
                            }
                			break;
						case 0x14:
							int res = data[position];
							int dds_version_number = (res & 0xF0) >> 4;
							int display_window_flag = (res & 0x08) >> 3;
							position++;

							// Sizes are sent minus one, so 719 and 575 mean 720x576.
							int display_width = ((data[position] << 8) | data[position + 1]) + 1;
							position += 2;

							int display_height = ((data[position] << 8) | data[position + 1]) + 1;
							position += 2;
							
							// A new size disposes the old element and its bitmap and creates a
							// blank one of the new size.
							if (display_width != SCREEN_WIDTH || display_height != SCREEN_HEIGHT)
							{
								SCREEN_WIDTH = display_width;
								SCREEN_HEIGHT = display_height;
								
								this.uiElement.Dispose();
                                this.uiElement = new NUtility.UiElement("DVBSubtitles", new System.Drawing.RectangleF(0, 0, 100, 100), new SKBitmap(SCREEN_WIDTH, SCREEN_HEIGHT, false));                                
							}
							break;
						case 0x80:
							// When no region segment arrived since the last page composition
							// segment, the page's regions are emptied and an empty picture is
							// rendered.
							if (regionsInSegment == 0 && currentPageCompositionSegment != null)
							{
								currentPageCompositionSegment.page_regions = new Hashtable();
								lastRenderRelativeTime = relativeTime;
								lastRenderTime = DateTime.Now;
								render();
							}
							break;
                    }
                    position = offset + segment_length;
                    // Without another 0x0F byte, or at the end of the packet, the segment loop
                    // stops.
                    end_marker_code = 0x00;
                    if (data.Length > position)
                    {
                        end_marker_code = data[position++];
                    }
                }
        		// Any earlier pending clear is dropped; the checks below may schedule a new one.
        		clearAtTime = DateTime.MinValue;
                if (currentPageCompositionSegment != null)
				{
					if (currentPageCompositionSegment.page_regions.Count > 0)
					{
					    lastRenderRelativeTime = relativeTime;
                        lastRenderTime = DateTime.Now;
						render();
					}
					else if (currentPageCompositionSegment.page_regions.Count == 0)
					{
						
						// An empty page shown more than 200 ms (PTS time) after the last render is
						// cleared that long after the last render's wall-clock time. For example,
						// renders at PTS 5000 and 8000 ms schedule the clear 3000 ms after the
						// last render; smaller gaps render the empty page now.
						double elapsedTime = relativeTime - lastRenderRelativeTime;
						if (elapsedTime > 200)
						{
							clearAtTime = lastRenderTime.AddMilliseconds(elapsedTime);
						}
						else
						{
						    render();
						}
					}
				}	
                }
		    }
		    catch (Exception ex)
		    {
		        NUtility.Logger.Error("Unexpected error processing DVB Subtitle stream: " + ex.ToString());
		    }
		}

        public override string SetStreamPosition(double position)
        {
            // Converted to the same millisecond scale as relativeTime.
            currentPosition = (ulong)(position * 1000);
			NUtility.Logger.Debug("SetStreamPosition(" + currentPosition.ToString() + ")");
            // A due clear is handled on its own, and the queue is left for the next call.
            if (clearAtTime != DateTime.MinValue && clearAtTime < DateTime.Now)
            {
                Clear();
				clearAtTime = DateTime.MinValue;
                hash = DateTime.Now.Ticks.ToString();
				return hash;
            }
			
		    // Every packet the source offers is queued with its arrival time before any is
		    // processed.
		    byte[] pes = dataSource.GetDVBSubtitlePES();
		    while (pes != null)
		    {
				pesDelayQueue.Enqueue(new TimestampedPES(pes));
		        pes = dataSource.GetDVBSubtitlePES();
		    }
			
			if (pesDelayQueue.Count > 0)
			{
				int i = 0;
				DateTime now = DateTime.Now;
				// The queue is in arrival order, so the loop stops at the first packet still
				// younger than pesDelay.
				while (pesDelayQueue.Count > 0 && pesDelayQueue.Peek().timestamp.AddMilliseconds(pesDelay) < now)
				{
					// Once a position baseline exists, a packet whose PTS is ahead of playback
					// stays queued. For example, position 12000 and firstPosition 2000 give 10000,
					// so a packet at 10500 ms waits. relativeTime is updated by this peek even
					// when the packet waits.
					if (firstPosition != 0)
					{
						byte[] data = pesDelayQueue.Peek().data;
						if( ( data[7] & 0xB0 ) >> 6 == 2 )
						{
							long pts0 = (( data[13] & 0xfe ) >> 1) | ((data[12] & 1) << 7);
							ulong pts1 = (ulong)(((data[12] & 0xfe) >> 1) | ((data[11] & (2)) << 6));
							ulong pts2 = (ulong)(((data[11] & (252)) >> 2) | ((data[10] & (3)) << 6));
							ulong pts3 = (ulong)(((data[10] & (252)) >> 2) | ((data[9] & (6)) << 5));
							ulong pts4 = (ulong)((data[9] & (8)) >> 3);
							ulong ptsValue = (ulong)pts0 | pts1 << 8 | pts2 << 16 | pts3 << 24 | pts4 << 32;
							relativeTime = ((long)ptsValue - (long)firstPTS) / 90d;
							
							long pesTime = (long)currentPosition - (long)firstPosition;
							
							NUtility.Logger.Debug("PTS:" + relativeTime.ToString() + ", Position:" + pesTime.ToString());
							
							if (pesTime < relativeTime)
							{
								break;
							}
						}
					}
					
					byte[] pesData = pesDelayQueue.Dequeue().data;
					// A 24-byte packet is dequeued and dropped without being parsed.
					if (pesData.Length != 24)
					{
						ProcessPES(pesData);
						i++;
						hash = DateTime.Now.Ticks.ToString();
						// ProcessPES starts by dropping any pending clear, so the loop stops here
						// to keep a clear just scheduled from being cancelled by a later packet.
						if (clearAtTime != DateTime.MinValue)
						{
							break;
						}
					}			
				}
			}
			
			return hash;
		}

		/// <summary>
		/// 256 palette entries packed as 0xAARRGGBB, where 0 is drawn as transparent.
		/// </summary>
		public class CLUT
		{
			public uint[] argb = new uint[256];
		}

		/// <summary>
		/// One subtitle page: its regions keyed by region_id and its CLUTs keyed by clut_id.
		/// </summary>
		public class PageCompositionSegment
		{
			public int page_id;
			public int page_time_out;
			public int page_state;
			public int page_version_number = -1;
			public Hashtable page_regions = new Hashtable();
			public Hashtable clutTable = new Hashtable();
		}

		public class SubtitleObject
		{
			public int object_id;
			public int object_coding_method;
			public int non_modifying_colour_flag;
			public byte[] top_field;
			public byte[] bottom_field;
			/// <summary>
			/// Starts at -1, outside the 4-bit version range, so the first object data segment
			/// always copies its bytes.
			/// </summary>
			public int object_version = -1;
		}

		public class RegionObject
		{
			public int object_id;
			/// <summary>
			/// Pixel offsets of the object's top-left corner inside its region.
			/// </summary>
			public int object_horizontal_position;
			public int object_vertical_position;
			public int object_type;
			public int object_provider_flag;
			public int foreground_pixel_code;
			public int background_pixel_code;
		}

		/// <summary>
		/// One region's position on screen, size, depth, background codes and CLUT id. pixelBuffer
		/// holds one palette index per pixel, row-major, width times height. objects is keyed by
		/// object_id.
		/// </summary>
		public class RegionSegment
		{
			public int region_id;
			public int region_horizontal_address;
			public int region_vertical_address;
			public int region_fill_flag;
			public int region_width;
			public int region_height;
			public int region_level_of_compatibility;
			public int region_depth;
			public int clut_id;
			public int region_8bit_pixel_code;
			public int region_4bit_pixel_code;
			public int region_2bit_pixel_code;
			public byte[] pixelBuffer;
			public int region_version_number = -1;
			public Hashtable objects = new Hashtable();
		}
    }
}
