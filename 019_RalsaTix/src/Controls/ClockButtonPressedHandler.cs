/*
 * Declares the callback signature for a clock button press carrying ClockButtonPressedArgs.
 */
namespace RalsaTix.Controls {
	public delegate void ClockButtonPressedHandler(object sender, ClockButtonPressedArgs e);
}
