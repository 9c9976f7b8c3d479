namespace RalsaTix.Net.XmlParsers
{
	/// <summary>
	/// <para>Interface for associating a SAX event with a document
	/// location.  A locator object will return valid results only during
	/// calls to DocumentHandler methods; at any other time, the
	/// results are unpredictable.  If information is not available,
	/// methods will return -1.</para>
	/// </summary>
	/// 
	public class Locator 
	{
		private int lineNumber;
		private int columnNumber;
		
		/// <summary>
		/// Both values start at 0, not -1, so the getters return 0 until a setter is called.
		/// </summary>
		public Locator() 
		{
			lineNumber = 0;
			columnNumber = 0;
		}
		
		/// <summary>
		/// <para>If called, sets the line number. </para>
		/// </summary>
		/// 
		public int LineNumber
		{
			// This property is write-only. Reads go through getLineNumber.
			set
			{
				lineNumber = value;
			}
		}
		
		/// <summary>
		/// <para>If called, sets the column number. </para>
		/// </summary>
		/// 
		public int ColumnNumber
		{
			// This property is write-only. Reads go through getColumnNumber.
			set
			{
				columnNumber = value;
			}
		}
		
		/// <summary>
		/// <para>Get the line number.
		/// It is the line number of the end of the text.
		/// The first line is designed line 1. </para>
		/// <para><b>Returns:</b>
		/// The line number, starting from 1, if known. -1 otherwise.
		/// </para>
		/// </summary>
		/// 
		public int getLineNumber() 
		{
			return lineNumber;
		}

		
		/// <summary>
		/// <para>Get the column number.
		/// It is the line number of the end of the text.
		/// The first column in a line is designed column 1. </para>
		/// <para><b>Returns:</b>
		/// The column number, starting from 1, if known. -1 otherwise.
		/// </para>
		/// </summary>
		/// 
		public int getColumnNumber() 
		{
			// Returns the last value set, or 0 if none was set.
			return columnNumber;
		}
				
	}
}
