/*
 * Provides a hex formatter for byte arrays and a Dispose pattern in which every teardown route
 * (Close, Dispose and the finalizer path) calls Module1.closeLog. The class keeps no instance
 * state.
 */
namespace garsaTra
{
	using System;
	using System.Text;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;

	public class HIDLogger : IDisposable
	{
		private void FinalizeNative()
		{
			Module1.closeLog();
		}

		private void DestroyNative()
		{
			Module1.closeLog();
		}

		public void Close()
		{
			Module1.closeLog();
		}

		public static string bytesToHex(byte[] bytes)
		{
			StringBuilder stringBuilder = new StringBuilder(16);
			int num = 0;
			int num2 = unchecked(bytes.Length - 1);
			for (int i = num; i <= num2; i = checked(i + 1))
			{
				// Writes two uppercase hex digits per byte, so {0A, FF} gives "0AFF". An empty
				// array gives an empty string.
				stringBuilder.AppendFormat("{0:X2}", bytes[i]);
			}
			return stringBuilder.ToString();
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.DestroyNative();
				return;
			}
			this.FinalizeNative();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
