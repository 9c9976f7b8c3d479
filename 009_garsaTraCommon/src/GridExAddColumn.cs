using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

namespace garsaTra.Common
{
    /// <summary>
    /// Summary Description for GridExAddColumn
    /// </summary>
    public class GridExAddColumn
    {
        /// <summary>
        /// Settings for one grid column: key, caption, bound data member, width and column kind.
        /// </summary>
        private bool _isCheckBox;
        private bool _allowDrag;
        private string _key = string.Empty;
        private string _caption = string.Empty;
        private string _dataMember = string.Empty;
        /// <summary>
        /// -1 means no width was given; only the five-argument constructor sets one.
        /// </summary>
        private int _width = -1;
        

        //------------------------------------------
        // Constructors
        // -----------------------------------------

        /// <summary>
        /// Default Constructor
        /// </summary>
        public GridExAddColumn()
        {
            
        }

        /// <summary>
        /// Default Constructor        
        /// </summary>
        public GridExAddColumn(string Key, string Caption, string DataMember, int Width, bool IsCheckBox)
        {
            _key = Key;
            _caption = Caption;
            _dataMember = DataMember;
            _width = Width;
            _isCheckBox = IsCheckBox;
        }

        /// <summary>
        /// Default Constructor        
        /// </summary>
        public GridExAddColumn(string Key, string Caption, string DataMember)
        {
            _key = Key;
            _caption = Caption;
            _dataMember = DataMember;
            // This constructor leaves AllowDrag false and Width at -1.
            _isCheckBox = false;
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="Key">The unique name of this column</param>
        /// <param name="Caption">The column heading title</param>
        /// <param name="DataMember">The name of a present column in the Data Source (in this program, it will be one of the column names for the SelectedClocks datatable)</param>
        public GridExAddColumn(string Key, string Caption, string DataMember, bool AllowDrag)
        {
            _key = Key;
            _caption = Caption;
            _dataMember = DataMember;
            // This constructor leaves IsCheckBox false and Width at -1.
            _allowDrag = AllowDrag;
        }

        /// <summary>
        /// Key is stored as given; these setters do not check it is unique.
        /// </summary>
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        /// <summary>
        /// DataMember should name a column in the bound data source.
        /// </summary>
        public string DataMember
        {
            get { return _dataMember; }
            set { _dataMember = value; }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// We define this because some Pro425perties alternate which .NET definition object
        /// to Add()
        /// </summary>
        public bool IsCheckBox
        {
            get { return _isCheckBox; }
            set { _isCheckBox = value; }
        }


        public bool AllowDrag
        {
            get { return _allowDrag; }
            set { _allowDrag = value; }
        }
    } // GridExAddColumn
} // garsaTra.Common
