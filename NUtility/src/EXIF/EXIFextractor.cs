using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

namespace  NUtility.EXIF
{
	/// <summary>
	/// Riga di exif.
	/// </summary>
	public class Pair {
		/// <summary>
		/// Name and value of one EXIF entry, as returned by the enumerator's Current.
		/// </summary>
		public object name;
		public object value;
		public Pair(object name, object value) {
			this.name = name;
			this.value = value;
		}
	}
	/// <summary>
	/// Reads the EXIF property items of an image file into a table keyed by tag name (the name
	/// EXIFTranslation gives, else the tag number in hex): a SHORT tag as its numbers joined with the
	/// separator (written with the format when one is given), a RATIONAL tag as an EXIFRational.
	/// </summary>
	public class EXIFextractor : IEnumerable {
		private Hashtable properties = new Hashtable();

		public EXIFextractor(string file, string separator, string format) {
			EXIFTranslation translation = new EXIFTranslation();
			// From the file, not a stream: libgdiplus leaves out the property items of a JPEG read from a stream.
			using (Image image = Image.FromFile(file)) {
				foreach (PropertyItem item in image.PropertyItems) {
					object name = translation.ContainsKey(item.Id) ? translation[item.Id] : "0x" + item.Id.ToString("x4");
					if (item.Type == 3) {
						StringBuilder numbers = new StringBuilder();
						for (int i = 0; i + 2 <= item.Len; i += 2) {
							if (i > 0) {
								numbers.Append(separator);
							}
							numbers.Append(BitConverter.ToUInt16(item.Value, i).ToString(format));
						}
						properties[name] = numbers.ToString();
					}
					else if (item.Type == 5 && item.Len >= 8) {
						properties[name] = new EXIFRational(BitConverter.ToUInt32(item.Value, 0), BitConverter.ToUInt32(item.Value, 4));
					}
				}
			}
		}

		public object this[string tagName] {
			get { return properties[tagName]; }
		}

		public IEnumerator GetEnumerator() {
			return new EXIFextractorEnumerator(properties);
		}
	}
	/// <summary>
	/// Enumeratore per EXIFextractor.
	/// </summary>
	internal class EXIFextractorEnumerator : System.Collections.IEnumerator {
		private Hashtable exifTable;
		private IDictionaryEnumerator index = null;
		internal EXIFextractorEnumerator(Hashtable exif) {
			this.exifTable = exif;
			this.Reset();
			this.index = exif.GetEnumerator();
		}
		/// <summary>
		/// After Reset, MoveNext returns false until a new enumerator is created.
		/// </summary>
		public void Reset() {
			index = null;
		}
		public object Current {
			get {
				// A new Pair is built on every read. This is valid only after MoveNext has
				// returned true.
				return new Pair(this.index.Key, this.index.Value);
			}
		}
		public bool MoveNext() {
			if ( index == null) {
				return false;
			}
			if ( this.index.MoveNext() ) {
				return true;
			}
			return false;
		}
	}
}
