/*
 * Keeps an ordered list of at most 15 tones, the cap coming from Maximum. Add refuses a tone when
 * the list is full or its frequency is from 1 to 49. It reports a refusal by returning false
 * rather than throwing. Frequency 0 is allowed.
 */
namespace garsaTra.Communication.JobClock
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class Tones : IEnumerable<Tone>, IEnumerable
    {
        private List<Tone> _tones = new List<Tone>(0x0f);

        public bool Add(Tone tone)
        {
            bool added = false;
            if (this._tones.Count >= this.Maximum)
            {
                return added;
            }
            // Example: Add(30, 100) returns false, while Add(0, 100) and Add(50, 100) are kept if
            // there is room.
            if ((tone.Freq < 50) && (tone.Freq != 0))
            {
                return added;
            }
            this._tones.Add(tone);
            return true;
        }

        public bool Add(ushort freq, ushort duration)
        {
            return this.Add(new Tone(freq, duration));
        }

        public void Clear()
        {
            this._tones.Clear();
        }

        public IEnumerator<Tone> GetEnumerator()
        {
            int i = 0;
            while (i < this._tones.Count)
            {
                if (i >= this.Maximum)
                {
                    yield break;
                }
                yield return this._tones[i];
                i++;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// The indexer only replaces existing entries (List throws past Count) and does not apply
        /// Add's frequency check.
        /// </summary>
        public Tone this[int index]
        {
            get
            {
                return this._tones[index];
            }
            set
            {
                this._tones[index] = value;
            }
        }

        public int Count
        {
            get
            {
                return this._tones.Count;
            }
        }

        private short Maximum
        {
            get
            {
                return 15;
            }
        }
    }
}
