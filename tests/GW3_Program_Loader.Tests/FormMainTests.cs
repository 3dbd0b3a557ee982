/*
 * Drives FormMain end to end through its own controls. Each test opens the form, waits until the
 * status strip reads " ON Line..." with GO enabled, then clicks GO. It then checks the message box
 * text, the log, the INI file and the written image. The constructor makes a new temporary folder
 * the current directory and points TARGET_IMAGE at target.bin inside it, and Dispose deletes that
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GW3_Program_Loader;
using Microsoft.Win32;
using Xunit;

// The program run through FormMain, on the stand-ins of stubs/: WMI lists IrDA, and libws2_32.so
// plays the adapter with the target board in range. Each test runs in a folder of its own.
public class FormMainTests : IDisposable
{
	/// <summary>
	/// xUnit creates a new class instance for each test, so every test gets its own random folder.
	/// </summary>
	string m_Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	string m_Image;

	public FormMainTests()
	{
		Directory.CreateDirectory(m_Folder);
		// The tests expect GW3_Program_Loader.ini to appear in this current directory.
		Directory.SetCurrentDirectory(m_Folder);
		m_Image = Path.Combine(m_Folder, "target.bin");
		Environment.SetEnvironmentVariable("TARGET_IMAGE", m_Image);
	}

	public void Dispose()
	{
		// The process steps out of the folder before deleting it, so it is not left inside a
		// deleted current directory.
		Directory.SetCurrentDirectory(Path.GetTempPath());
		Directory.Delete(m_Folder, true);
	}

	static T Find<T>(Form Form, string Name) where T : Control
	{
		// The search covers nested controls and takes the first match. A name that is missing
		// throws IndexOutOfRangeException, and a control of the wrong type throws
		// InvalidCastException.
		return (T)Form.Controls.Find(Name, true)[0];
	}

	static string State(Form Form)
	{
		return Find<StatusStrip>(Form, "staMain").Items["tsslState"].Text;
	}

	static void WaitFor(Func<bool> Condition)
	{
		// DoEvents keeps the form's message queue running while the test polls. After 15 seconds
		// the final assert fails instead of letting the test hang.
		DateTime Limit = DateTime.Now.AddSeconds(15);
		while (!Condition() && DateTime.Now < Limit)
		{
			Application.DoEvents();
			Thread.Sleep(10);
		}
		Assert.True(Condition());
	}

	static FormMain OpenOnLine()
	{
		FormMain Form = new FormMain();
		Form.Show();
		WaitFor(() => State(Form) == " ON Line..." && Find<Button>(Form, "btnGO").Enabled);
		return Form;
	}

	// Clicks GO and gives the text of the message box that ends it, which it closes.
	static string ClickGo(Form Form)
	{
		string Message = null;
		System.Windows.Forms.Timer Timer = new System.Windows.Forms.Timer();
		Timer.Interval = 100;
		Timer.Tick += delegate
		{
			// This reads Mono's private msgbox_text field by reflection. ToArray copies the list
			// first, so closing a box does not change OpenForms during the loop.
			foreach (Form Box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
			{
				Message = (string)Box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Box);
				Box.Close();
			}
		};
		Timer.Start();
		// PerformClick returns only after the click handler ends, and the modal box appears inside
		// that handler. The timer must therefore already be running to close the box.
		Find<Button>(Form, "btnGO").PerformClick();
		Timer.Dispose();
		// The result is null when no message box appeared.
		return Message;
	}

	static string LogText()
	{
		// FileShare.ReadWrite allows the read while the program still holds the log open for
		// writing.
		using (StreamReader Reader = new StreamReader(new FileStream(BaseAppLog.LogFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
		{
			return Reader.ReadToEnd();
		}
	}

	[Fact]
	public void StartListsIrDAFillsTheIniAndComesOnLine()
	{
		FormMain Form = OpenOnLine();
		Assert.EndsWith("(Pno.06098)", Form.Text);
		Assert.Equal(new object[] { "IrDA" }, Find<ComboBox>(Form, "cbxPort").Items.Cast<object>());
		Assert.EndsWith(" START", LogText().Split('\n').Last(l => l.Contains("START")));
		Form.Close();

		IniFile Ini = new IniFile(Path.Combine(m_Folder, "GW3_Program_Loader.ini"));
		Assert.Equal("IrDA", Ini["COMM", "PORT"]);
		Assert.Equal("500", Ini["COMM", "IRDA_CYCLE_TIME"]);
		Assert.StartsWith("VID_", Ini["COMM", "SEARCH_VID"]);
		// The "NA" default tells a missing key apart from an empty one, because the indexer gives
		// "" for both.
		Assert.Equal("", Ini.GetValue("FILE", "AUTO_FILE", "NA"));
		Assert.Equal("", Ini.GetValue("FILE", "ROM_FILE", "NA"));
	}

	// Mono keeps a registry of its own: a USB serial device of the SEARCH_VID id, with its COM name.
	[Fact]
	public void StartListsUsbSerialPortsAfterIrDA()
	{
		// The instance name comes from the unique folder name with its dots removed. The finally
		// block removes the key even when an assert fails.
		string Key = @"SYSTEM\CurrentControlSet\Enum\USB\VID_0483&PID_5740\" + Path.GetFileName(m_Folder).Replace(".", "");
		using (RegistryKey Parameters = Registry.LocalMachine.CreateSubKey(Key + @"\Device Parameters"))
		{
			Parameters.SetValue("PortName", "COM9");
		}
		try
		{
			FormMain Form = OpenOnLine();
			Assert.Equal(new object[] { "IrDA", "COM9" }, Find<ComboBox>(Form, "cbxPort").Items.Cast<object>());
			Form.Close();
			Assert.Equal("IrDA", new IniFile(Path.Combine(m_Folder, "GW3_Program_Loader.ini"))["COMM", "PORT"]);
		}
		finally
		{
			Registry.LocalMachine.DeleteSubKeyTree(Key);
		}
	}

	[Fact]
	public void TransferSendsTheFileAndConnectsAgain()
	{
		string SFile = Path.Combine(m_Folder, "rom.mot");
		File.WriteAllText(SFile, MotFileTests.Records);
		FormMain Form = OpenOnLine();
		Find<TextBox>(Form, "tbxSFile").Text = SFile;

		// The board's "R" comes while GO waits in the preparing stage: GO stays off till the end.
		Button GO = Find<Button>(Form, "btnGO");
		bool Clicking = true, EnabledInTransfer = false;
		// The flag is set if GO becomes enabled at any point while ClickGo is still running.
		GO.EnabledChanged += delegate { EnabledInTransfer |= Clicking && GO.Enabled; };
		Assert.Equal("Transfer Completed", ClickGo(Form));
		Clicking = false;
		Assert.False(EnabledInTransfer);

		// Two DATA frames from 0x10: 01 02 03 04 at 0x10, 11 12 at 0x20, 21 22 23 at 0x100.
		byte[] Expected = Enumerable.Repeat((byte)0xFF, 256).ToArray();
		// Offsets are counted from the top address 0x10, so 0x20 lands at 0x10 and 0x100 at 0xF0.
		// Every other byte stays 0xFF.
		new byte[] { 1, 2, 3, 4 }.CopyTo(Expected, 0x00);
		new byte[] { 0x11, 0x12 }.CopyTo(Expected, 0x10);
		new byte[] { 0x21, 0x22, 0x23 }.CopyTo(Expected, 0xF0);
		Assert.Equal(Expected, File.ReadAllBytes(m_Image));
		Assert.Equal(SFile, new IniFile(Path.Combine(m_Folder, "GW3_Program_Loader.ini"))["FILE", "ROM_FILE"]);

		// After the transfer the form connects again and comes back on line with GO enabled.
		WaitFor(() => State(Form) == " ON Line..." && Find<Button>(Form, "btnGO").Enabled);
		Form.Close();
	}

	[Fact]
	public void TransferWithoutSFileSendsNothing()
	{
		FormMain Form = OpenOnLine();
		// The current end of the log is marked here, so the check below looks only at lines
		// written by this click.
		int LogLength = LogText().Length;
		Find<TextBox>(Form, "tbxSFile").Text = "";

		Assert.Equal("S file is not specified or does not exist in the folder", ClickGo(Form));
		Assert.DoesNotContain("SEND", LogText().Substring(LogLength));
		Form.Close();
	}

	[Fact]
	public void TransferOfBadSFileShowsTheReadersMessage()
	{
		string SFile = Path.Combine(m_Folder, "bad.mot");
		File.WriteAllText(SFile, "S107001001020304DF\n");
		FormMain Form = OpenOnLine();
		Find<TextBox>(Form, "tbxSFile").Text = SFile;

		Assert.Contains("line 1", ClickGo(Form));
		Assert.False(File.Exists(m_Image));
		Form.Close();
	}

	[Fact]
	public void CalculateSumGivesTheLowByteOfTheNegatedSum()
	{
		using (FormMain Form = new FormMain())
		{
			// STX, the text and ETX sum to 0x205. The low byte of the negated sum is 0x100 − 0x05
			// = 0xFB.
			Assert.Equal("FB", Form.CalculateSum("\x02" + "0001RC,R," + "\x03"));
		}
	}
}
