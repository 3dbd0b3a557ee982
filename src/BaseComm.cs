using System;
using System.Text;
using System.IO.Ports;
using Microsoft.Win32;
using System.Management;

namespace GW3_Program_Loader
{
	/// <summary>
	/// Shared control-byte constants and hex formatting for the communication classes.
	/// </summary>
	public abstract class BaseComm
	{
		// SIGNAL ASCII CODE 
		public const byte bNULL = 0x00;
		public const byte bSTX = 0x02;
		public const byte bETX = 0x03;
		public const byte bETB = 0x17;
		public const byte bEOT = 0x04;
		public const byte bACK = 0x06;
		public const byte bNAK = 0x15;
		public const byte bCR = 0x0D;
		public const byte bLF = 0x0A;
		public const byte bSUB = 0x1A;

		// SIGNAL ASCII CODE 
		public const char cNULL = '\x00';
		public const char cSTX = '\x02';
		public const char cETX = '\x03';
		public const char cETB = '\x17';
		public const char cEOT = '\x04';
		public const char cACK = '\x06';
		public const char cNAK = '\x15';
		public const char cCR = '\x0D';
		public const char cLF = '\n';
		public const char cSUB = '\x1A';

		/// <summary>
		/// 수신한 데이타(byte[])을 사람이 확인 할 수 있는 문자열로 반환.
		/// </summary>
		/// <param name="RxDatas">수신 Data</param>
		/// <param name="RxSize">수신 Data Size</param>
		/// <returns></returns>
		public static string ConvertRecvText(byte[] RxDatas, int RxSize)
		{
			StringBuilder text = new StringBuilder("");
			for (int i = 0; i < RxSize; i++)
			{
				text.Append("[" + BitConverter.ToString(RxDatas, i, 1) + "]");
			}
			return text.ToString();
		} // ConvertRecvText
	} // class BaseComm
} // namespace GW3_Program_Loader
