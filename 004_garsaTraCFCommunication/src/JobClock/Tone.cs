 
namespace garsaTra.CF.Communication.JobClock
{
	/// <summary>
	/// Tones.Add accepts Freq 0, or 0x32 (50) and up. With Freq 0, Duration is the length of the
	/// pause.
	/// </summary>
	public class Tone
	{
		private ushort _freq=0x00;
		private ushort _duration=0x00;

		public Tone()
		{}

		public Tone(ushort freq, ushort duration)
		{
			_freq=freq;
			_duration=duration;
		}

		public ushort Duration
		{
			get{return _duration;}
			set{_duration=value;}
		}


		/// <summary>
		/// Standard is 0x32-0xc350
		/// Frequency set to 0 indicates
		/// that the duration indicates the amount of time
		/// to pause
		/// </summary>
		public ushort Freq
		{
			get{return _freq;}
			set{_freq=value;}
		}



	}
}
