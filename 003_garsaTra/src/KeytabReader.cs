/*
 * Wraps a HID keytab reader and turns its low-level events into the Touched, Error and Found
 * events. The constructor fixes the adapter and port to the HID values and hooks the three HID
 * events. StartListening connects, reports the result through Found or Error, and turns listening
 * on when the reader is present. It also arms _onWhenConnected so that a reader found later
 * switches listening on by itself; StopListening disarms it. Touches are passed on only while
 * listening, and a serial equal to the last one passed on is dropped, so holding or retouching the
 * same keytab fires once.
 */
using System;
using garsaTra.Common;

namespace garsaTra
{
	public class KeytabReader : IDisposable
	{
	    #region IDisposable Members

	    public void Dispose()
	    {
	        // Subscribers are detached first so nothing reaches them while listening stops and the
	        // HID reader is disposed; any error during this is swallowed.
	        try
	        {
	            Touched = null;
	            Error = null;
	            Found = null;
                StopListening();
                if (_hidKTR != null) _hidKTR.Dispose();

	        }
	        catch
	        {
	            ;
	        }
	    }

	    #endregion

        #region Fields

        /// <summary>
        /// The last serial passed to subscribers, used to drop repeated touches; empty means the
        /// next valid touch always passes.
        /// </summary>
        string _lastKeytab = "";
        string _adapter = "";
        string _port = "";
        garsaTra.Common.KeytabReaderListening _listening = garsaTra.Common.KeytabReaderListening.OFF;
        bool _stop = false;
        HIDKeytabReader _hidKTR = null;
        /// <summary>
        /// Set by StartListening and cleared by StopListening, so a reader that appears later turns
        /// listening on only if the caller still wants it.
        /// </summary>
        private bool _onWhenConnected;

	    #endregion

        #region Constructor

        public KeytabReader()
        {
            _adapter = "HID Keytab Reader";
            _port = "HID";
            FoundKeyTabReader = false;
            SetupHID();
        }

        #endregion

        #region Properties

        public bool HasDeviceSettings
        {
            get
            {
                // True unless Adapter is later set to blank, since the constructor always fills
                // it.
                return (_adapter.Trim().Length > 0);
            }
        }
        void SetupHID()
        {
            try
            {
                // If construction or hooking fails, the error is only logged and _hidKTR may stay
                // null, which makes Connected false and StartListening skip the connect step.
                _hidKTR = new HIDKeytabReader("1CC1", "0006");
                _hidKTR.KeytabReaderNotFound += new HIDKeytabReader.KeytabReaderNotFoundHandler(_hidKTR_KeytabReaderNotFound);
                _hidKTR.KeytabReaderFound += new HIDKeytabReader.KeytabReaderFoundHandler(_hidKTR_KeytabReaderFound);
                _hidKTR.KeytabTouched += new HIDKeytabReader.KeytabTouchedHandler(_hidKTR_KeytabTouched);
            }
            catch (Exception ex)
            {
                Logging.Log.Error("Error Setting Up HID: {0}", true, ex.Message);
                Logging.Log.Error(ex);
            }
        }

        void _hidKTR_KeytabTouched(object sender, KeytabTouchedArgs e)
        {
            ProcessKeytabTouch(e.SerialNumber);
        }

        void _hidKTR_KeytabReaderFound(object sender, EventArgs e)
        {
            FoundKeyTabReader = true;
            if (this.Found != null)
            {
                Found(this, EventArgs.Empty);
            }
            // This handler also runs from StartListening, before _onWhenConnected is set there, so
            // on a first start it is StartListening itself that turns listening on.
            if (_onWhenConnected) _listening = KeytabReaderListening.ON;
        }


        void _hidKTR_KeytabReaderNotFound(object sender, EventArgs e)
        {
            FoundKeyTabReader = false;
            if (this.Error != null) this.Error(this, new Exception("Please plug in your Keytab Reader into an available USB port."));
        }

        public string LastKeytab
        {
            get
            {
                return _lastKeytab;
            }
        }

