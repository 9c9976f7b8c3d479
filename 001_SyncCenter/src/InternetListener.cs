/*
 * Turns the system's network-availability change notifications into ConnectEvent and
 * DisconnectEvent, while Connected queries the current state directly. Start subscribes and Stop
 * unsubscribes, and _isStarted keeps repeated calls from adding or removing the handler twice.
 */
using System;
using System.Net.NetworkInformation;

namespace SyncCenter
{
	public class InternetListener
	{
		public bool Connected
		{
			get
			{
				return NetworkInterface.GetIsNetworkAvailable();
			}
		}

		private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
		{
			if (e.IsAvailable)
			{
				OnConnectEvent(new EventArgs());
			}
			else
			{
				OnDisconnectEvent(new EventArgs());
			}
		}

		bool _isStarted = false;
		
		public void Start()
		{
			if (_isStarted)
				return;
			
			_isStarted = true;
			NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);
		}
		
		public void Stop()
		{
			if (!_isStarted)
				return;
			
			_isStarted = false;
			// A new delegate instance still removes the handler added in Start, since delegates
			// with the same target and method compare equal.
			NetworkChange.NetworkAvailabilityChanged -= new NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);
		}
		
		public event EventHandler ConnectEvent;
		protected virtual void OnConnectEvent(EventArgs e)
		{
			if (ConnectEvent != null)
				ConnectEvent(this, e);
		}
		
		public event EventHandler DisconnectEvent;
		protected virtual void OnDisconnectEvent(EventArgs e)
		{
			if (DisconnectEvent != null)
				DisconnectEvent(this, e);
		}
	}
	
}
