/*
 * Logs text to one file through a shared static FileStream and StreamWriter, so Open must run
 * before any write and Close releases both. The Open overload that takes a folder creates the
 * folder if needed and then opens the file in append mode. Write and WriteLine pass text on to the
 * underscore methods only in DEBUG mode, which is the default. Every writer swallows its
 * exceptions, so writing with no open file produces no output and no error.
 */
using System;
using System.IO;
using System.Text;

namespace GW3_Program_Loader
{
	public abstract class BaseAppLog
	{
		/// <summary>
		/// Only DEBUG lets Write and WriteLine produce output, because the writers treat RELEASE
		/// the same as NON. Open and Close skip their work only for NON.
		/// </summary>
		public enum EnumLogMode
		{
			NON = 0,
			RELEASE = 1,
			DEBUG = 2
		}

		// Log File Name
		static string s_LogFileName = "";
		public static string LogFileName
		{
			set { s_LogFileName = value; }
			get { return s_LogFileName; }
		}

		// Log File
		static FileStream s_FileStream = null;
		static FileMode s_LogFileMode;

		// Log Stream
		static StreamWriter s_StreamWriter = null;

		// Log Mode
		static EnumLogMode s_LogMode = EnumLogMode.DEBUG;
		public static EnumLogMode LogMode
		{
			set { s_LogMode = value; }
			get { return s_LogMode; }
		}
		public static void Open(string OutputPath, string LogFileName)
		{
			if (!Directory.Exists(OutputPath))
			{
				Directory.CreateDirectory(OutputPath);
			}

			string LogFile = Path.Combine(OutputPath, LogFileName);
			// Append mode keeps earlier log content and creates the file if it does not exist.
			Open(LogFile, System.IO.FileMode.Append);
		}

		public static void Open(string LogFileName, System.IO.FileMode LogFileMode)
		{
			// In NON mode no file is opened and the streams stay null. Later writes then throw
			// inside their catch blocks and write nothing, even if the mode is changed afterwards.
			if (s_LogMode == EnumLogMode.NON) return;


			s_LogFileName = LogFileName;
			s_LogFileMode = LogFileMode;
			s_FileStream = new FileStream(s_LogFileName, s_LogFileMode);
			s_StreamWriter = new StreamWriter(s_FileStream, Encoding.Default);
			s_StreamWriter.AutoFlush = true;
		}

		public static void Write(string LogText)
		{
			try
			{
				// 오류시 무시한다.
				switch (s_LogMode)
				{
					case EnumLogMode.NON: break;
					case EnumLogMode.RELEASE: break;
					default: _Write(LogText); break;
				}
			}
			catch { };
		}

		/// <summary>
		/// The underscore writers skip the mode check, so a caller can write in RELEASE mode by
		/// calling them directly.
		/// </summary>
		public static void _Write(string LogText)
		{
			try
			{
				s_StreamWriter.Write(LogText);
				s_FileStream.Flush();
			}
			catch { };
		}

		public static void Write(string Format, params object[] Args)
		{
			try
			{
				switch (s_LogMode)
				{
					case EnumLogMode.NON: break;
					case EnumLogMode.RELEASE: break;
					default: _Write(Format, Args); break;
				}
			}
			catch { };
		}

		public static void _Write(string Format, params object[] Args)
		{
			try
			{
				string LogText = string.Format(Format, Args);
				s_StreamWriter.Write(LogText);
				s_FileStream.Flush();
			}
			catch { };
		}


		public static void WriteLine(string LogText)
		{
			try
			{
				switch (s_LogMode)
				{
					case EnumLogMode.NON: break;
					case EnumLogMode.RELEASE: break;
					default: _WriteLine(LogText); break;
				}
			}
			catch
			{ // 오류는 무시한다.
			};
		}

		public static void _WriteLine(string LogText)
		{
			try
			{
				// The "G" format gives the short date and long time in the current culture. For
				// example, the text "start" is written as that timestamp in brackets, then a
				// space, then "start".
				s_StreamWriter.WriteLine("[{0:G}] {1}", DateTime.Now, LogText);
			}
			catch { };
		}

		public static void WriteLine(string Format, params object[] Args)
		{
			try
			{
				switch (s_LogMode)
				{
					case EnumLogMode.NON: break;
					case EnumLogMode.RELEASE: break;
					default: _WriteLine(Format, Args); break;
				}
			}
			catch
			{ // 오류는 무시한다.
			};
		}

		public static void _WriteLine(string Format, params object[] Args)
		{
			try
			{
				string LogText = string.Format(Format, Args);
				s_StreamWriter.WriteLine("[{0:G}] {1}", DateTime.Now, LogText);
			}
			catch { };
		}

		public static void Close()
		{
			try
			{
				// This check matches Open: in NON mode the streams were never created, so there is
				// nothing to close.
				if (s_LogMode == EnumLogMode.NON) return;

				s_StreamWriter.Close();
				s_FileStream.Close();
			}
			catch { };
		}
	} // class BaseAppLog
} // namespace GW3_Program_Loader
