/*
 * Wraps a USB HID device reached through Module1 native helpers and identified by hexadecimal
 * vendor and product strings. getDevice parses those strings, gets the native handler and
 * registers two native callbacks built from onInsDel_ and onRemDel_, so those delegates must be
 * assigned before it runs. The report-length properties read device_, so they depend on getDevice
 * having set it. Insert and remove notifications reach subscribers through the OnInserted and
 * OnRemoved events, and both Dispose paths end in DestroyNative.
 */
namespace garsaTra
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;
	using garsaTra.Internal;

	public partial class HID : IDisposable
	{
		public delegate void OnDeviceChange_delegate();

		private string logPath_;

		private string vendor_;

		private string product_;

		private unsafe _iobuf* logWriter_;

		private bool connected_;

		private int ioTimeOutMS_;

		private unsafe USBHandler* device_;

		private HIDLogger autoLogger_;

		private unsafe DeviceChangeNativeCallback* onInserted_;

		private unsafe DeviceChangeNativeCallback* onRemoved_;

		private DeviceChangeCallbackDelegate onInsDel_;

		private DeviceChangeCallbackDelegate onRemDel_;

		private OnDeviceChange_delegate onInsertedHandler_;

		private OnDeviceChange_delegate onRemovedHandler_;

		private unsafe void getDevice()
		{
			// Base-16 parse: for example "04D8" gives 1240. A non-hex string, or a value above
			// FFFF, throws before any native call is made.
			ushort vendorID = Convert.ToUInt16(vendor_, 16);
			ushort productID = Convert.ToUInt16(product_, 16);
			device_ = Module1.getUSBHandler(vendorID, productID);
			DeviceChangeNativeCallback* deviceChangeNativeCallback;
			checked
			{
				// Allocates a 24-byte block. If initCB throws, flag stays false and the finally
				// block frees the block. A null allocation just yields a null callback.
				DeviceChangeNativeCallback* ptr = (DeviceChangeNativeCallback*)Module1.@new(24ul);
				bool flag = false;
				try
				{
					DeviceChangeNativeCallback* result;
					if (ptr != null)
					{
						result = Module1.initCB(ptr, onInsDel_);
						flag = true;
					}
					else
					{
						result = null;
						flag = true;
					}
					deviceChangeNativeCallback = result;
				}
				finally
				{
					if (!flag)
					{
						Module1.delete(ptr);
					}
				}
			}
			onInserted_ = deviceChangeNativeCallback;
			DeviceChangeNativeCallback* deviceChangeNativeCallback2;
			checked
			{
				// Uses the same allocate, initialise or free pattern as above, this time wrapping
				// the removal delegate.
				DeviceChangeNativeCallback* ptr = (DeviceChangeNativeCallback*)Module1.@new(24ul);
				bool flag2 = false;
				try
				{
					DeviceChangeNativeCallback* result2;
					if (ptr != null)
					{
						result2 = Module1.initCB(ptr, onRemDel_);
						flag2 = true;
					}
					else
					{
						result2 = null;
						flag2 = true;
					}
					deviceChangeNativeCallback2 = result2;
				}
				finally
				{
					if (!flag2)
					{
						Module1.delete(ptr);
					}
				}
			}
			onRemoved_ = deviceChangeNativeCallback2;
			// Both callbacks are attached to the handler only after both have been built.
			Module1.set_OnInserted(device_, onInserted_);
			Module1.set_OnRemoved(device_, onRemoved_);
		}

		private void FinalizeNative()
		{
			this.DestroyNative();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Write(byte[] buffer)
		{
			return this.Write(0, buffer);
		}

		public byte[] Read()
		{
			return this.Read(0);
		}

		/// <summary>
		/// Copies every byte after index 0, so {00, AA, BB} gives {AA, BB}. An empty or one-byte
		/// buffer gives an empty array.
		/// </summary>
		public byte[] RemoveByteZero(byte[] buffer)
		{
			int length = buffer.Length - 1;
			if (length <= 0)
			{
				length = 0;
			}
			byte[] array = new byte[length];
			for (int i = 0; i < length; i++)
			{
				array[i] = buffer[i + 1];
			}
			return array;
		}

		public unsafe short InputReportByteLength
		{
			get
			{
				// Reads device_, so getDevice must have run first. The native length is narrowed
				// to short.
				return (short)Module1.getInputReportByteLength(this.device_);
			}
		}

		public unsafe short OutputReportByteLength
		{
			get
			{
				return (short)Module1.getOutputReportByteLength(this.device_);
			}
		}

		public int TimeOut
		{
			get
			{
				return this.ioTimeOutMS_;
			}
			set
			{
				// Stored in milliseconds with no range check.
				this.ioTimeOutMS_ = value;
			}
		}

		public event OnDeviceChange_delegate OnInserted
		{
			// Synchronized locks on this instance, so concurrent subscribes and unsubscribes
			// cannot overwrite each other's result.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onInsertedHandler_ = (OnDeviceChange_delegate)Delegate.Combine(this.onInsertedHandler_, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onInsertedHandler_ = (OnDeviceChange_delegate)Delegate.Remove(this.onInsertedHandler_, value);
			}
		}

		protected void raise_OnInserted()
		{
			// Copying to a local means a handler removed on another thread after the null check
			// cannot cause a call through null.
			OnDeviceChange_delegate handler = this.onInsertedHandler_;
			if (handler != null)
			{
				handler();
			}
		}

		public event OnDeviceChange_delegate OnRemoved
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onRemovedHandler_ = (OnDeviceChange_delegate)Delegate.Combine(this.onRemovedHandler_, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onRemovedHandler_ = (OnDeviceChange_delegate)Delegate.Remove(this.onRemovedHandler_, value);
			}
		}

		protected void raise_OnRemoved()
		{
			OnDeviceChange_delegate handler = this.onRemovedHandler_;
			if (handler != null)
			{
				handler();
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches do the same teardown, whether disposal is explicit or comes from the
			// finalizer.
			if (disposing)
			{
				this.DestroyNative();
			}
			else
			{
				this.DestroyNative();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			// Dispose(true) has already done the teardown, so the finalizer is skipped.
			GC.SuppressFinalize(this);
		}
	}
}
