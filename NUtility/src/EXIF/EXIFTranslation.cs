using System.Collections;

namespace NUtility.EXIF
{
	/// <summary>
	/// Holds translation information between exif tag values and human readable debug values
	/// </summary>
	public class EXIFTranslation : Hashtable
	{
		public EXIFTranslation()
		{
			// Maps the EXIF orientation tag number to its debug name; keys are boxed ints, so
			// lookups must use int keys.
			Add(0x0112, "Orientation");
		}
	}
}
