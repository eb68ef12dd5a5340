/*
 * Reads a byte array as a stream of bytes, nibbles or single bits, most significant first. One
 * cursor is shared by all three reads: a byte index, a flag for whether the high nibble of that
 * byte is used up, and a bit offset inside the current nibble. GetBits walks a nibble bit by bit
 * and calls GetNibble to move to the next one.
 */
namespace LandaRia.Subtitles
{
    public class BitBuffer
	{
		private byte[] data = null;
		private int nibble_offset = 0;
		private int index = 0;
		/// <summary>
		/// False once the high nibble of data[index] has been used; index only advances when the
		/// low nibble is read.
		/// </summary>
		private bool byteAligned = true;
		private int bit_offset = 0;
		
		public BitBuffer(byte[] data)
		{
			this.data = data;
			this.nibble_offset = 0;
			this.byteAligned = true;
		}
		
		public bool IsByteAligned()
		{
			return this.byteAligned && this.bit_offset == 0;
		}
		
		public bool HasMoreData()
		{
			if (this.data.Length > this.index)
			{
				return true;
			}
			return false;
		}
		
		public int GetByte()
		{
			int byteBeingRead = 0;
			if (this.byteAligned)
			{
				byteBeingRead = this.data[this.index++];
			}
			else
			{
				// Mid-byte, a byte spans this byte's low nibble and the next byte's high nibble,
				// so the reader stays half-aligned after index moves on.
				byteBeingRead = ((this.data[this.index] & 0xF) << 4) | ((this.data[this.index + 1] & 0xF0) >> 4); 
				index++;
			}
			return byteBeingRead;
		}
		
		public int GetNibble()
		{
			int nibbleBeingread = 0;
			if (this.byteAligned)
			{
				nibbleBeingread = (this.data[this.index] & 0xF0) >> 4;
				this.byteAligned = false;
			}
			else
			{
				nibbleBeingread =  this.data[this.index] & 0x0F;
				this.index++;
				this.byteAligned = true;
			}		
			return nibbleBeingread;
		}
		
		/// <summary>
		/// Reads count bits, the most significant first, as the 2-bit/pixel code strings need.
		/// </summary>
		public int GetBits(int count)
		{
			int value = 0;
			for (int i = 0; i < count; i++)
			{
				// A nibble's top bit is bit 7 in the high half and bit 3 in the low half. For 0xB4
				// (1011 0100), two GetBits(2) calls return 2 and then 3, and the fourth bit moves
				// the cursor to the low half.
				int shift = (this.byteAligned ? 7 : 3) - this.bit_offset;
				value = (value << 1) | ((this.data[this.index] >> shift) & 1);
				this.bit_offset++;
				if (this.bit_offset == 4)
				{
					this.bit_offset = 0;
					GetNibble();
				}
			}
			return value;
		}
	}
}
