/*
 * Downloads a URL into a local file, either on the caller's thread or on a background thread.
 * While reading, it reports a percentage of the expected size to a delegate and finally reports
 * success or failure. Each callback is tagged with the module Guid. A failed or cancelled download
 * deletes the partly written file.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace SyncCenter
{
	public class FileFetcher
	{
		/// <summary>
		/// Receives the progress and completion callbacks, each passed _moduleGuid.
		/// </summary>
		IFileFetcherDelegate _delegate;
		string _fileUrl;
		string _filePath;
		/// <summary>
		/// Expected byte count, used only as the denominator of the progress percentage.
		/// </summary>
		int _fileSize;
		/// <summary>
		/// Set by Cancel and checked once per chunk in the read loop; when set, the loop ends and
		/// the fetch counts as failed.
		/// </summary>
		bool _cancel;
		Guid _moduleGuid;

		public void Cancel()
		{
			_cancel = true;
		}

		public FileFetcher(Guid moduleGuid, IFileFetcherDelegate fetchDelegate, string fileUrl, string filePath, int fileSize)
		{
			_moduleGuid = moduleGuid;
			_delegate = fetchDelegate;
			_fileUrl = fileUrl;
			_filePath = filePath;
			_fileSize = fileSize;
		}

		/// <summary>
		/// Callbacks then run on the new background thread, which does not keep the process alive
		/// on exit.
		/// </summary>
		public void FetchAsync()
		{
			Thread thread = new Thread(() =>
			                           	{
			                           		BeginFetch();
			                           	});
			
			thread.Name = "FetchThread";
			thread.IsBackground = true;
			thread.Start();
		}
		
		public void FetchSync()
		{
			BeginFetch();
		}

		void BeginFetch()
		{
			LogFile.Instance.Info("FileFetcher: " + _fileUrl + ", " + _filePath + ", " + _fileSize);
			
			if (!File.Exists(Path.GetDirectoryName(_filePath)))
				Directory.CreateDirectory(Path.GetDirectoryName(_filePath));

			bool success = true;
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(_filePath, FileMode.Create);
				
				HttpWebRequest request = WebRequest.Create(_fileUrl) as HttpWebRequest;
				request.Timeout = 10*1000; // 10 seconds
				request.AllowWriteStreamBuffering = false;
				using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
				{

					Stream responseStream = response.GetResponseStream();
					byte[] buffer = new byte[64000];
					int read = responseStream.Read(buffer, 0, buffer.Length);
					int totalRead = 0;
					
					while (read > 0)
					{
						fileStream.Write(buffer, 0, read);
						read = responseStream.Read(buffer, 0, buffer.Length);
						totalRead += read;
						
						if (_cancel)
						{
							success = false;
							break;
						}
						else
						{
							// Percentage of _fileSize received, capped at 100: with _fileSize
							// 128000 and totalRead 64000 this gives 50.
							float step = ((float) totalRead) / ((float) _fileSize) * 100.0f;
							_delegate.FileFetcherUpdateStatus(_moduleGuid, Math.Min((int)step, 100));
						}
					}
					
					responseStream.Close();
					response.Close();
				}
			}
			catch (Exception e)
			{
				LogFile.Instance.Exception(e);
				success = false;
			}
			finally
			{
				if (fileStream != null)
					fileStream.Close();
			}
			
			// Removing the partial file leaves at _filePath only a download that ran to the end; a
			// delete error is only logged.
			if (!success)
			{
				try
				{
					File.Delete(_filePath);
				}
				catch (Exception e)
				{
					LogFile.Instance.Exception(e);
				}
			}
			
			// Reached after the stream is closed on success, error and cancel alike.
			_delegate.FileFetcherCompleted(_moduleGuid, success);
		}
	}
}
