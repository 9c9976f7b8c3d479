/*
 * Numeric keypad keys; Zero is 10 because None holds 0, then Clear and Enter.
 */
namespace RalsaTix.Controls {
	public enum NumKey {
		None = 0,
		One = 1,
		Two = 2,
		Three = 3,
		Four = 4,
		Five = 5,
		Six = 6,
		Seven = 7,
		Eight = 8,
		Nine = 9,
		Zero = 10,
		Clear = 11,
		Enter = 12
	}
}
