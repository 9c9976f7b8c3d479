/*
 * Reports a web service call's result code and response, plus progress messages.
 */
using System;

namespace RalsaTix.Net {

	public interface WebServiceDelegate {
		void WebServiceCallCompleted(int responseCode, String response);
		void WebServiceUpdateStatus(String message);
	}
}
