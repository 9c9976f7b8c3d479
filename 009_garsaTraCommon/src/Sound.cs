using System;
using System.Media;
using garsaTra.Logging;

namespace garsaTra.Common
{
    /// <summary>
    /// Sound file re-playing and playing class.
    /// </summary>
    public class Sound
    {
        /// <summary>
        /// A file that is missing or can't be played is logged as a warning and never thrown to the
        /// caller.
        /// </summary>
        public static void Play(string Sound)
        {
            //v0.22 Adding in error checking in case the wav file
            //doesn't play
            try
            {
                using (SoundPlayer player = new SoundPlayer(Sound))
                {
                    player.Play();
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Play Sound File: {0}", ex.Message);
            }
        }
    }
}
