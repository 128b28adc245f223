/*
 * Runs end-to-end tests of the programmer window. The constructor starts a Python script from the
 * stubs folder that serves the serial port, opens a Form1 and selects that port; Dispose closes
 * the window, stops the script and deletes the port file. Helpers find controls by name, click
 * buttons, and either pump the message loop until the output text settles (Chip) or answer the
 * modal windows a click opens (Answer). Tests compare the output box, progress controls, saved
 * files and dialog texts with expected strings.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AT89C2051Programmer;
using Xunit;

/// <summary>
/// Drives Form1 as a user does, against the stand-in of the Arduino in stubs/ at /dev/ttyACM0.
/// Each test gets a fresh stand-in (a blank chip) and a new window with that port chosen.
/// </summary>
public class ProgrammerTests : IDisposable
{
	/// <summary>
	/// The script creates this file, and the port combo box must list it as an exact entry for
	/// Choose to select it.
	/// </summary>
	const string Port = "/dev/ttyACM0";
	const string Program20 = ":10000000000102030405060708090A0B0C0D0E0F78\n:04001000AABBCCDDDE\n:00000001FF\n";
	const string Dump20 = "0000: 00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F \r\n0010: AA BB CC DD ";
	/// <summary>
	/// Shown by a chip button both when no port is chosen and when nothing answers in time.
	/// </summary>
	const string NoResponse = "No response from Arduino Mega 2560 - check port and connections";

	// Kept between runs: the file dialog opens in the folder it used last.
	readonly string dir = Path.Combine(Path.GetTempPath(), "AT89C2051Programmer.Tests");
	readonly Process arduino;
	Form1 form;

	public ProgrammerTests()
	{
		Directory.CreateDirectory(dir);
		string root = AppDomain.CurrentDomain.BaseDirectory;
		// Walks up one folder at a time from the test binaries until a folder holding stubs is
		// found; TrimEnd keeps a trailing slash from making GetDirectoryName return the same
		// folder.
		while (!Directory.Exists(Path.Combine(root, "stubs")))
		{
			root = Path.GetDirectoryName(root.TrimEnd('/'));
		}
		arduino = Process.Start(new ProcessStartInfo("python3", Path.Combine(root, "stubs/arduino.py") + " " + Port) { UseShellExecute = false });
		// Polls at most 100 times at 50 ms, about 5 seconds, for the script to create the port; if
		// it never does, Choose finds no match and chip tests see no response.
		for (int i = 0; i < 100 && !File.Exists(Port); i++)
		{
			Thread.Sleep(50);
		}
		Start();
		Choose(Port);
	}

	public void Dispose()
	{
		form.Close();
		arduino.Kill();
		// Waiting for exit keeps the port file from being deleted while the script still holds it.
		arduino.WaitForExit();
		File.Delete(Port);
	}

	void Start()
	{
		form = new Form1();
		form.Show();
	}

	Control Find(string name)
	{
		// Searches nested controls too; an unknown name throws on the index and fails the test.
		return form.Controls.Find(name, true)[0];
	}

	string Text
	{
		get { return Find("fileContentsText").Text; }
	}

	void Choose(string port)
	{
		ComboBox box = (ComboBox)Find("comPortComboBox");
		// FindStringExact returns -1 when no item matches, such as the empty name, and
		// SelectedIndex -1 clears the choice, leaving the window without a port.
		box.SelectedIndex = box.FindStringExact(port);
	}

	/// <summary>
	/// Clicks a chip button and waits until the exchange with the Arduino is over.
	/// </summary>
	void Chip(string button)
	{
		// Clearing first lets the wait below tell the new result from the previous one.
		Find("fileContentsText").Text = "";
		((Button)Find(button)).PerformClick();
		string last = null;
		int stable = 0;
		// Steps are counted as 5 ms each, so the 10000 limit is at least 10 seconds of real time;
		// DoEvents lets control updates that the serial thread passes through Invoke run here.
		for (int waited = 0; waited < 10000; waited += 5)
		{
			Application.DoEvents();
			Thread.Sleep(5);
			// Each unchanged read adds 5 ms, any change resets to 0.
			stable = Text == last ? stable + 5 : 0;
			last = Text;
			// Ends only after 1200 ms, with the text unchanged for 300 ms and either non-empty or
			// the progress label hidden; a command that shows nothing, like power down, ends on
			// the hidden label.
			if (waited >= 1200 && stable >= 300 && (Text != "" || !Find("progressLabel").Visible))
			{
				return;
			}
		}
	}

	string Write(string name, string contents)
	{
		string path = Path.Combine(dir, name);
		File.WriteAllText(path, contents);
		return path;
	}

	/// <summary>
	/// Clicks a button that opens modal windows: a file dialog is given fileName, a message box is
	/// closed. Returns what each showed: the dialog's title and the name it offered, the message
	/// box's caption and text.
	/// </summary>
	string Answer(string button, string fileName = null)
	{
		string seen = "";
		// A Forms timer ticks on this thread, and modal windows keep pumping its messages, so the
		// handler runs while PerformClick below has not yet returned.
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		timer.Interval = 50;
		timer.Tick += delegate
		{
			// Copied because closing a window inside the loop changes OpenForms.
			foreach (Form f in new ArrayList(Application.OpenForms))
			{
				if (f == form || !f.Visible)
				{
					continue;
				}
				// A window with a private msgbox_text field is treated as a message box: its
				// caption and text are recorded and it is closed.
				FieldInfo message = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (message != null)
				{
					seen += f.Text + ": " + message.GetValue(f) + "\n";
					f.Close();
				}
				else if (fileName != null)
				{
					foreach (Control c in f.Controls)
					{
						// The dialog's name box is taken as the ComboBox with TabIndex 1; its
						// offered name is recorded before being replaced.
						if (c.GetType() == typeof(ComboBox) && c.TabIndex == 1)
						{
							seen += f.Text + ": " + c.Text + "\n";
							c.Text = fileName;
						}
					}
					foreach (Control c in f.Controls)
					{
						if (c is Button && (c.Text == "Open" || c.Text == "Save"))
						{
							// Clicked from the message loop, so that a window it opens is answered too.
							f.BeginInvoke(new MethodInvoker(((Button)c).PerformClick));
						}
					}
					// Only the first file dialog gets the name; later windows that are not message
					// boxes are left open.
					fileName = null;
				}
			}
		};
		timer.Start();
		((Button)Find(button)).PerformClick();
		// Reached only once the click and every modal window it opened have returned.
		timer.Stop();
		return seen;
	}

	void Load(string contents)
	{
		// A load that succeeds must show no message with "error" in it.
		Assert.DoesNotContain("error", Answer("loadHexButton", Write("program.hex", contents)));
	}

	[Fact]
	public void StartListsThePortsAndRestoresTheSavedPortAndFile()
	{
		string file = Write("saved.hex", Program20);
		Answer("loadHexButton", file);
		form.Close();
		Start();
		ComboBox box = (ComboBox)Find("comPortComboBox");
		// The list must match GetPortNames item for item, in the same order.
		Assert.Equal(SerialPort.GetPortNames(), new ArrayList(box.Items).ToArray());
		Assert.Equal(Port, box.Text);
		// The dialog offers the restored name without its folder.
		Assert.Contains(": saved.hex\n", Answer("loadHexButton", file));
	}

	[Fact]
	public void ChoosingThePortSavesItAndTalksThroughIt()
	{
		Choose("");
		Chip("readSignatureButton");
		Assert.Equal(NoResponse, Text);
		Choose(Port);
		// Invoked by reflection as a mouse move over the box would do; the chosen port must
		// survive it.
		typeof(Control).GetMethod("OnMouseEnter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find("comPortComboBox"), new object[] { EventArgs.Empty });
		Assert.Equal(Port, Find("comPortComboBox").Text);
		Chip("readSignatureButton");
		Assert.StartsWith("Chip signature bytes:", Text);
	}

	[Fact]
	public void ReadSignatureShowsTheChipsBytes()
	{
		Chip("readSignatureButton");
		Assert.Equal("Chip signature bytes: 1E 21 ", Text);
	}

	[Fact]
	public void ReadProgramOfABlankChipSaysSoAndHidesTheProgress()
	{
		Chip("readProgramButton");
		Assert.Equal("Memory appears to be blank", Text);
		Assert.False(Find("progressLabel").Visible);
		Assert.Equal(0, ((ProgressBar)Find("progressBar1")).Value);
	}

	[Fact]
	public void LoadHexShowsTheDumpInRowsOfSixteen()
	{
		Load(Program20);
		Assert.Equal(Dump20, Text);
	}

	[Theory]
	[InlineData(":0000\n", "Hex file format error: Line 1 of file is too short")]
	[InlineData(":00000001FF\n;00000001FF\n", "Hex file format error: Line 2 of file does not start with a colon")]
	[InlineData(":00000001ff\n", "Hex file format error: Line 1 of file contains non-hex character(s)")]
	[InlineData(":00000001FE\n", "Hex file format error: Line 1 of file has bad checksum")]
	[InlineData(":04001000AABBCCDDE\n", "Hex file format error: Line 1 of file has bad checksum")]
	[InlineData(":01000000FF\n", "Hex file format error: Line 1 of file is wrong length for byte count")]
	[InlineData(":020000020102F9\n", "Hex file is not a I8HEX file: Line 1 of file has record type 2")]
	[InlineData(":1007F80001010101010101010101010101010101E1\n", "Hex file format error: Hex file extends beyond memory size (2048 bytes)")]
	public void LoadHexReportsEachFormatError(string contents, string message)
	{
		// The first recorded line is the file dialog's title and offered name, so everything after
		// the first newline is the message box.
		Assert.Equal(message + "\n", Answer("loadHexButton", Write("bad.hex", contents)).Split(new[] { '\n' }, 2)[1]);
	}

	[Fact]
	public void LoadAndSaveRefuseOtherExtensions()
	{
		const string refused = "Error: Please choose a hex file (extension .hex or .ihx)\n";
		Assert.EndsWith(refused, Answer("loadHexButton", Write("program.txt", Program20)));
		Load(Program20);
		string saved = Path.Combine(dir, "saved.txt");
		Assert.EndsWith(refused, Answer("writeHexButton", saved));
		// A refused save must not create the file.
		Assert.False(File.Exists(saved));
	}

	[Fact]
	public void WriteToHexFileSavesTheUsedBytesAsRecordsOfSixteen()
	{
		Load(Program20);
		string saved = Path.Combine(dir, "saved.hex");
		File.Delete(saved);
		Answer("writeHexButton", saved);
		Assert.Equal(Program20, File.ReadAllText(saved));
	}

	[Fact]
	public void WriteProgramPutsTheUsedBlocksOnTheChip()
	{
		Load(":1000000011111111111111111111111111111111E0\n:1000100022222222222222222222222222222222C0\n:1000200033333333333333333333333333333333A0\n:00000001FF\n");
		Chip("writeProgramButton");
		Load(Program20);
		Chip("writeProgramButton");
		Chip("readProgramButton");
		// Writing stops after the block that holds the last used byte: the third block stays.
		Assert.Equal(Dump20 + "FF FF FF FF FF FF FF FF FF FF FF FF \r\n0020: " + "33 33 33 33 33 33 33 33 33 33 33 33 33 33 33 33 ", Text);
	}

	[Fact]
	public void WriteProgramWithAnEmptyBufferHasNothingToWrite()
	{
		Assert.Equal("Nothing to write: Please load a hex file or read a program from a chip first\n", Answer("writeProgramButton"));
	}

	[Fact]
	public void VerifyReportsOkayOrTheFirstMismatch()
	{
		Load(Program20);
		Chip("writeProgramButton");
		Chip("verifyButton");
		Assert.Equal("Verified okay", Text);
		// Matches Program20 up to 0010 (AA) but has EE where the chip holds BB, so the first
		// mismatch is 0011.
		Load(":10000000000102030405060708090A0B0C0D0E0F78\n:04001000AAEE000054\n:00000001FF\n");
		Chip("verifyButton");
		Assert.Equal("Verify error at address 0011", Text);
		// A mismatch in the last chunk is not replaced by the end of the read.
		Load(Program20.Replace(":00000001FF", ":1007F00055555555555555555555555555555555A9\n:00000001FF"));
		Chip("verifyButton");
		Assert.Equal("Verify error at address 07F0", Text);
	}

	[Fact]
	public void EraseBlanksTheChip()
	{
		Load(Program20);
		Chip("writeProgramButton");
		Chip("eraseChipButton");
		Assert.Equal("Erase command sent", Text);
		Chip("readProgramButton");
		Assert.Equal("Memory appears to be blank", Text);
	}

	[Fact]
	public void LockBitsAreWritten()
	{
		Chip("writeLock1Button");
		Assert.Equal("Write lock bit 1 command sent", Text);
		Chip("writeLock2Button");
		Assert.Equal("Write lock bit 2 command sent", Text);
	}

	[Fact]
	public void PowerDownIsAnswered()
	{
		Chip("powerDownButton");
		// Power down shows no text, so Chip returns on the hidden progress label.
		Assert.Equal("", Text);
	}

	[Fact]
	public void EveryChipButtonReportsNoResponseWithoutAPort()
	{
		Choose("");
		// Every chip button except write program, which needs a loaded buffer first.
		foreach (string button in new[] { "readSignatureButton", "readProgramButton", "eraseChipButton", "writeLock1Button", "writeLock2Button", "powerDownButton", "verifyButton" })
		{
			Chip(button);
			Assert.Equal(NoResponse, Text);
		}
	}

	[Fact]
	public void ResizeHidesTheTextBoxWhenTooLowAndGrowsItAbove()
	{
		form.Height = 180;
		Assert.False(Find("fileContentsText").Visible);
		// The same window is made taller again, so the box must reappear after being hidden.
		form.Height = 400;
		Assert.True(Find("fileContentsText").Visible);
		Assert.Equal(264, Find("fileContentsText").Height);
	}
}
