/*
 * Base subtitle renderer whose methods do nothing or return an empty string or empty list;
 * subclasses override them.
 */
using System.Collections.Generic;
using NUtility;

namespace LandaRia.Subtitles
{
    public class SubtitleRenderer
    {
        public virtual string SetStreamPosition(double position) { return ""; }

        public virtual void Dispose() { }

        public virtual void Clear() { }

        public virtual List<UiElement> GetRenderList()
        {
            return new List<UiElement>();
        }
    }
}
