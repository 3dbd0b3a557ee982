using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace IrDAComm
{
	/// <summary>
	/// An IrCOMM link over Winsock's IrDA sockets. A background thread reads the link once
	/// ScanStart is called and raises OnComm with each block received.
	/// </summary>
	public class RkIrDAComm : IDisposable
	{
		const int AF_IRDA = 26;
		const int SOCK_STREAM = 1;
		const int SOL_IRLMP = 0xFF;
		const int IRLMP_ENUMDEVICES = 0x10;
		const int SOL_SOCKET = 0xFFFF;
		const int SO_RCVTIMEO = 0x1006;
		const int WSAETIMEDOUT = 10060;
		// DEVICELIST: a 4-byte count, then IRDA_DEVICE_INFO entries of id[4], name[22],
		// hints1, hints2 and charset.
		const int DeviceInfoSize = 29;
		const int MaxDevices = 8;
		static readonly IntPtr INVALID_SOCKET = new IntPtr(-1);

		[DllImport("ws2_32.dll")]
		static extern int WSAStartup(ushort wVersionRequested, byte[] lpWSAData);
		[DllImport("ws2_32.dll")]
		static extern IntPtr socket(int af, int type, int protocol);
		[DllImport("ws2_32.dll")]
		static extern int getsockopt(IntPtr s, int level, int optname, byte[] optval, ref int optlen);
		[DllImport("ws2_32.dll")]
		static extern int setsockopt(IntPtr s, int level, int optname, ref int optval, int optlen);
		[DllImport("ws2_32.dll")]
		static extern int connect(IntPtr s, byte[] name, int namelen);
		[DllImport("ws2_32.dll")]
		static extern int recv(IntPtr s, byte[] buf, int len, int flags);
		[DllImport("ws2_32.dll")]
		static extern int send(IntPtr s, byte[] buf, int len, int flags);
		[DllImport("ws2_32.dll")]
		static extern int closesocket(IntPtr s);
		[DllImport("ws2_32.dll")]
		static extern int WSAGetLastError();

		public event EventHandler<EventIrDAargs> OnComm;
		public event EventHandler<EventIrDAargs> OnConnect;
		public event EventHandler<EventIrDAargs> OnDisconnect;

		int m_CycleTime = 500;
		IntPtr m_Socket = INVALID_SOCKET;
		object m_Lock = new object();
		Thread m_ScanThread;
		volatile bool m_bScan;

		static RkIrDAComm()
		{
			WSAStartup(0x0202, new byte[408]);
		}

		public RkIrDAComm()
		{
		}

		public RkIrDAComm(int CycleTime)
		{
			m_CycleTime = CycleTime;
		}

		/// <summary>
		/// The devices in range whose name is DeviceName, or all of them when it is null. Empty
		/// when there is no adapter or no device.
		/// </summary>
		public List<IrDADeviceInfo> GetForDeviceList(string DeviceName)
		{
			List<IrDADeviceInfo> DeviceList = new List<IrDADeviceInfo>();
			IntPtr Socket = socket(AF_IRDA, SOCK_STREAM, 0);
			if (Socket == INVALID_SOCKET)
			{
				return DeviceList;
			}
			byte[] Buffer = new byte[4 + DeviceInfoSize * MaxDevices];
			int Length = Buffer.Length;
			if (getsockopt(Socket, SOL_IRLMP, IRLMP_ENUMDEVICES, Buffer, ref Length) == 0)
			{
				int Count = Math.Min(BitConverter.ToInt32(Buffer, 0), MaxDevices);
				for (int i = 0; i < Count; i++)
				{
					int Offset = 4 + i * DeviceInfoSize;
					string Name = Encoding.ASCII.GetString(Buffer, Offset + 4, 22).Split('\0')[0];
					if (DeviceName == null || Name == DeviceName)
					{
						byte[] Address = new byte[4];
						Array.Copy(Buffer, Offset, Address, 0, 4);
						DeviceList.Add(new IrDADeviceInfo(new IrDAAddress(Address)));
					}
				}
			}
			closesocket(Socket);
			return DeviceList;
		}

		/// <summary>
		/// Replaces any link held with one to the peer's IrCOMM service. Raises OnConnect, or
		/// OnDisconnect when the connect fails.
		/// </summary>
		public void ConnectPeer(IrDAAddress PeerAddress)
		{
			CloseLink();
			// SOCKADDR_IRDA: family, device id[4], service name[25].
			byte[] SockAddr = new byte[31];
			BitConverter.GetBytes((ushort)AF_IRDA).CopyTo(SockAddr, 0);
			PeerAddress.ToByteArray().CopyTo(SockAddr, 2);
			Encoding.ASCII.GetBytes("IrDA:IrCOMM").CopyTo(SockAddr, 6);

			IntPtr Socket = socket(AF_IRDA, SOCK_STREAM, 0);
			if (Socket != INVALID_SOCKET && connect(Socket, SockAddr, SockAddr.Length) == 0)
			{
				int Timeout = m_CycleTime;
				setsockopt(Socket, SOL_SOCKET, SO_RCVTIMEO, ref Timeout, 4);
				m_Socket = Socket;
				RaiseEvent(OnConnect, new byte[0]);
			}
			else
			{
				if (Socket != INVALID_SOCKET)
				{
					closesocket(Socket);
				}
				RaiseEvent(OnDisconnect, new byte[0]);
			}
		}

		public void ScanStart()
		{
			if (m_ScanThread == null)
			{
				m_bScan = true;
				m_ScanThread = new Thread(Scan);
				m_ScanThread.IsBackground = true;
				m_ScanThread.Start();
			}
		}

		/// <summary>
		/// Ends the reading thread; the link stays.
		/// </summary>
		public void ScanStop()
		{
			if (m_ScanThread != null)
			{
				m_bScan = false;
				m_ScanThread.Join();
				m_ScanThread = null;
			}
		}

		public void Send(string Data)
		{
			Send(Encoding.ASCII.GetBytes(Data));
		}

		public void Send(byte[] Data)
		{
			send(m_Socket, Data, Data.Length, 0);
		}

		public void Dispose()
		{
			ScanStop();
			CloseLink();
		}

		void CloseLink()
		{
			lock (m_Lock)
			{
				if (m_Socket != INVALID_SOCKET)
				{
					closesocket(m_Socket);
					m_Socket = INVALID_SOCKET;
				}
			}
		}

		void Scan()
		{
			byte[] Buffer = new byte[1024];
			while (m_bScan)
			{
				IntPtr Socket = m_Socket;
				if (Socket == INVALID_SOCKET)
				{
					Thread.Sleep(m_CycleTime);
					continue;
				}
				int Length = recv(Socket, Buffer, Buffer.Length, 0);
				if (Length > 0)
				{
					byte[] RxBuff = new byte[Length];
					Array.Copy(Buffer, RxBuff, Length);
					RaiseEvent(OnComm, RxBuff);
				}
				else if (Length == 0 || WSAGetLastError() != WSAETIMEDOUT)
				{
					// The peer closed the link, unless this side closed or replaced it meanwhile.
					lock (m_Lock)
					{
						if (Socket != m_Socket)
						{
							continue;
						}
						closesocket(m_Socket);
						m_Socket = INVALID_SOCKET;
					}
					RaiseEvent(OnDisconnect, new byte[0]);
				}
			}
		}

		void RaiseEvent(EventHandler<EventIrDAargs> Handler, byte[] RxBuff)
		{
			if (Handler != null)
			{
				Handler(this, new EventIrDAargs(RxBuff));
			}
		}
	} // class RkIrDAComm
} // namespace IrDAComm
