using System.Collections;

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
