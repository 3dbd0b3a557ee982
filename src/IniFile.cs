using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GW3_Program_Loader
{
	/// <summary>
	/// Reads and writes a Windows-format INI file ([SECTION], then KEY=VALUE lines). Section and
	/// key names match without regard to case, as in the Windows profile calls.
	/// </summary>
	public class IniFile
	{
		string m_FileName;

		public IniFile(string FileName)
		{
			m_FileName = FileName;
		}

		/// <summary>
		/// An empty string for a missing key; setting a value writes the file at once.
		/// </summary>
		public string this[string Section, string Key]
		{
			get { return GetValue(Section, Key, ""); }
			set { SetValue(Section, Key, value); }
		}

		public string GetValue(string Section, string Key, string Default)
		{
			List<string> Lines = ReadLines();
			int Index = FindKey(Lines, Section, Key);
			if (Index < 0)
			{
				return Default;
			}
			string Line = Lines[Index];
			return Line.Substring(Line.IndexOf('=') + 1).Trim();
		}

		void SetValue(string Section, string Key, string Value)
		{
			List<string> Lines = ReadLines();
			string Entry = Key + "=" + Value;
			int Index = FindKey(Lines, Section, Key);
			if (Index >= 0)
			{
				Lines[Index] = Entry;
			}
			else
			{
				int SectionIndex = FindSection(Lines, Section);
				if (SectionIndex < 0)
				{
					Lines.Add("[" + Section + "]");
					Lines.Add(Entry);
				}
				else
				{
					// The new key goes after the last non-blank line of its section.
					int InsertIndex = SectionIndex + 1;
					for (int i = SectionIndex + 1; i < Lines.Count && !IsSection(Lines[i]); i++)
					{
						if (Lines[i].Trim() != "")
						{
							InsertIndex = i + 1;
						}
					}
					Lines.Insert(InsertIndex, Entry);
				}
			}
			File.WriteAllLines(m_FileName, Lines.ToArray(), Encoding.Default);
		}

		List<string> ReadLines()
		{
			List<string> Lines = new List<string>();
			if (File.Exists(m_FileName))
			{
				Lines.AddRange(File.ReadAllLines(m_FileName, Encoding.Default));
			}
			return Lines;
		}

		static bool IsSection(string Line)
		{
			return Line.Trim().StartsWith("[");
		}

		static int FindSection(List<string> Lines, string Section)
		{
			for (int i = 0; i < Lines.Count; i++)
			{
				if (string.Equals(Lines[i].Trim(), "[" + Section + "]", StringComparison.OrdinalIgnoreCase))
				{
					return i;
				}
			}
			return -1;
		}

		static int FindKey(List<string> Lines, string Section, string Key)
		{
			int SectionIndex = FindSection(Lines, Section);
			if (SectionIndex < 0)
			{
				return -1;
			}
			for (int i = SectionIndex + 1; i < Lines.Count && !IsSection(Lines[i]); i++)
			{
				int Equal = Lines[i].IndexOf('=');
				if (Equal > 0 && string.Equals(Lines[i].Substring(0, Equal).Trim(), Key, StringComparison.OrdinalIgnoreCase))
				{
					return i;
				}
			}
			return -1;
		}
	} // class IniFile
} // namespace GW3_Program_Loader
