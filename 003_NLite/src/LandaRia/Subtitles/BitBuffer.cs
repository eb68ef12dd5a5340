namespace LandaRia.Subtitles
{
    public class BitBuffer
	{
		private byte[] data = null;
		private int nibble_offset = 0;
		private int index = 0;
		private bool byteAligned = true;
		
		public BitBuffer(byte[] data)
		{
			this.data = data;
			this.nibble_offset = 0;
			this.byteAligned = true;
		}
		
		public bool IsByteAligned()
		{
			return this.byteAligned;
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
	}
}
