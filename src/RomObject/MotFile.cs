using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace RomObject
{
	/// <summary>
	/// A Motorola S-record file read into memory: the data of S1, S2 and S3 records whose
	/// addresses lie in [StartAddress, EndAddress], read back in frames from the lowest address.
	/// </summary>
	public class MotFile
	{
		Dictionary<ulong, byte> m_Data = new Dictionary<ulong, byte>();
		ulong m_TopAddress = ulong.MaxValue;
		ulong m_LastAddress = 0;
		ulong m_ReadAddress;

		public MotFile(string FileName, ulong StartAddress, ulong EndAddress)
		{
			string[] Lines = File.ReadAllLines(FileName);
			for (int LineNo = 1; LineNo <= Lines.Length; LineNo++)
			{
				string Line = Lines[LineNo - 1].Trim();
				if (Line == "")
				{
					continue;
				}
				byte[] Record = ParseRecord(Line);
				if (Record == null)
				{
					throw new InvalidDataException(string.Format("Invalid S record at line {0} of {1}", LineNo, Path.GetFileName(FileName)));
				}

				int AddressSize;
				switch (Line[1])
				{
					case '1': AddressSize = 2; break;
					case '2': AddressSize = 3; break;
					case '3': AddressSize = 4; break;
					default: continue;
				}
				if (Record.Length < AddressSize + 2)
				{
					throw new InvalidDataException(string.Format("Invalid S record at line {0} of {1}", LineNo, Path.GetFileName(FileName)));
				}

				ulong Address = 0;
				for (int i = 1; i <= AddressSize; i++)
				{
					Address = (Address << 8) | Record[i];
				}
				// Record: count, address, data, checksum.
				for (int i = AddressSize + 1; i < Record.Length - 1; i++, Address++)
				{
					if (Address < StartAddress || Address > EndAddress)
					{
						continue;
					}
					m_Data[Address] = Record[i];
					m_TopAddress = Math.Min(m_TopAddress, Address);
					m_LastAddress = Math.Max(m_LastAddress, Address);
				}
			}
			if (m_Data.Count == 0)
			{
				throw new InvalidDataException(string.Format("No data in the address range in {0}", Path.GetFileName(FileName)));
			}
			m_ReadAddress = m_TopAddress;
		}

		/// <summary>
		/// The bytes of one record (count, address, data, checksum), or null when the record
		/// type, the hex, the count or the checksum is wrong.
		/// </summary>
		static byte[] ParseRecord(string Line)
		{
			if (Line.Length < 4 || Line.Length % 2 != 0 || Line[0] != 'S' || "01235789".IndexOf(Line[1]) < 0)
			{
				return null;
			}
			byte[] Record = new byte[(Line.Length - 2) / 2];
			byte Sum = 0;
			for (int i = 0; i < Record.Length; i++)
			{
				if (!byte.TryParse(Line.Substring(2 + i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out Record[i]))
				{
					return null;
				}
				Sum += Record[i];
			}
			// The count covers address, data and checksum; all bytes with the checksum sum to 0xFF.
			if (Record[0] != Record.Length - 1 || Sum != 0xFF)
			{
				return null;
			}
			return Record;
		}

		public ulong GetDataTopAddress()
		{
			return m_TopAddress;
		}

		public ulong GetDataLength()
		{
			return m_LastAddress - m_TopAddress + 1;
		}

		/// <summary>
		/// Addresses that hold no data read as 0xFF.
		/// </summary>
		public byte[] Read(int Size)
		{
			byte[] Buffer = new byte[Size];
			for (int i = 0; i < Size; i++, m_ReadAddress++)
			{
				if (!m_Data.TryGetValue(m_ReadAddress, out Buffer[i]))
				{
					Buffer[i] = 0xFF;
				}
			}
			return Buffer;
		}

		public bool EndOfData()
		{
			return m_ReadAddress > m_LastAddress;
		}
	} // class MotFile
} // namespace RomObject
