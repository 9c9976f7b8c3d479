using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RalsaTix
{
    /// <summary>
    /// Plays a wave sound from a stream (the clock-event chime) without waiting for it to end.
    /// </summary>
    public class Sound
    {
        private const int SND_ASYNC = 0x0001;
        private const int SND_MEMORY = 0x0004;

        [DllImport("coredll.dll")]
        private static extern bool PlaySound(byte[] data, IntPtr hmod, int flags);

        private byte[] _data;

        public Sound(Stream stream)
        {
            _data = new byte[stream.Length];
            stream.Read(_data, 0, _data.Length);
        }

        public void Play()
        {
            PlaySound(_data, IntPtr.Zero, SND_ASYNC | SND_MEMORY);
        }
    }

    public static class Keyboard
    {
        private const int KBDI_KEYBOARD_PRESENT = 0x0001;

        [DllImport("coredll.dll")]
        private static extern int GetKeyboardStatus();

        /// <summary>
        /// True when the device has a hardware keyboard, so the soft input panel need not pop up.
        /// </summary>
        public static bool HasKeyboard()
        {
            return (GetKeyboardStatus() & KBDI_KEYBOARD_PRESENT) != 0;
        }
    }

    public static class CeGuid
    {
        public static Guid NewGuid()
        {
            return Guid.NewGuid();
        }
    }

    /// <summary>
    /// The program's message window, through which the launcher reaches the main form. The launcher
    /// is not in the repo and nothing else sends to it; it keeps the form it serves.
    /// </summary>
    public class InternalMessageWindow
    {
        private static readonly InternalMessageWindow _instance = new InternalMessageWindow();
        private Form _form;

        public static InternalMessageWindow Instance
        {
            get { return _instance; }
        }

        public void Go(Form form)
        {
            _form = form;
        }
    }
}
