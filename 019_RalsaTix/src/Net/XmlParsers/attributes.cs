using System.Collections;

namespace RalsaTix.Net.XmlParsers
{
	/// <summary>
	/// <para>Interface for a list of XML attributes. </para>
	/// </summary>
	public class Attributes
	{	
		/// <summary>
		/// Every item must be a SaxAttribute. The getters cast each entry and throw on anything
		/// else.
		/// </summary>
		public ArrayList attArray = new ArrayList();
		
		/// <summary>
		/// <para>Get the total number of attributes available in this list. </para>
		/// </summary>
		public int getLength()
		{
			return attArray.Count;
		}
		
		/// <summary>
		/// <para>Return the qName of an attribute at a specified index. </para>
		/// </summary>
		public string getQName(int index)
		{
			return ((SaxAttribute)attArray[index]).Name;
		}
		
		
		/// <summary>
		/// <para>Return the value of an attribute at a specified index. </para>
		/// </summary>
		public string getValue(int index)
		{
			return ((SaxAttribute)attArray[index]).Value;
		}

	
		/// <summary>
		/// <para>Trims the size of attribute array. </para>
		/// </summary>
		public Attributes TrimArray()
		{
			// Returns this so calls can be chained after the list is filled.
			attArray.TrimToSize();
			return this;
		}
	
		/// <summary>
		/// <para>Return the value of an attribute with the specified name. </para>
		/// </summary>
		public string getValue(string name)
		{
			// A linear scan with exact, case-sensitive name matching. With duplicate names the
			// first one wins, and a missing name gives null.
			int n =  attArray.Count;
			for (int i = 0; i < n; i++)
			{
				SaxAttribute s =((SaxAttribute)attArray[i]);
				if (s.Name == name)
				{
					return s.Value;					
				}				
			}
			return null;
		}
	}
}
