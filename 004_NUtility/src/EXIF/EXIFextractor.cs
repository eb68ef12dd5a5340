using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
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
	/// EXIFTranslation gives, else the tag number in hex). Multi-valued tags are joined with the
	/// separator; numbers are written with the format when one is given.
	/// </summary>
	public class EXIFextractor : IEnumerable {
		private Hashtable properties = new Hashtable();
		private string separator;
		private string format;

		public EXIFextractor(string file, string separator, string format) {
			this.separator = separator;
			this.format = format;
			EXIFTranslation translation = new EXIFTranslation();
			// From the file, not a stream: libgdiplus leaves out the property items of a JPEG read from a stream.
			using (Image image = Image.FromFile(file)) {
				foreach (PropertyItem item in image.PropertyItems) {
					object name = translation.ContainsKey(item.Id) ? translation[item.Id] : "0x" + item.Id.ToString("x4");
					properties[name] = ReadValue(item);
				}
			}
		}

		public object this[string tagName] {
			get { return properties[tagName]; }
		}

		private object ReadValue(PropertyItem item) {
			byte[] v = item.Value ?? new byte[0];
			switch (item.Type) {
				case 2: // ASCII
					return Encoding.ASCII.GetString(v).TrimEnd('\0');
				case 3: // SHORT
					return Join(v.Length / 2, i => Number(BitConverter.ToUInt16(v, i * 2)));
				case 4: // LONG
					return Join(v.Length / 4, i => Number(BitConverter.ToUInt32(v, i * 4)));
				case 9: // SLONG
					return Join(v.Length / 4, i => Number(BitConverter.ToInt32(v, i * 4)));
				case 5: // RATIONAL
					if (v.Length == 8)
						return new EXIFRational(BitConverter.ToUInt32(v, 0), BitConverter.ToUInt32(v, 4));
					return Join(v.Length / 8, i => new EXIFRational(BitConverter.ToUInt32(v, i * 8), BitConverter.ToUInt32(v, i * 8 + 4)));
				case 10: // SRATIONAL
					if (v.Length == 8)
						return new EXIFRational(BitConverter.ToInt32(v, 0), BitConverter.ToInt32(v, 4));
					return Join(v.Length / 8, i => new EXIFRational(BitConverter.ToInt32(v, i * 8), BitConverter.ToInt32(v, i * 8 + 4)));
				default: // BYTE, UNDEFINED
					return Join(v.Length, i => Number(v[i]));
			}
		}

		private string Number(IFormattable n) {
			return string.IsNullOrEmpty(format) ? n.ToString() : n.ToString(format, null);
		}

		private string Join(int count, Func<int, object> valueAt) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < count; i++) {
				if (i > 0) sb.Append(separator);
				sb.Append(valueAt(i));
			}
			return sb.ToString();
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
