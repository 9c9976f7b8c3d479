/*
 * Writes one custom configuration block. Send emits 64 bytes: command 19, the block number, then
 * the 62 data bytes.
 */
namespace garsaTra.CF.Communication.JobClock
{
	public class SetCustomConfiguration:Command
	{
		 
		private byte _block;
		private byte[] _data=new byte[62];	


		public SetCustomConfiguration():base(0,"Setting Custom Configuration")
		{}

		public SetCustomConfiguration(byte block, byte[] data):this()
		{
			Block=block;
			Data=data;
		}


		public SetCustomConfiguration(byte block, string data):this(block, ByteConverter.StringToBytes(data)){}
		 
		

		public override byte[] Send()
		{
			byte[] bytes=new byte[64];
            bytes[0] = 19;
			bytes[1]=_block;
			
			for(int b=0;b<_data.Length;b++)
			{
				bytes[b+2]=_data[b];
			}

			return bytes;
		}

		public byte Block
		{
			get{return _block;}
			set{_block=value;}
		}

		public byte[] Data
		{
			get{return _data;}
			set
			{
				// Stores a fresh zeroed 62-byte copy. Longer input is cut at 62 bytes, shorter
				// input is zero-padded, and later changes to the caller's array do not reach it.
				_data=new byte[62];
				for(int b=0;b<value.Length && b<62;b++)
				{
					_data[b]=value[b];
				}
			}
		}
	}
}
