/*
 * Carries received bytes as a List<byte>. The byte[] constructor copies the bytes, while the List
 * constructor keeps the caller's list. ReceiveArray builds a new array on each call. ReceiveText
 * decodes the bytes as ASCII, and returns "" only when a null list was passed in.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GW3_Program_Loader
{
	public class SerialEventArgs : EventArgs
	{
		List<byte> m_ReceiveData;

		public SerialEventArgs()
		{
			m_ReceiveData = new List<byte>();
		}
		public SerialEventArgs(List<byte> ReceiveData)
		{
			m_ReceiveData = ReceiveData;
		}
		public SerialEventArgs(byte[] ReceiveDatas)
		{
			m_ReceiveData = new List<byte>(ReceiveDatas);
		}
		public List<byte> ReceiveData { get { return m_ReceiveData; } }
		public byte[] ReceiveArray { get { return m_ReceiveData.ToArray(); } }
		public String ReceiveText
		{
			get
			{
				if (m_ReceiveData != null)
					return Encoding.ASCII.GetString(m_ReceiveData.ToArray());
				else
					return "";
			}
		}
	} // class SerialEventArgs
} // namespace GW3_Program_Loader
