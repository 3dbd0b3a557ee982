using System;
using System.IO.Ports;
using IrDAComm;
using System.Management;
using Microsoft.Win32;
using System.Collections.Generic;

namespace GW3_Program_Loader
{
	/// <summary>
	/// Wraps either a serial port or the IrDA link behind one interface; the port name "IrDA"
	/// selects the infrared path, any other name is treated as a COM port.
	/// </summary>
	public class RKComm : BaseComm
	{
		public enum PortType
		{
			Serial,
			IrDA
		}

		public event EventHandler<SerialEventArgs> OnComm;
		public event EventHandler<SerialEventArgs> OnConnect;
		public event EventHandler<SerialEventArgs> OnDisconnect;

		PortType m_Type = PortType.IrDA;
		string m_PortName = "IrDA";
		SerialPort m_Scomm;
		RkIrDAComm m_Icomm;
		int m_CycleTime = 500;

		/// <summary>
		/// Changing the name tears down the current transport and builds a new one, so event
		/// subscriptions on the old port are dropped and Open must be called again.
		/// </summary>
		public string PortName
		{
			get { return m_PortName; }
			set
			{
				if (m_PortName != value)
				{
					switch (m_Type)
					{
						case PortType.Serial:
							if (m_Scomm.IsOpen)
							{
								m_Scomm.Close();
							}
							m_Scomm.Dispose();
							break;
						case PortType.IrDA:
							m_Icomm.ScanStop();
							m_Icomm.Dispose();
							break;
					}
					m_PortName = value;
					if (m_PortName == "IrDA")
					{
						m_Type = PortType.IrDA;
					}
					else
					{
						m_Type = PortType.Serial;
					}
					Init();
				}
			}
		}

		public RKComm(string PortName, int CycleTime)
		{
			m_PortName = PortName;
			m_CycleTime = CycleTime;
			if (PortName == "IrDA")
			{
				m_Type = PortType.IrDA;
			}
			else
			{
				m_Type = PortType.Serial;
			}
			Init();
		}

		void Init()
		{
			switch (m_Type)
			{
				case PortType.Serial:
					// Fixed at 921600 baud, 8N1; the device side must use the same settings.
					m_Scomm = new SerialPort(m_PortName, 921600, Parity.None, 8, StopBits.One);
					m_Scomm.DataReceived += new SerialDataReceivedEventHandler(Serial_DataReceived);
					m_Scomm.PinChanged += new SerialPinChangedEventHandler(Serial_PinChanged);
					break;
				case PortType.IrDA:
					m_Icomm = new RkIrDAComm(m_CycleTime);
					m_Icomm.OnComm += new EventHandler<EventIrDAargs>(IrDA_OnComm);
					m_Icomm.OnConnect += new EventHandler<EventIrDAargs>(IrDA_OnConnect);
					m_Icomm.OnDisconnect += new EventHandler<EventIrDAargs>(IrDA_OnDisconnect);
					break;
			}
		} // Init()

		/// <summary>
		/// For IrDA this only starts scanning; data flows after Connect with a peer address.
		/// </summary>
		public void Open()
		{
			switch (m_Type)
			{
				case PortType.Serial:
					if (!m_Scomm.IsOpen)
					{
						m_Scomm.Open();
					}
					// PC USB PORT에 의해... Device가 Reset이 발생할수 있다.
					// 저장되어 있는 값이 설정 되므로... 제품 Revision 별로 기본 설정 값이 다르다.
					// ErrorMessage Event도 설정이 변경될 수 있으므로...
					m_Scomm.DtrEnable = true;
					m_Scomm.RtsEnable = true;
					break;
				case PortType.IrDA:
					m_Icomm.ScanStart();
					break;
			}
		}

		public void Close()
		{
			switch (m_Type)
			{
				case PortType.Serial:
					if (m_Scomm.IsOpen)
					{
						m_Scomm.Close();
					}
					break;
				case PortType.IrDA:
					m_Icomm.ScanStop();
					break;
			}
		}

		/// <summary>
		/// Ignored on a serial port.
		/// </summary>
		public void Connect(IrDAAddress PeerAddress)
		{
			if (m_Type == PortType.IrDA)
			{
				m_Icomm.ConnectPeer(PeerAddress);
			}
		}

		/// <summary>
		/// The text is logged even when the serial port is closed and nothing was sent.
		/// </summary>
		public void Send(string Data)
		{
			switch (m_Type)
			{
				case PortType.Serial:
					if (m_Scomm.IsOpen)
					{
						m_Scomm.Write(Data);
					}
					break;
				case PortType.IrDA:
					m_Icomm.Send(Data);
					break;
			}
			// Logged with a millisecond timestamp and the character count.
			BaseAppLog.Write("{0} SEND({1})> {2}\n", DateTime.Now.ToString("HH:mm:ss.fff"), Data.Length, Data);
		} // Send(...)

		public void Send(byte[] Data)
		{
			switch (m_Type)
			{
				case PortType.Serial:
					if (m_Scomm.IsOpen)
					{
						m_Scomm.Write(Data, 0, Data.Length);
					}
					break;
				case PortType.IrDA:
					m_Icomm.Send(Data);
					break;
			}
			BaseAppLog.Write("{0} SEND({1})> {2}\n", DateTime.Now.ToString("HH:mm:ss.fff"), Data.Length, ConvertRecvText(Data, Data.Length));
		}

