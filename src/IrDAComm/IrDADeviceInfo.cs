using System;

namespace IrDAComm
{
	/// <summary>
	/// A device that IrDA discovery found in range.
	/// </summary>
	public class IrDADeviceInfo
	{
		IrDAAddress m_DeviceAddress;

		public IrDADeviceInfo(IrDAAddress DeviceAddress)
		{
			m_DeviceAddress = DeviceAddress;
		}

		public IrDAAddress DeviceAddress { get { return m_DeviceAddress; } }
	} // class IrDADeviceInfo
} // namespace IrDAComm
