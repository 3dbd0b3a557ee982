/*
 * Checks MotFile on small S-record texts written to a temporary file and read over the range 0 to
 * 278527. It covers frame reads from the lowest address with gaps filled with 0xFF, errors that
 * name the line of a bad record, and refusal of a file with nothing in range.
 */
using System;
using System.IO;
using System.Linq;
using RomObject;
using Xunit;

public class MotFileTests : IDisposable
{
	// S1 at 0x10, S2 at 0x20 and S3 at 0x100 with gaps between them; the S3 record at 0x50000
	// lies past the range that btnGO_Click reads.
	public const string Records =
		"S00600004844521B\n" +
		"S107001001020304DE\n" +
		"S2060000201112B6\n" +
		"S3080000010021222390\n" +
		"S3060005000031C3\n" +
		"S9030000FC\n";

	string m_FileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mot");

	public void Dispose()
	{
		File.Delete(m_FileName);
	}

	MotFile Open(string Text)
	{
		File.WriteAllText(m_FileName, Text);
		return new MotFile(m_FileName, 0, 278527);
	}

	[Fact]
	public void ReadsFramesFromTheLowestAddressWithGapsFilled()
	{
		MotFile Sfile = Open(Records);
		Assert.Equal(0x10UL, Sfile.GetDataTopAddress());
		// The S3 record at 0x100 holds three bytes, so the last address is 0x102. The length is
		// 0x102 − 0x10 + 1 = 0xF3.
		Assert.Equal(0x103UL - 0x10, Sfile.GetDataLength());

		byte[] First = Sfile.Read(128);
		Assert.Equal(new byte[] { 1, 2, 3, 4, 0xFF }, First.Take(5));
		Assert.Equal(new byte[] { 0xFF, 0x11, 0x12, 0xFF }, First.Skip(0x0F).Take(4));
		Assert.False(Sfile.EndOfData());

		byte[] Second = Sfile.Read(128);
		// The second frame starts at 0x90, so 0x100 is at index 0x70, and Skip(0x6F) begins on the
		// gap byte just before it.
		Assert.Equal(new byte[] { 0xFF, 0x21, 0x22, 0x23, 0xFF }, Second.Skip(0x6F).Take(5));
		Assert.Equal(0xFF, Second[127]);
		// The read address is now 0x110, which is past the last address 0x102.
		Assert.True(Sfile.EndOfData());
	}

	[Theory]
	[InlineData("S107001001020304DF")]	// checksum
	[InlineData("S107001001020G04DE")]	// hex
	[InlineData("X107001001020304DE")]	// not a record
	public void BadRecordIsRefusedWithItsLine(string Record)
	{
		InvalidDataException Error = Assert.Throws<InvalidDataException>(() => Open("S00600004844521B\n" + Record + "\n"));
		Assert.Contains("line 2", Error.Message);
	}

	[Fact]
	public void FileWithNoDataInTheRangeIsRefused()
	{
		// The only data record, at 0x50000, lies past 278527, and the S9 record carries no data.
		Assert.Throws<InvalidDataException>(() => Open("S3060005000031C3\nS9030000FC\n"));
	}
}
