/*
 * Declares the callback signature for a home button press carrying HomeButtonPressedArgs.
 */
using OpenNETCF.Drawing;

namespace RalsaTix.Controls {
	public delegate void HomeButtonPressedHandler(object sender, HomeButtonPressedArgs e);
}
