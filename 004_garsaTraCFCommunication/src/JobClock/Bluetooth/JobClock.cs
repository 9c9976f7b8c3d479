/*
 * Plain holder pairing a display name with a numeric address. It defaults to an empty name and
 * address zero, and nothing checks either value.
 */
namespace garsaTra.CF.Communication.JobClock.Bluetooth
{
	public class JobClock
	{
		 
		private long _address;
		private string _name=string.Empty;

		public JobClock()
		{}

		public JobClock(string name, long address)
		{
			_name=name;
			_address=address;
		}

		
		public long Address
		{
			get
			{
				 
				return _address;
			}
			set
			{
				_address=value;
			}
		}

		public string Name
		{
			get{return _name;}
			set{_name=value;}
		}

	}
}
