using System;

namespace IrDAComm
{
	/// <summary>
	/// Carries received bytes; connect and disconnect events pass an empty buffer.
	/// </summary>
	public class EventIrDAargs : EventArgs
	{
		byte[] m_RxBuff;

		public EventIrDAargs(byte[] RxBuff)
		{
			m_RxBuff = RxBuff;
		}

		public byte[] RxBuff { get { return m_RxBuff; } }
	} // class EventIrDAargs
} // namespace IrDAComm
