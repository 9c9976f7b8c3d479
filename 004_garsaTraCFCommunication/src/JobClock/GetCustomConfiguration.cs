 

/*
 * Requests one custom configuration block. Send writes command 20 and the block number, and
 * Receive copies the reply payload into a fixed 62-byte Data array.
 */
namespace garsaTra.CF.Communication.JobClock
{
	public class GetCustomConfiguration:Command
	{
		 
		private byte _block;
		private byte[] _data=new byte[62];
		
		public GetCustomConfiguration(byte block):base(62,"Getting Custom Configuration")
		{
			
			_block=block;
		}

		
		public byte Block
		{
			get{return _block;}
			
		}

		
		public byte[] Data
		{
			get{return _data;}
			 
		}

		public override byte[] Send()
		{
			byte[] bytes=new byte[2];
            bytes[0] = 20;
			bytes[1]=_block;
			return bytes;
		}

		public override int Receive(byte[] buffer)
		{
			int startIndex=base.Receive(buffer);

			// The bound is on the absolute index x. With startIndex 2, buffer bytes 2 to 61 fill
			// Data 0 to 59, and the remaining Data bytes keep their earlier values.
			for(int x=startIndex;x<buffer.Length && x<62;x++)
			{
				_data[x-startIndex]=buffer[x];
			}

			return startIndex;
		}

		

	 	
	 
	}
}
