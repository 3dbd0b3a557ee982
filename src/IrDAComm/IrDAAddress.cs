using System;

namespace IrDAComm
{
	/// <summary>
	/// An IrDA device's 4-byte id.
	/// </summary>
	public class IrDAAddress
	{
		byte[] m_Address;

		public IrDAAddress(byte[] Address)
		{
			m_Address = Address;
		}

		public byte[] ToByteArray()
		{
			return m_Address;
		}
	} // class IrDAAddress
} // namespace IrDAComm