        /// <summary>
        /// Clearing lets the same keytab raise Touched again on its next touch.
        /// </summary>
        public void ClearLastKeytab()
        {
            _lastKeytab = String.Empty;
        }
        public string Adapter
        {
            get { return _adapter; }
            set { _adapter = value; }
        }
        public string Port
        {
            get { return _port; }
            set { _port = value; }
        }
        public garsaTra.Common.KeytabReaderListening Listening
        {
            get { return _listening; }
        }
        public bool FoundKeyTabReader { get; set; }
        public bool Connected
        {
            get
            {
                bool connected = false;

                // Any port other than "HID" reports not connected, and StartListening then skips
                // the connect attempt.
                if (_port == "HID" && _hidKTR != null)
                {
                    connected = _hidKTR.Connected;
                }

                return connected;
            }
        }

        #endregion

        #region Listening

        public void StartListening()
        {
            bool connected = false;
            garsaTra.Logging.Log.Verbose("Keytab Reader Start Listening");
            if (_port == "HID" && _hidKTR != null)
            {
                try
				{
                    try
                    {
                        // If reading Connected throws NullReferenceException, Connect is tried
                        // directly instead of giving up.
                        if (!_hidKTR.Connected) _hidKTR.Connect();
                    }
                    catch (NullReferenceException)
                    {
                        _hidKTR.Connect();
                    }

		            connected = _hidKTR.Connected;

		            // Each start reports the current state: Error with a plug-in message when no
		            // reader answers, Found when one does.
		            if (!connected)
		            {
		                _hidKTR_KeytabReaderNotFound(_hidKTR, EventArgs.Empty);
		            }
		            else
		            {
		                _hidKTR_KeytabReaderFound(_hidKTR, EventArgs.Empty);
		            }
				}
				catch (Exception e)
				{
				    Logging.Log.Error("Keytab Reader Start Listening {0}", false, e.Message);
				}
            }

            // Armed even when the connect failed, so a later Found event from the HID reader still
            // turns listening on.
            _onWhenConnected = true;

            if (connected)
            {
                _listening = KeytabReaderListening.ON;
                _stop = false;
                // Clearing the last serial means a keytab touched before the restart is not
                // treated as a repeat.
                _lastKeytab = "";
            }
        }

        public void StopListening()
        {
            garsaTra.Logging.Log.Verbose("Keytab Reader Stop Listening");
            // Clearing _onWhenConnected as well stops a later Found event from turning listening
            // back on.
            _stop = true;
            _listening = KeytabReaderListening.OFF;
            _onWhenConnected = false;
            garsaTra.Logging.Log.Verbose("Keytab Reader Stopped");
        }

	    #endregion


        #region Keytab Handling

        void ProcessKeytabTouch(string serialNumber)
		{
            // Skip invalid keytabs
            if (serialNumber == "0000000000000000") return;

            if (_listening == KeytabReaderListening.ON)
			{
			    Logging.Log.Verbose("Keytab touched event current: {0}, last: {1}", serialNumber, _lastKeytab);
                // For touches A, A, B, only A and B reach subscribers; the second A is only
                // logged.
                if (_lastKeytab != serialNumber)
				{
                    _lastKeytab = serialNumber;
                    if (Touched != null)
                    {
                        Touched(this, new KeytabReaderEventArgs(_lastKeytab));
                    }
                    else
                    {
                        // With no subscriber the serial is not remembered, so the next touch of
                        // the same keytab is treated as new.
                        ClearLastKeytab();
                    }
				}
			    else Logging.Log.Verbose("Multiple touches in a row with Keytab: " + serialNumber);
			}

		}

		/// <summary>
		/// Chooses a sound by whether the serial already has a keytab record. Files are looked up
		/// under Media in the current working directory, and any failure, including the lookup, is
		/// swallowed.
		/// </summary>
		public static void PlayTouchSound(string serialNumber)
		{
			using (Keytab kt = new Keytab())
			{
				string sound = string.Empty;
				try
				{
					if (kt.Exists(serialNumber))
					{
						sound = System.IO.Path.Combine(Environment.CurrentDirectory, @"Media\KeytabExists.wav");
					}
					else
					{
						sound = System.IO.Path.Combine(Environment.CurrentDirectory, @"Media\KeytabNew.wav");
					}

					// Prevent failure on missing file
					if (System.IO.File.Exists(sound))
					{
						garsaTra.Common.Sound.Play(sound);
					}
				}
				catch { }
			}
		}

        #endregion

        #region Events

        /// <summary>
        /// Raised with the touched serial number; Error carries an Exception describing the
        /// problem, and Found has no data.
        /// </summary>
        public event KeytabReaderEventHandler Touched;
        public event KeytabReaderErrorHandler Error;
        public event EventHandler Found;

        #endregion
    }
}
