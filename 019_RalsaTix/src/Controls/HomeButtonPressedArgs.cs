/*
 * Event data carrying the index of the home button that was pressed.
 */
using System;

namespace RalsaTix.Controls
{
	public class HomeButtonPressedArgs : System.EventArgs
	{
		public int ButtonIndex;
		
		public HomeButtonPressedArgs(int index)
		{
			ButtonIndex = index;
		}
	}
}
