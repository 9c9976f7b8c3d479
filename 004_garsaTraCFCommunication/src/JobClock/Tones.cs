/*
 * Keeps an ordered list of at most 15 tones. Add returns false without storing anything when the
 * list is full or when the frequency is between 1 and 0x31. A frequency of 0 is accepted.
 * Enumeration also stops after 15 entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace garsaTra.CF.Communication.JobClock
{
	public class Tones : IEnumerable<Tone>
	{

		private List<Tone> _tones=new List<Tone>(Tones.Maximum);

		public bool Add(Tone tone)
		{
            bool added = false;
			if(_tones.Count<Tones.Maximum)
			{
				// For example, 0x31 (49) is refused, while 0x32 (50) and 0 are accepted.
				if(tone.Freq>=0x32 || tone.Freq==0x00)
				{
                    _tones.Add(tone);
                    added = true;
				}

			}
            return added;
			 
		}

		public bool Add(ushort freq, ushort duration)
		{
			
			return Add(new Tone(freq,duration));
		}

		public void Clear()
		{
			_tones.Clear();
		}


		public Tone this[int index]
		{
			get{return _tones[index];}
			set{_tones[index]=value;}
		}


		public int Count
		{
			get{return _tones.Count;}
		}


		/// <summary>
		/// The maximum number of tones
		/// </summary>
		private static short Maximum
		{
			// 0xf is 15, which is also the initial list capacity.
			get{return 0xf;}
		}


		#region IEnumerable<Tone> Members

		public IEnumerator<Tone> GetEnumerator()
		{
			for (int i=0;i<_tones.Count && i<Tones.Maximum;i++)
			{
				yield return _tones[i];
			}
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return (System.Collections.IEnumerator)GetEnumerator();
		}

		#endregion
	}
}