		private void Serial_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			// It is possible that an event will be raised after a port has been closed, 
			// introducing the chance of race conditions and other unpredictable behavior. 
			// IF processing an event after a port has been closed is unacceptable, 
			// try calling the IsOpen method during event processing to see if the port has been closed since the event was generated.
			// When calling the Close method in any event handler, it is best to go through the same thread each time.

			switch (e.EventType)
			{
				case SerialData.Chars:
					// 수신된 buffer에서 현재 읽을 수 있는 Byte 수
					int BytesToRead = m_Scomm.BytesToRead;
					byte[] Data = new byte[BytesToRead];
					// 한번에 읽어 들인다.
					BytesToRead = m_Scomm.Read(Data, 0, BytesToRead);
					Array.Resize(ref Data, BytesToRead);
					// Copying the delegate first avoids a null call if the last subscriber leaves
					// between check and call.
					EventHandler<SerialEventArgs> handler = OnComm;
					if (handler != null)
					{
						handler(this, new SerialEventArgs(Data));
					}
					BaseAppLog.Write("{0} RECV({1})< {2}\n", DateTime.Now.ToString("HH:mm:ss.fff"), BytesToRead, ConvertRecvText(Data, BytesToRead));
					break;
			}
		}

		private void Serial_PinChanged(object sender, SerialPinChangedEventArgs e)
		{
			switch (e.EventType)
			{
				// DSR high is reported as connect, low as disconnect.
				case SerialPinChange.DsrChanged:
					if (m_Scomm.DsrHolding)
					{
						EventHandler<SerialEventArgs> handler = OnConnect;
						if (handler != null)
						{
							handler(this, new SerialEventArgs());
						}
					}
					else
					{
						EventHandler<SerialEventArgs> handler = OnDisconnect;
						if (handler != null)
						{
							handler(this, new SerialEventArgs());
						}
					}

					break;
			}
		}

		private void IrDA_OnConnect(object sender, EventIrDAargs e)
		{
			EventHandler<SerialEventArgs> handler = OnConnect;
			if (handler != null)
			{
				handler(this, new SerialEventArgs());
			}
		}

		private void IrDA_OnDisconnect(object sender, EventIrDAargs e)
		{
			EventHandler<SerialEventArgs> handler = OnDisconnect;
			if (handler != null)
			{
				handler(this, new SerialEventArgs());
			}
		}

		private void IrDA_OnComm(object sender, EventIrDAargs e)
		{
			EventHandler<SerialEventArgs> handler = OnComm;
			if (handler != null)
			{
				handler(this, new SerialEventArgs(e.RxBuff));
			}
			BaseAppLog.Write("{0} RECV({1})< {2}\n", DateTime.Now.ToString("HH:mm:ss.fff"), e.RxBuff.Length, ConvertRecvText(e.RxBuff, e.RxBuff.Length));
		}

		/// <summary>
		/// Finds COM names of USB devices whose WMI device path contains VIDPID, looking up each
		/// device's PortName under its registry Device Parameters key. Returns an empty array on
		/// any failure.
		/// </summary>
		public static String[] GetUsbSerials(String VIDPID)
		{
			List<string> PortNames = new List<string>();
			try
			{
				ManagementObjectSearcher search = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_USBControllerDevice");
				foreach (ManagementObject usb in search.Get())
				{
					// The dependent path is upper-cased, so VIDPID must be passed in upper case to
					// match.
					string Dependent = usb.GetPropertyValue("Dependent").ToString().ToUpper(); // ALL VID_XXXX&PID_XXXX 장치 목록. ?
					int Index = Dependent.IndexOf(VIDPID);
					if (Index != -1)
					{
						// Skips the VID/PID text plus one separator character to reach the
						// instance ID.
						string InstanceId = Dependent.Substring(Index + VIDPID.Length + 1);    //  vid=vid&pid=pid 총 길이는 12 + 1("\")
						// Drops the trailing quote character of the WMI path.
						InstanceId = InstanceId.Substring(0, InstanceId.Length - 1);  // "ARM USB Driver\" => "ARM USB Driver"

						String SubKey = String.Format(@"SYSTEM\CurrentControlSet\Enum\USB\{0}\{1}\Device Parameters", VIDPID, InstanceId);
						RegistryKey key = Registry.LocalMachine.OpenSubKey(SubKey);  // Registry에 Device Parameter Key검색하기.
						if (key != null)
						{
							string strPortName = (string)key.GetValue("PortName", ""); // Key중에 PortName 의 반환정보가 COM 명칭과 같음. 예) COM8
							if (strPortName != "")
							{
								PortNames.Add(strPortName);
							}
							key.Close();
						}
					}
				}
			}
			catch
			{ }
			return PortNames.ToArray();
		} // GetUsbSerials(String VIDPID)

		/// <summary>
		/// Returns "IrDA" if any infrared device exists, otherwise an empty string.
		/// </summary>
		public static String GetIrDA()
		{
			string PortName = "";
			ManagementObjectSearcher search = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_InfraredDevice");
			foreach (ManagementObject infrared in search.Get())
			{
				PortName = "IrDA";
				break;
			}
			return PortName;
		} // GetIrDA()
	} // class RKComm : BaseComm
} // namespace GW3_Program_Loader
