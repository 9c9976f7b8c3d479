/*
 * Declares the callback signature for a key press carrying KeyPressedArgs.
 */
namespace RalsaTix.Controls {
	public delegate void KeyPressedHandler(object sender, KeyPressedArgs e);
}
