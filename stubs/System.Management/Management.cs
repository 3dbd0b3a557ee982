// Stand-in for Windows' WMI (System.Management), which Mono does not implement. It holds only
// what RKComm calls and answers its two queries from this machine's state:
//   Win32_InfraredDevice: one object when an IrDA socket opens through ws2_32.dll.
//   Win32_USBControllerDevice: one object per key HKLM\SYSTEM\CurrentControlSet\Enum\USB\<id>\<instance>.
// Any other query gives no objects. Mono loads it from MONO_PATH or beside the exe.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace System.Management
{
	public class ManagementObjectSearcher
	{
		string m_Query;

		[DllImport("ws2_32.dll")]
		static extern IntPtr socket(int af, int type, int protocol);
		[DllImport("ws2_32.dll")]
		static extern int closesocket(IntPtr s);

		/// <summary>
		/// This stub ignores the scope argument and always answers from the local machine, unlike
		/// WMI, which connects to the namespace or machine that the scope names.
		/// </summary>
		public ManagementObjectSearcher(string scope, string queryString)
		{
			m_Query = queryString;
		}

		public ManagementObjectCollection Get()
		{
			List<ManagementBaseObject> Objects = new List<ManagementBaseObject>();
			if (m_Query.EndsWith("Win32_InfraredDevice", StringComparison.OrdinalIgnoreCase) && IrDASocketOpens())
			{
				Objects.Add(new ManagementObject("Name", "IrDA"));
			}
			if (m_Query.EndsWith("Win32_USBControllerDevice", StringComparison.OrdinalIgnoreCase))
			{
				using (RegistryKey Usb = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB"))
				{
					foreach (string Id in (Usb == null) ? new string[0] : Usb.GetSubKeyNames())
					{
						using (RegistryKey Device = Usb.OpenSubKey(Id))
						{
							foreach (string Instance in Device.GetSubKeyNames())
							{
								string Dependent = string.Format("\\\\{0}\\root\\cimv2:Win32_PnPEntity.DeviceID=\"USB\\{1}\\{2}\"", Environment.MachineName, Id, Instance);
								Objects.Add(new ManagementObject("Dependent", Dependent));
							}
						}
					}
				}
			}
			return new ManagementObjectCollection(Objects);
		}

		static bool IrDASocketOpens()
		{
			try
			{
				// AF_IRDA = 26, SOCK_STREAM = 1; INVALID_SOCKET is ~0.
				IntPtr Socket = socket(26, 1, 0);
				if (Socket == new IntPtr(-1))
				{
					return false;
				}
				closesocket(Socket);
				return true;
			}
			catch (DllNotFoundException)
			{
				return false;
			}
		}
	}

	public class ManagementObjectCollection
	{
		List<ManagementBaseObject> m_Objects;

		internal ManagementObjectCollection(List<ManagementBaseObject> Objects)
		{
			m_Objects = Objects;
		}

		public ManagementObjectEnumerator GetEnumerator()
		{
			return new ManagementObjectEnumerator(m_Objects.GetEnumerator());
		}

		public class ManagementObjectEnumerator : IDisposable
		{
			List<ManagementBaseObject>.Enumerator m_Enumerator;

			internal ManagementObjectEnumerator(List<ManagementBaseObject>.Enumerator Enumerator)
			{
				m_Enumerator = Enumerator;
			}

			public ManagementBaseObject Current { get { return m_Enumerator.Current; } }

			public bool MoveNext()
			{
				return m_Enumerator.MoveNext();
			}

			public void Dispose()
			{
			}
		}
	}

	public class ManagementBaseObject
	{
		Dictionary<string, object> m_Properties = new Dictionary<string, object>();

		internal ManagementBaseObject(string Name, object Value)
		{
			m_Properties[Name] = Value;
		}

		public object GetPropertyValue(string propertyName)
		{
			// In this stub, asking for a property the object lacks throws KeyNotFoundException,
			// unlike WMI, which throws ManagementException.
			return m_Properties[propertyName];
		}
	}

	public class ManagementObject : ManagementBaseObject
	{
		internal ManagementObject(string Name, object Value)
			: base(Name, Value)
		{
		}
	}
}
