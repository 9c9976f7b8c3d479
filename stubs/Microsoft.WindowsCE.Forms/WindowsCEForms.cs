// Stands in for Microsoft.WindowsCE.Forms.dll (.NET Compact Framework): the soft input panel and the platform query.
// This machine has a real keyboard and no soft input panel: the panel keeps its Enabled state and raises
// EnabledChanged, and its bounds are empty, so forms keep their whole client area.
using System;
using System.ComponentModel;
using System.Drawing;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        private bool _enabled;

        public InputPanel(IContainer container)
        {
            container.Add(this);
        }

        public event EventHandler EnabledChanged;

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    if (EnabledChanged != null)
                    {
                        EnabledChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public Rectangle Bounds
        {
            get { return Rectangle.Empty; }
        }
    }

    public enum WinCEPlatform
    {
        WinCE = 0,
        PocketPC = 1,
        Smartphone = 2
    }

    public static class SystemSettings
    {
        /// <summary>
        /// This machine is no Pocket PC or Smartphone.
        /// </summary>
        public static WinCEPlatform Platform
        {
            get { return WinCEPlatform.WinCE; }
        }
    }
}
