/*
 * Receives the sender and the DateTime picked by a date-time picker.
 */
using System;

namespace RalsaTix.Forms {
	public interface DateTimePickerDelegate {
		void OnDateTimePicked(object sender, DateTime dateTime);
	}
}
