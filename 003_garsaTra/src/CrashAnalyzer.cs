/*
 * Handles exceptions raised on a thread and at AppDomain level. Each handler logs a label and the
 * full exception text at Information level, then ProcessException shows the message and stack
 * trace in an error dialog when m_DisplayUI is true.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using garsaTra.Logging;

namespace garsaTra {
	public class CrashAnalyzer {
		/// <summary>
		/// Starts true, and nothing in this class changes it.
		/// </summary>
		static bool m_DisplayUI = true;

		public CrashAnalyzer() {
		}

		#region TEST THREAD AND UNHANDLED EXCEPTIONS
		public static void ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			garsaTra.Logging.Log.Information("Thread Exception");
			garsaTra.Logging.Log.Information(e.Exception.ToString());
			ProcessException(sender, e.Exception);
		}

		public static void UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			garsaTra.Logging.Log.Information("Unhandled Exception");
			garsaTra.Logging.Log.Information(e.ExceptionObject.ToString());
			ProcessException(sender, (Exception)e.ExceptionObject); 
		}

		private static void ProcessException(object sender, Exception e)
		{
			if (m_DisplayUI) {
				MessageBox.Show("Error:\r\n" + e.Message + "\r\n\r\nStack:\r\n" + e.StackTrace.ToString(), "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#endregion		

	} // CrashAnalyzer

} // namespace garsaTra
