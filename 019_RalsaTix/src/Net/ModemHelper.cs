/*
 * Opens and closes a connection through a ConnectionManager, handling the RAS entries used by
 * connection methods 2 and 3. Connect checks the matching entry first; Disconnect hangs up, drops
 * the connection, then deletes an entry for those methods.
 */
using System;
using OpenNETCF.Net;
using garsaTra.CF.Util;

namespace RalsaTix.Net {
	class ModemHelper {

		public void Connect(ConnectionManager connectionManager) {
			if (AppSettings.Instance.ConnectionMethod == 2) {
				CeRas.VerifyEntry("Generic IrDA");
			}
			if (AppSettings.Instance.ConnectionMethod == 3) {
				CeRas.VerifyEntry("Socket SDIO 56K Modem");
			}

			// A failed connect is logged and torn down through Disconnect instead of being
			// rethrown, so the caller sees no exception.
			try {
				connectionManager.Connect(true, ConnectionMode.AutoSelect);
			} catch (Exception e) {
				LogFile.Instance.AddInfo(e.Message);
				Disconnect(connectionManager);
			}
		}

		public void Disconnect(ConnectionManager connectionManager) {
			if (AppSettings.Instance.ConnectionMethod == 2 ||
				AppSettings.Instance.ConnectionMethod == 3) {
				CeRas.HangUpJobClockNET();
			}

			// RequestDisconnect is only sent while the manager reports Connected.
			if (connectionManager.Status == ConnectionStatus.Connected) {
				connectionManager.RequestDisconnect();
			}

			if (AppSettings.Instance.ConnectionMethod == 2 ||
				AppSettings.Instance.ConnectionMethod == 3) {
				CeRas.DeleteEntry("Cloud Service");
			}
		}

	}
}
