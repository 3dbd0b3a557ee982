/*
 * Checks IniFile against a fresh temporary file for each test: defaults for missing keys or
 * sections, values overwritten in place, and keys kept apart by section. Dispose deletes the file.
 */
using System;
using System.IO;
using GW3_Program_Loader;
using Xunit;

public class IniFileTests : IDisposable
{
	string m_FileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ini");

	public void Dispose()
	{
		File.Delete(m_FileName);
	}

	[Fact]
	public void MissingKeyGivesTheDefault()
	{
		IniFile Ini = new IniFile(m_FileName);
		Assert.Equal("NA", Ini.GetValue("COMM", "PORT", "NA"));
		Ini["COMM", "PORT"] = "IrDA";
		Assert.Equal("NA", Ini.GetValue("COMM", "SEARCH_VID", "NA"));
		Assert.Equal("NA", Ini.GetValue("FILE", "PORT", "NA"));
	}

	[Fact]
	public void ValueSetIsReadBackFromTheFile()
	{
		new IniFile(m_FileName)["FILE", "ROM_FILE"] = "old.mot";
		new IniFile(m_FileName)["FILE", "ROM_FILE"] = @"C:\rom\new.mot";
		Assert.Equal(@"C:\rom\new.mot", new IniFile(m_FileName)["FILE", "ROM_FILE"]);
		// The file holds only two lines, [FILE] and ROM_FILE=…, which shows the second write
		// replaced the entry instead of adding another.
		Assert.Equal(2, File.ReadAllLines(m_FileName).Length);
	}

	[Fact]
	public void SectionsStayApart()
	{
		IniFile Ini = new IniFile(m_FileName);
		Ini["COMM", "KEY"] = "comm";
		Ini["FILE", "KEY"] = "file";
		Ini["COMM", "OTHER"] = "other";
		Assert.Equal("comm", Ini["COMM", "KEY"]);
		Assert.Equal("file", Ini["FILE", "KEY"]);
		// OTHER exists only under COMM, so asking for it under FILE gives the indexer's empty
		// string.
		Assert.Equal("", Ini["FILE", "OTHER"]);
	}
}
