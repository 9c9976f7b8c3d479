namespace garsaTra.Controls.Weather
{
    public class LocationSearch : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtCity;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtZipcode;
        private CircularProgress.SpinningProgress.SpinningProgress spinningProgress1;

        private string _forecast = string.Empty;
        private garsaTra.WeatherWS.Weather _weather = new garsaTra.WeatherWS.Weather();
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtState;
        private bool _error = false;

        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;

        public LocationSearch()
        {
            this.InitializeComponent();

            this._weather.GetWeatherCSZCompleted += new garsaTra.WeatherWS.GetWeatherCSZCompletedEventHandler(_weather_GetWeatherCSZCompleted);
            this._weather.Url = garsaTra.Common.SystemSettings.JobClockNETApplicationsURL + "Weather.asmx";
            this._weather.Proxy = System.Net.WebRequest.DefaultWebProxy;
            this._weather.Proxy.Credentials = System.Net.CredentialCache.DefaultCredentials;
        }

        private void _weather_GetWeatherCSZCompleted(object sender, garsaTra.WeatherWS.GetWeatherCSZCompletedEventArgs e)
        {
            // need to force this back to the UI thread
            try
            {
                if (e.Error == null)
                {
                    this._forecast = string.Format("<weather>{0}</weather>", e.Result);
                }
                else
                {
                    this._forecast = "<weather></weather>";
                }
            }
            catch (System.Net.WebException wex)
            {
                this._error = true;

                garsaTra.Logging.Log.Warning("Location Search EndGetWeatherCSZ Failed: {0}",
                    wex.Message);
            }
            finally
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new System.Windows.Forms.MethodInvoker(SearchComplete));
                }
                else
                {
                    this.SearchComplete();
                }
            }
        }

        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            string city = this.txtCity.Text.Trim();
            string state = this.txtState.Text.Trim();
            string zipcode = this.txtZipcode.Text.Trim();

            if (city.Length == 0 && state.Length == 0 && zipcode.Length == 0)
            {
                System.Windows.Forms.MessageBox.Show(this,
                    "Please enter a City and State or a ZIP code.", "Weather",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);

                return;
            }
            else if (zipcode.Length == 0)
            {
                if (city.Length == 0 || state.Length == 0)
                {
                    System.Windows.Forms.MessageBox.Show(this,
                        "If you are not entering a ZIP code you must enter the city and state.", "Weather",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Exclamation);

                    return;
                }
            }

            this.spinningProgress1.Visible = true;
            this.spinningProgress1.AutoIncrement = true;
            this._error = false;
            try
            {
                // begin weather call
                this._weather.GetWeatherCSZAsync(city, state, zipcode);
            }
            catch (System.Exception ex)
            {
                garsaTra.Logging.Log.Error("Get Weather CSZ: {0}", ex.Message);
            }
        }

        private void SearchComplete()
        {
            this.spinningProgress1.Visible = false;
            this.spinningProgress1.AutoIncrement = false;

            if (!this._error)
            {
                System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(this._forecast);

                System.Xml.XmlNode node = xdoc.SelectSingleNode("/weather/FORECAST");
                if (node != null)
                {
                    garsaTra.Controls.Weather.WeatherSettings.LocationID = node.Attributes["LOCATIONID"].Value;
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(this,
                        "Unable to locate weather information.\r\nPlease try another location.", "Weather",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(this,
                    "Unable to connect to the weather service at this time.\r\nPlease try again later.", "Weather",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container ();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (LocationSearch));
            this.btnSearch = new System.Windows.Forms.Button ();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider (this.components);
            this.btnCancel = new System.Windows.Forms.Button ();
            this.label5 = new System.Windows.Forms.Label ();
            this.label4 = new System.Windows.Forms.Label ();
            this.txtCity = new System.Windows.Forms.TextBox ();
            this.label1 = new System.Windows.Forms.Label ();
            this.label3 = new System.Windows.Forms.Label ();
            this.txtZipcode = new System.Windows.Forms.TextBox ();
            this.spinningProgress1 = new CircularProgress.SpinningProgress.SpinningProgress ();
            this.label2 = new System.Windows.Forms.Label ();
            this.txtState = new System.Windows.Forms.TextBox ();
            this.label6 = new System.Windows.Forms.Label ();
            ( (System.ComponentModel.ISupportInitialize)( this.errorProvider1 ) ).BeginInit ();
            this.SuspendLayout ();
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.btnSearch.Location = new System.Drawing.Point (322, 192);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size (75, 23);
            this.btnSearch.TabIndex = 8;
            this.btnSearch.Text = "&Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler (this.btnSearch_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point (403, 192);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size (75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point (9, 197);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size (281, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "Weather is available for U.S. and Canadian locations only.";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font ("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ));
            this.label4.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.label4.Location = new System.Drawing.Point (8, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size (276, 23);
            this.label4.TabIndex = 11;
            this.label4.Text = "Enter a city and a state/province ...";
            // 
            // txtCity
            // 
            this.txtCity.Location = new System.Drawing.Point (42, 52);
            this.txtCity.Name = "txtCity";
            this.txtCity.Size = new System.Drawing.Size (177, 20);
            this.txtCity.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point (9, 55);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size (27, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "City:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point (9, 126);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size (79, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "U.S. ZIP Code:";
            // 
            // txtZipcode
            // 
            this.txtZipcode.Location = new System.Drawing.Point (97, 123);
            this.txtZipcode.Name = "txtZipcode";
            this.txtZipcode.Size = new System.Drawing.Size (88, 20);
            this.txtZipcode.TabIndex = 6;
            // 
            // spinningProgress1
            // 
            this.spinningProgress1.AutoIncrement = false;
            this.spinningProgress1.AutoIncrementFrequency = 100;
            this.spinningProgress1.BackColor = System.Drawing.Color.Transparent;
            this.spinningProgress1.Location = new System.Drawing.Point (430, 52);
            this.spinningProgress1.Margin = new System.Windows.Forms.Padding (48, 22, 48, 22);
            this.spinningProgress1.Name = "spinningProgress1";
            this.spinningProgress1.Size = new System.Drawing.Size (48, 48);
            this.spinningProgress1.TabIndex = 10;
            this.spinningProgress1.TransistionSegment = 2;
            this.spinningProgress1.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point (225, 55);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size (82, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "State/Province:";
            // 
            // txtState
            // 
            this.txtState.Location = new System.Drawing.Point (313, 52);
            this.txtState.Name = "txtState";
            this.txtState.Size = new System.Drawing.Size (51, 20);
            this.txtState.TabIndex = 3;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font ("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ));
            this.label6.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.label6.Location = new System.Drawing.Point (8, 92);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size (164, 23);
            this.label6.TabIndex = 4;
            this.label6.Text = "... or a U.S. ZIP code";
            // 
            // LocationSearch
            // 
            this.AcceptButton = this.btnSearch;
            this.AutoScaleDimensions = new System.Drawing.SizeF (96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size (490, 228);
            this.Controls.Add (this.label6);
            this.Controls.Add (this.txtCity);
            this.Controls.Add (this.label1);
            this.Controls.Add (this.label3);
            this.Controls.Add (this.txtZipcode);
            this.Controls.Add (this.spinningProgress1);
            this.Controls.Add (this.label2);
            this.Controls.Add (this.txtState);
            this.Controls.Add (this.label4);
            this.Controls.Add (this.label5);
            this.Controls.Add (this.btnCancel);
            this.Controls.Add (this.btnSearch);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ( (System.Drawing.Icon)( resources.GetObject ("$this.Icon") ) );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LocationSearch";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Choose Location";
            ( (System.ComponentModel.ISupportInitialize)( this.errorProvider1 ) ).EndInit ();
            this.ResumeLayout (false);
            this.PerformLayout ();
        }
        #endregion
    }
}
