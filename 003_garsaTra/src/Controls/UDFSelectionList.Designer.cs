using garsaTra.DataLayer;

namespace garsaTra.Controls
{
	/// <summary>
	/// Summary description for UDFSelectionList.
	/// </summary>
	public class UDFSelectionList : garsaTra.Controls.SelectionList
	{
		private System.Guid _UDFGuid = System.Guid.Empty;
		private string _postfixString = string.Empty;
		private bool _showDataField = true;

		#region Properties

		/// <summary>
		/// Forces a bind.
		/// </summary>
		public void DataBind()
		{
            if (!DesignMode)
            {
                SetLabelText();

                garsaTra.UserDefinedFieldValues userDefinedFieldValues =
                    new garsaTra.UserDefinedFieldValues();
                userDefinedFieldValues.UserDefinedFieldGUID = this._UDFGuid;
                this.DataBind(userDefinedFieldValues, 
                    this._showDataField ? "DisplayName" : "Description", 
                    "UDFValuesGUID",
                    false);
            }
		}

        private void SetLabelText()
        {
            // only set the label once a user defined field has been chosen
            if (this._UDFGuid != System.Guid.Empty)
            {
                using (garsaTra.UserDefinedField field = new garsaTra.UserDefinedField())
                {
                    field.Load(this._UDFGuid);
                    if (this.LabelText.Length == 0 || this.LabelText == "label1")
                        this.LabelText = field.DisplayName.Trim() + this._postfixString;
                }
            }
        }

        [System.ComponentModel.Category("Data")]
        [System.ComponentModel.Description("Show data field in display.")]
        public bool ShowDataField
        {
            get
            {
                return this._showDataField;
            }
            set
            {
                this._showDataField = value;
            }
        }

		/// <summary>
		/// Read-Write the user defined field the list is pulled from.
        /// This will force a databind.
        /// </summary>
		[System.ComponentModel.Category("Data")]
        [System.ComponentModel.Description("User Defined Field GUID for control to use to pull list elements.")]
		public System.Guid UserDefinedFieldGUID
		{
			set
			{
				this._UDFGuid = value;
				this.DataBind();
			}
			get
			{
				return this._UDFGuid;
			}
		}

        [System.ComponentModel.Description("User Defined Field Label Postfix string.")]
        [System.ComponentModel.Category("Data")]
        public string PostfixString
        {
            get
            {
                return this._postfixString;
            }
            set
            {
                this._postfixString = value;
                this.SetLabelText();
            }
        }

        public string SelectedUserDefinedFieldData
        {
            get
            {
                string data = string.Empty;
                try
                {
                    System.Data.DataRow[] rows = this.Entity.DataTable.Select(
                        string.Format("UDFValuesGUID = '{0}'", this.SelectedEntityGUID));

                    if (rows != null && rows.GetLength(0) > 0)
                    {
                        data = ((udfDataSet.UDFValuesRow)rows[0]).Data;
                    }
                }
                catch
                {
                    // issue getting data from table, never went through 
                    // binding, no selected item, null binding or now published UDFGUID
                }

                return data;
            }
            set
            {
                try
                {
                    System.Data.DataRow[] rows = this.Entity.DataTable.Select(
                        string.Format("UDFValuesData = '{0}'", (value ?? string.Empty).Replace("'", "''")));

                    if (rows != null && rows.GetLength(0) > 0)
                    {
                        this.SetSelectedEntityGUID(((udfDataSet.UDFValuesRow)rows[0]).UDFValuesGUID, false, "Visible");
                    }
                }
                catch
                {
                    // issue getting/selecting data from table, never went through 
                    // binding, no selected item, null binding or now published UDFGUID
                }
            }
        }

		#endregion Properties

		public UDFSelectionList()
		{
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UDFSelectionList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "UDFSelectionList";
            this.ResumeLayout(false);

		}
		#endregion
	}
}
