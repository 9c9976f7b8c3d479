/*
 * Appends timestamped lines, each tagged with a kind letter, to a log file under the common
 * application data folder, and echoes each line to the console. A subclass must call Setup with a
 * file name first. Until it does, the path is empty and every file write fails silently inside its
 * catch block. Before each append, a file over the size cap is cut down to about its last seven
 * megabytes. GetEndOfLog reads the end of the file back as characters.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;

namespace Common
{
	public class LogFile
	{
		/// <summary>
		/// Size cap in bytes, checked before every append.
		/// </summary>
		private const int _maxLength = 10485760; //10 Megs
		private string _path = "";

		public LogFile()
		{
		}
  
		/// <summary>
		/// If creating the folder throws, _path stays empty, so later file writes do nothing.
		/// </summary>
		protected void Setup(string filename)
		{
			try {
				string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo", "Logs");
				Directory.CreateDirectory(logPath);
				_path = Path.Combine(logPath, filename);
			}
			catch (Exception) {
			}
		}
        
		public void WriteSeparator()
		{
			this.Info("------------------------------------------------------------");
		}
  
		private void ShrinkFile(long fileSize)
		{
			// First, save the log file
			string tmpPath = Path.GetTempFileName();
			// GetTempFileName creates an empty file. It is deleted so that File.Copy, which
			// refuses to overwrite by default, can use the name.
			File.Delete(tmpPath);
			File.Copy(_path, tmpPath);
			
			// From the stuff that we just backed up, copy the final 7 megs back
			// into the log file itself.
			StreamReader backupStream = new StreamReader(tmpPath, true);
			StreamWriter logStream = new StreamWriter(_path, false); // always use Encoding.UTF8
			
			int sevenMegs = 1024 * 1024 * 7;
			int total = 0;
			int readSize = 1024 * 100; // 100k reads
			char[] buff = new char[readSize];
			
			// Skips ahead in 100k-character reads until about fileSize minus seven megabytes has
			// passed. For example, a 10.5 MB file skips about 3.5 MB before copying.
			while (total < fileSize - sevenMegs)
			{
				int count = backupStream.Read(buff, 0, readSize);
				total += readSize;
				if (count == 0)
					break;
			}
			
			total = 0;
			int temp;
			// Copies whatever remains in the backup into the truncated log. The loop ends when
			// Read returns 0 at end of file.
			do
			{
				temp = backupStream.Read(buff, 0, readSize);
				logStream.Write(buff, 0, temp);
				total += temp;
			}
			while (temp != 0);
			
			logStream.Close();
			backupStream.Close();
		}
  
		private void Add(string msg, char kind)
		{
			DateTime now = DateTime.Now;
			// Produces yyyy-MM-dd HH:mm:ss in local time, a tab, the kind letter in brackets, a
			// tab, then the message.
			string entry = String.Format("{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}\t[{6}]\t{7}",
					now.Year, now.Month, now.Day,
					now.Hour, now.Minute, now.Second,
					kind,
					msg);
					   
			Console.WriteLine(entry);
			
			try
			{
				// The size check runs before the append, so the file can pass the cap by one entry
				// until the next write shrinks it.
				FileInfo info = new FileInfo(_path);
				if (info.Length > _maxLength)
					this.ShrinkFile(info.Length);
			}
			catch (Exception) // file hasn't been created yet 
			{
			}
			
			try
			{
				// The file is opened in append mode and closed for each entry, so no handle stays
				// open between calls.
				StreamWriter writer = new StreamWriter(_path, true); // always use Encoding.UTF8
				writer.WriteLine(entry);
				writer.Flush();
				writer.Close();
			}
			catch (Exception) {
			}
		}
  
		/// <summary>
		/// Returns up to length characters from the end of the file, the text "no file" if the file
		/// is absent, or null if reading throws. It first skips fileSize minus length characters in
		/// 1024-character reads, then fills the tail buffer. For example, a 5000-byte file read
		/// with length 1000 skips 4000 and reads 1000.
		/// </summary>
		public char[] GetEndOfLog(int length)
		{
			char[] buf = null;
			FileStream stream = null;
			
			try
			{
				if (File.Exists(_path) == false)
				{
					buf = "no file".ToCharArray();
				}
				else
				{
					stream = File.Open(_path, FileMode.Open);
					using (StreamReader freader = new StreamReader(stream))
					{
						long csize = length;
						long fileSize = stream.Length;
						if (fileSize < csize)
							csize = fileSize;
						
						long npass = fileSize - csize;
						long total = 0;
						int buffsize = 1024;
						char[] skipBuffer = new char[buffsize];
						
						while (total < npass)
						{
							long togo = npass - total;
							if (togo > skipBuffer.Length)
								togo = skipBuffer.Length;
							
							int count = freader.Read(skipBuffer, 0, (int)(togo));
							total += count;
							
							if (count == 0)
								break;
						}
						
						char[] tail = new char[csize];
						total = 0;
						while (total < tail.Length)
						{
							long togo = tail.Length - total;
							int count = freader.Read(tail, (int)(total), (int)(togo));
							total += count;
							
							if (count == 0)
								break;
						}
						
						freader.Close();
						buf = tail;
					}
				}
			}
			catch (Exception) {
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
			
			return buf;
		}
  
		public void Info(string msg)
		{
			this.Add(msg, 'I'); // info
		}
        
		public void Error(string msg)
		{
			this.Add(msg, 'E'); // error
		}
		public void Exception(Exception exception)
		{
			this.Add(exception.ToString(), 'E'); // error
		}
        
		public void Warning(string msg)
		{
			this.Add(msg, 'W'); // warning
		}
  
		public void Verbose(string msg)
		{
			this.Add(msg, 'V'); // verbose
		}
	}
}
