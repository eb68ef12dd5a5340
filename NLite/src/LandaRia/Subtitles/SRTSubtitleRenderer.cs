/*
 * Parses an SRT subtitle file once, at construction, into a list of cues, each with start and end
 * times in seconds and up to three text lines. It then draws the cue for the current playback
 * position onto a single bitmap. LoadSubtitles reads the whole file into a character buffer and
 * pulls lines from it through ReadSRTLine, and the two share the buffer and position fields.
 * SetStreamPosition only stores the position; GetRenderList looks up the cue for it, redraws when
 * the cue text changes, and returns the element. A parse error stops loading but keeps the cues
 * read before it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using NUtility;
using SkiaSharp;

namespace LandaRia.Subtitles
{
    public class SRTSubtitleRenderer : SubtitleRenderer
    {
        /// <summary>
        /// One cue: times in seconds from the start of the stream, text lines left empty when the
        /// cue has fewer, and a hash used to decide whether the drawn text must change.
        /// </summary>
        public class Subtitle
        {
            public double startTime;
            public double endTime;
            public string line1 = "";
            public string line2 = "";
            public string line3 = "";
            public string hash;
        }

        /// <summary>
        /// The single element returned by every GetRenderList call; its bitmap is redrawn in place.
        /// </summary>
        UiElement uiElement;

        List<Subtitle> subtitles = new List<Subtitle>();
        string srtSubtitleFile = "";
        /// <summary>
        /// Reader state shared with ReadSRTLine: the whole file as characters, its length, and the
        /// index of the next unread character.
        /// </summary>
        char[] charBuffer;
        int charLen = 0;
        int charPos = 0;
        /// <summary>
        /// Starts empty, which matches a position with no cue, so nothing is redrawn until a cue is
        /// found.
        /// </summary>
        string lastSubtitleHash = "";
        /// <summary>
        /// Where the cue search starts, kept between calls so forward playback doesn't rescan from
        /// the first cue.
        /// </summary>
        int lastSubtitleIndex = 0;
        double currentPosition = 0;

        public SRTSubtitleRenderer(string srtSubtitleFile)
        {
            this.srtSubtitleFile = srtSubtitleFile;
            // Loading happens here, so the cue list is complete, or cut short by a parse error,
            // before any position is set.
            uiElement = new UiElement("SRT", new RectangleF(0, 0, 100, 100), new SKBitmap(720, 576));
            LoadSubtitles();
        }

        /// <summary>
        /// Returns the next line without its terminator, or null once charPos reaches charLen. A
        /// \r\n pair counts as one break, and a lone \r or \n also ends a line, so "a\n\nb\r\n"
        /// yields "a", "", "b".
        /// </summary>
        string ReadSRTLine()
        {
            if (charPos == charLen)
            {
                return null;
            }
            StringBuilder sb = null;
            int i;
            for (i = charPos; i < charLen; i++)
            {
                var ch = charBuffer[i];
                if (ch == '\r' || ch == '\n')
                {
                    string result;
                    if (sb != null)
                    {
                        sb.Append(charBuffer, charPos, i - charPos);
                        result = sb.ToString();
                    }
                    else
                    {
                        result = new string(charBuffer, charPos, i - charPos);
                    }
                    charPos = i + 1;
                    // Skip the \n of a \r\n pair so it isn't read as an extra empty line.
                    if (ch == '\r' && charPos < charLen && charBuffer[charPos] == '\n')
                    {
                        charPos++;
                    }
                    return result;
                }
            }
            // Reached only when the last line has no break; LoadSubtitles appends one, so its
            // reads end in the loop above.
            i = charLen - charPos;
            if (sb == null)
            {
                sb = new StringBuilder(i + 80);
            }
            sb.Append(charBuffer, charPos, i);
            return sb.ToString();
        }

        void LoadSubtitles()
        {
            if (File.Exists(srtSubtitleFile))
            {
                try
                {
                    Logger.Debug("Loading SRT subtitles from: " + srtSubtitleFile);
                    string content = null;
                    // FileShare.ReadWrite lets the file be opened even while another process has
                    // it open for writing.
                    FileStream srtFileStream = new FileStream(srtSubtitleFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    StreamReader srtStreamReader = new StreamReader(srtFileStream, Encoding.Default);
                    // Without this, \r\r\n would read as a line followed by an empty line, and a
                    // blank line marks the end of a cue.
                    string fileContents = srtStreamReader.ReadToEnd().Replace("\r\r\n", "\r\n");
                    // The final break gives every line, the last included, a terminator for
                    // ReadSRTLine.
                    fileContents += "\r\n";
                    string[] tags = new string[4]
                    {
                        "<i>",
                        "</i>",
                        "<b>",
                        "</b>"
                    };
                    bool firstLineIsID;
                    // Each tag is removed in its lower- and upper-case forms, such as <i> and <I>.
                    foreach (string tag in tags)
                    {
                        fileContents = fileContents.Replace(tag.ToLower(), "");
                        fileContents = fileContents.Replace(tag.ToUpper(), "");
                    }
                    srtStreamReader.Close();
                    srtFileStream.Close();
                    srtFileStream = null;
                    charPos = 0;
                    charBuffer = fileContents.ToCharArray();
                    charLen = fileContents.Length;
                    long startTime = 0;
                    firstLineIsID = true;
                    int lastId = 0;
                    string idLine = "";
                    // Each pass reads one cue: its number, its timing line, then its text lines up
                    // to the blank line.
                    do
                    {
                        Subtitle subtitle = new Subtitle();
                        string timingLine;
                        if (firstLineIsID && startTime > 0)
                        {
                            firstLineIsID = false;
                            bool found = false;
                            while (!found)
                            {
                                idLine = ReadSRTLine();
                                if (idLine == null)
                                {
                                    break;
                                }
                                if (idLine.TrimEnd() == (lastId + 1).ToString())
                                {
                                    found = true;
                                }
                            }
                        }
                        else
                        {
                            // One blank line before the number is skipped, which allows an extra
                            // blank line between cues.
                            idLine = ReadSRTLine();
                            if (idLine == null)
                            {
                                break;
                            }
                            else if (idLine == "")
                            {
                                idLine = ReadSRTLine();
                                if (idLine == null)
                                {
                                    break;
                                }
                            }
                        }
                        // A non-numeric number line throws here; the catch below logs it, and the
                        // cues already added stay.
                        lastId = int.Parse(idLine);
                        timingLine = ReadSRTLine().Trim();
                        if (timingLine == null)
                        {
                            break;
                        }
                        else if (timingLine == "")
                        {
                            timingLine = ReadSRTLine().Trim();
                            if (timingLine == null)
                            {
                                break;
                            }
                        }
                        // Together with the check above, up to two blank lines between the number
                        // and the timing line are skipped.
                        if (timingLine == "")
                        {
                            timingLine = ReadSRTLine().Trim();
                            if (timingLine == null)
                            {
                                break;
                            }
                        }
                        // The first 12 characters, HH:MM:SS,mmm, split on ':' and ',' into four
                        // parts; 00:01:02,500 gives 0*3600 + 1*60 + 2 + 0.5 = 62.5 seconds.
                        string[] timeParts = timingLine.Substring(0, 12).Split(',', ':');
                        subtitle.startTime = (int.Parse(timeParts[0]) * 60 * 60) + (int.Parse(timeParts[1]) * 60) + int.Parse(timeParts[2]) + (0.001 * int.Parse(timeParts[3]));
                        // Dropping 15 characters from "00:01:02,500 --> 00:01:05,000" leaves ">
                        // 00:01:05,000", and the text after its last space gives an end time of 65
                        // seconds.
                        timingLine = timingLine.Substring(15);
                        timingLine = timingLine.Substring(timingLine.LastIndexOf(" ") + 1);
                        timeParts = timingLine.Substring(0, 12).Split(',', ':');
                        subtitle.endTime = (int.Parse(timeParts[0]) * 60 * 60) + (int.Parse(timeParts[1]) * 60) + int.Parse(timeParts[2]) + (0.001 * int.Parse(timeParts[3]));
                        // Text lines fill line1, line2 and line3 in turn until a blank line. A
                        // line that opens <font without closing it takes the next line too, joined
                        // with a space.
                        content = ReadSRTLine();
                        // A blank first line gives a cue with empty text; content is then ""
                        // rather than null, so loading goes on.
                        if (content != null && content.Trim() != "")
                        {
                            subtitle.line1 = content;
                            if (subtitle.line1.StartsWith("<font") && !subtitle.line1.EndsWith("</font>"))
                            {
                                subtitle.line1 = subtitle.line1 + " " + ReadSRTLine();
                            }
                            content = ReadSRTLine();
                            if (content != null && content.Trim() != "")
                            {
                                subtitle.line2 = content;
                                if (subtitle.line2.StartsWith("<font") && !subtitle.line2.EndsWith("</font>"))
                                {
                                    subtitle.line2 = subtitle.line2 + " " + ReadSRTLine();
                                }
                                content = ReadSRTLine();
                                if (content != null && content.Trim() != "")
                                {
                                    subtitle.line3 = content;
                                    if (subtitle.line3.StartsWith("<font") && !subtitle.line3.EndsWith("</font>"))
                                    {
                                        subtitle.line3 = subtitle.line3 + " " + ReadSRTLine();
                                    }
                                    content = ReadSRTLine();
                                    // Further lines join the third, one a line, up to the blank
                                    // line that ends the cue.
                                    while (content != null && content.Trim() != "")
                                    {
                                        subtitle.line3 = subtitle.line3 + "\n" + content;
                                        content = ReadSRTLine();
                                    }
                                }
                            }
                        }
                        // The hash is the lines joined, so cues with the same text share a hash
                        // whatever their times.
                        subtitle.hash = subtitle.line1 + subtitle.line2 + subtitle.line3;
                        // Cues are stored in file order, which is the order GetSubtitleForTime
                        // scans them in.
                        subtitles.Add(subtitle);
                    }
                    while (content != null);
                    Logger.Debug("Loaded " + subtitles.Count + " SRT subtitles");
                }
                catch (Exception ex)
                {
                    Logger.Error("Error reading SRT subtitles: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Only stores the position; the lookup and any redraw happen in the next GetRenderList
        /// call.
        /// </summary>
        public override string SetStreamPosition(double position)
        {
            currentPosition = position;
            return "";
        }

        public override void Dispose()
        {
            uiElement.Dispose();
        }

        /// <summary>
        /// Does nothing; cues and the drawn bitmap stay as they are.
        /// </summary>
        public override void Clear()
        {
        }

        /// <summary>
        /// Returns the first cue from lastSubtitleIndex on whose times include position, bounds
        /// inclusive, or null. A position before the cached cue restarts the scan at 0: with cues
        /// at 1–3 s and 5–7 s, position 6 finds and caches index 1, and a later position 2 is
        /// before 5, so the scan restarts and finds index 0.
        /// </summary>
        Subtitle GetSubtitleForTime(double position)
        {
            if (subtitles == null || subtitles.Count == 0)
            {
                return null;
            }
            if (lastSubtitleIndex >= subtitles.Count)
            {
                lastSubtitleIndex = 0;
            }
            if (position < subtitles[lastSubtitleIndex].startTime)
            {
                lastSubtitleIndex = 0;
            }
            for (int i = lastSubtitleIndex; i < subtitles.Count; i++)
            {
                var subtitle = subtitles[i];
                if (subtitle.startTime <= position && subtitle.endTime >= position)
                {
                    lastSubtitleIndex = i;
                    return subtitle;
                }
            }
            // The cached index is left as it was when no cue matches, as in a gap between cues.
            return null;
        }

        /// <summary>
        /// The cue of the current position, drawn again only when it changes: its lines centred
        /// at the foot of the picture, white with a black outline.
        /// </summary>
        public override List<UiElement> GetRenderList()
        {
            Subtitle subtitle = GetSubtitleForTime(currentPosition);
            string hash = subtitle == null ? "" : subtitle.hash;
            // Comparing hashes skips the redraw while the same text stays on screen, even across
            // consecutive cues with identical text.
            if (hash != lastSubtitleHash)
            {
                lastSubtitleHash = hash;
                using (SKCanvas canvas = new SKCanvas(uiElement.image))
                {
                    // When no cue covers the position, this clear is the whole redraw.
                    canvas.Clear(SKColors.Transparent);
                    if (subtitle != null)
                    {
                        List<string> lines = new List<string>();
                        // Joining and then splitting on \n turns a multi-line line3 into separate
                        // lines; blank ones, such as an unused line2, are dropped.
                        foreach (string line in (subtitle.line1 + "\n" + subtitle.line2 + "\n" + subtitle.line3).Split('\n'))
                        {
                            if (line.Trim() != "")
                            {
                                lines.Add(line.Trim());
                            }
                        }
                        using (SKPaint paint = new SKPaint())
                        {
                            paint.IsAntialias = true;
                            paint.TextSize = 32;
                            paint.TextAlign = SKTextAlign.Center;
                            // Lines are 40 px apart, and the last baseline sits 24 px above the
                            // bottom, so the block grows upward; on the 576-high bitmap, three
                            // lines sit at 472, 512 and 552.
                            float y = uiElement.image.Height - 24 - (lines.Count - 1) * 40;
                            foreach (string line in lines)
                            {
                                // The black stroke is drawn first and the white fill over it,
                                // which leaves a black outline around white text.
                                paint.Style = SKPaintStyle.Stroke;
                                paint.StrokeWidth = 4;
                                paint.Color = SKColors.Black;
                                canvas.DrawText(line, uiElement.image.Width / 2, y, paint);
                                paint.Style = SKPaintStyle.Fill;
                                paint.Color = SKColors.White;
                                canvas.DrawText(line, uiElement.image.Width / 2, y, paint);
                                y += 40;
                            }
                        }
                    }
                }
                uiElement.forceRefresh = true;
            }
            // A new list on each call, holding the same element whether or not it was redrawn.
            return new List<UiElement>(new UiElement[] { uiElement });
        }
    }
}
