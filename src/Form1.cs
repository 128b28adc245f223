/*
 * Runs a serial-port chip programmer through SerialPortForm, using a 2048-byte image in chipMem
 * that is shared by hex loading, hex saving, chip reading, writing and verifying, where 0xff marks
 * an unprogrammed byte. Buttons send one-byte commands, and serialCallback dispatches each reply
 * on its first byte. A read, write or verify is a chain of replies: the button sets mode and sends
 * 0x14, the 0x14 reply starts the transfer at address 0, and each data reply asks for the next
 * chunk. When the chain ends or fails, 0x13 is sent and mode goes back to 0.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;

namespace AT89C2051Programmer
{
	public partial class Form1 : Form
	{
		// Member variables

		private byte[]		chipMem = new byte[2048];
		/// <summary>
		/// Saved in the application settings; an empty value means no file has been chosen, and
		/// loadFile rejects it.
		/// </summary>
		private string		loadFileName = "";
		private SerialPortForm	sForm;
		/// <summary>
		/// 1 read, 2 write, 3 verify, 0 after a transfer ends; decides what the 0x14, 0x12 and 0x21
		/// replies do.
		/// </summary>
		private int			mode;
		/// <summary>
		/// Next chip address of a transfer; read replies set it from the packet, while writeToChip
		/// advances it by 16 after filling each packet.
		/// </summary>
		private int			address;
		
		public Form1()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Fills the image with 0xff so it starts blank, then restores the saved port and file
		/// name.
		/// </summary>
		private void Form1_Load(Object sender, EventArgs e)
		{
			int i;
			for (i = 0; i < 2048; i++)
			{
				chipMem[i] = 0xff;
			}
			loadFileName = Properties.Settings.Default.loadFileName;
			comPortComboBox.Items.AddRange(SerialPort.GetPortNames());
			comPortComboBox.SelectedIndex = comPortComboBox.FindStringExact(Properties.Settings.Default.comPort);
			sForm = new SerialPortForm(this);
			sForm.setPort(Properties.Settings.Default.comPort);
		}
		
		/// <summary>
		/// The text box gets the form height minus 136, so a 300-pixel form gives 164; at 186 or
		/// less it is hidden instead of shrinking below 51.
		/// </summary>
		private void Form1_Resize(Object sender, EventArgs e)
		{
			if (this.Height > 186)
			{
				fileContentsText.Height = this.Height-136;
				fileContentsText.Visible = true;
			}
			else
			{
				fileContentsText.Visible = false;
			}
		}
		
		/// <summary>
		/// Rebuilds the port list each time the pointer enters, so ports attached after start-up
		/// appear, then reselects the saved port.
		/// </summary>
		private void comPortComboBox_MouseEnter(object sender, System.EventArgs e)
		{
			comPortComboBox.Items.Clear();
			comPortComboBox.Items.AddRange(SerialPort.GetPortNames());
			comPortComboBox.SelectedIndex = comPortComboBox.FindStringExact(Properties.Settings.Default.comPort);
		}
		
		private void comPortComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			Properties.Settings.Default.comPort = comPortComboBox.Text;
			Properties.Settings.Default.Save();
			// Form1_Load selects the saved port before sForm is created, which can fire this
			// handler while sForm is still null.
			if (sForm != null)
			{
				sForm.setPort(Properties.Settings.Default.comPort);
			}
		}
		
		private void addText(string s)
		{
			Utils.SetControlPropertyValue(fileContentsText, "Text", fileContentsText.Text + s);
		}
		
		/// <summary>
		/// Hex dump with 16 bytes per line, each line prefixed by its 4-digit hex address; length
		/// 20 gives a "0000:" line of 16 bytes and a "0010:" line of 4.
		/// </summary>
		private void displayMem (int length)
		{
			if (length > 2048)
			{
				length = 2048;
			}
			string s = "0000: ";
			int i = 0;
			while (i < length)
			{
				if (i>0 && (i%16) == 0)
				{
					s += "\r\n" + i.ToString("X4") + ": ";
				}
				s += chipMem[i++].ToString("X2") + " ";
			}
			Utils.SetControlPropertyValue(fileContentsText, "Text", s);
		}
		
		/// <summary>
		/// success false is shown as no response; otherwise buffer[0] names the command the reply
		/// belongs to.
		/// </summary>
		private void serialCallback(bool success, byte[] buffer)
		{
			if (success)
			{
				string s;
				int i;
				switch (buffer[0])
				{
					case 0x11:
						s = "Chip signature bytes: ";
						for (i = 1; i < buffer.Length; i++)
						{
							s += buffer[i].ToString("X2") + " ";
						}
						Utils.SetControlPropertyValue(fileContentsText, "Text", s);
						break;
					case 0x12:
						// Data reply layout: bytes 1 and 2 hold a big-endian start address, byte 3
						// the data count, data from byte 4; 00 40 10 means 16 bytes at 0x0040.
						address = (buffer[1] << 8) + buffer[2];
						int length = buffer[3];
						Utils.SetControlPropertyValue(progressBar1, "Value", address + length > 2048 ? 2048 : address + length);
						// Bounded by both the packet and the image, so a short or overlong packet
						// never indexes past either array.
						for (i = 0; (4+i) < buffer.Length && (address+i) < 2048 ; i++)
						{
							if (mode == 1)
							{
								chipMem[address+i] = buffer[4+i];
							}
							else if (mode == 3)
							{
								if (buffer[4+i] != chipMem[address+i])
								{
									s = "Verify error at address " + (address+i).ToString("X4");
									Utils.SetControlPropertyValue(fileContentsText, "Text", s);
									// Only the first mismatch is reported: reading stops here, so
									// neither the next chunk nor the end of the read replaces it.
									mode = 0;
									sendCommand(0x13);
									return;
								}
							}
						}
						// Checked after the data is used, so whatever arrived is still shown; a
						// longer packet is displayed up to its actual end.
						if (buffer.Length != length+4)
						{
							displayMem(buffer.Length > length+4 ? address + buffer.Length - 4 : address + length);
							addText("\r\nBad packet length in chip data response");
							mode = 0;
							sendCommand(0x13);
						}
						else if (address+length < 2048)
						{
							// The address comes from each reply, so this side only asks for more
							// until address plus count reaches 2048.
							sendCommand(0x12);
						}
						else
						{
							Utils.SetControlPropertyValue(progressBar1, "Value", 2048);
							// Trailing 0xff bytes are trimmed; an all-0xff result reports blank
							// even when verifying.
							int nonBlank = 2048;
							while (nonBlank > 0 && chipMem[nonBlank-1] == 255)
							{
								nonBlank--;
							}
							if (nonBlank == 0) 
							{
								s = "Memory appears to be blank";
								Utils.SetControlPropertyValue(fileContentsText, "Text", s);
							}
							else if (mode == 3)
							{
								s = "Verified okay";
								Utils.SetControlPropertyValue(fileContentsText, "Text", s);
							}
							else
							{
								displayMem(nonBlank);
							}
							mode = 0;
							Utils.SetControlPropertyValue(progressLabel, "Visible", false);
							Utils.SetControlPropertyValue(progressBar1, "Value", 0);
							sendCommand(0x13);
						}
						break;
					case 0x13:
						// Any 0x13 reply ends a transfer, including one from the power-down
						// button.
						mode = 0;
						break;
					case 0x14:
						// In mode 0 this reply starts nothing.
						if (mode == 1 || mode == 3)
						{
							address = 0;
							sendCommand(0x12);
						}
						else if (mode == 2)
						{
							address = 0;
							writeToChip();
						}
						break;
					case 0x16:
						s = "Erase command sent";
						Utils.SetControlPropertyValue(fileContentsText, "Text", s);
						sendCommand(0x13);
						break;
					case 0x17:
						s = "Write lock bit 1 command sent";
						Utils.SetControlPropertyValue(fileContentsText, "Text", s);
						sendCommand(0x13);
						break;
					case 0x18:
						s = "Write lock bit 2 command sent";
						Utils.SetControlPropertyValue(fileContentsText, "Text", s);
						sendCommand(0x13);
						break;
					case 0x21:
						if (mode != 2)
						{
							s = "Unexpected write command response when not in write mode";
							Utils.SetControlPropertyValue(fileContentsText, "Text", s);
							sendCommand(0x13);
							break;
						}
						// writeToChip has already advanced address, so the reply must carry the
						// end of the chunk just written: after the packet for 0x0000, it must
						// report 0x0010.
						if (((buffer[1]<<8) + buffer[2]) != address)
						{
							s = "Address out of sync in write command response";
							Utils.SetControlPropertyValue(fileContentsText, "Text", s);
							sendCommand(0x13);
							break;
						}
						// Maximum is the trimmed length set by the write button; with 40 bytes,
						// packets go at 0, 16 and 32, and the reply reporting 48 ends the chain.
						if (address >= progressBar1.Maximum)
						{
							Utils.SetControlPropertyValue(progressLabel, "Visible", false);
							Utils.SetControlPropertyValue(progressBar1, "Value", 0);
							sendCommand(0x13);
							break;
						}
						Utils.SetControlPropertyValue(progressBar1, "Value", address > progressBar1.Maximum ? progressBar1.Maximum : address);
						writeToChip();
						break;
					case 0xff:
						s = "Arduino Mega reports unrecognized command: " + buffer[1].ToString("X2");
						Utils.SetControlPropertyValue(fileContentsText, "Text", s);
						break;
					default:
						s = "Unrecognized packet received: ";
						for (i = 1; i < buffer.Length; i++)
						{
							s += buffer[i].ToString("X2") + " ";
						}
						Utils.SetControlPropertyValue(fileContentsText, "Text", s);
						break;
				}
			}
			else
			{
				Utils.SetControlPropertyValue(fileContentsText, "Text", "No response from Arduino Mega 2560 - check port and connections");
			}
		}
		
		/// <summary>
		/// Every command, and so every reply, goes through serialCallback.
		/// </summary>
		private void sendCommand(byte command)
		{
			byte[] sBuffer = new byte[1];
			sBuffer[0] = command;
			sForm.send(sBuffer, 1000, serialCallback);
		}
		
		private void readSignatureButton_Click(object sender, EventArgs e)
		{
			sendCommand(0x11);
		}
		
		private void eraseChipButton_Click(object sender, EventArgs e)
		{
			sendCommand(0x16);
		}
		
		private void powerDownButton_Click(object sender, System.EventArgs e)
		{
			sendCommand(0x13);
		}
		
		private void writeLock1Button_Click(object sender, System.EventArgs e)
		{
			sendCommand(0x17);
		}
		
		private void writeLock2Button_Click(object sender, System.EventArgs e)
		{
			sendCommand(0x18);
		}
		
		/// <summary>
		/// Reading always fetches the full 2048 bytes into the image.
		/// </summary>
		private void readProgramButton_Click(object sender, System.EventArgs e)
		{
			progressLabel.Text = "Reading chip:";
			progressLabel.Visible = true;
			progressBar1.Maximum = 2048;
			progressBar1.Value = 0;
			mode = 1;
			sendCommand(0x14);
		}
		
		/// <summary>
		/// Two passes: the first validates every record and finds the highest end address, and only
		/// if all pass is the image cleared and filled, so a bad file leaves the previous image in
		/// place.
		/// </summary>
		private void loadFile()
		{
			if (loadFileName.Length == 0)
			{
				MessageBox.Show("Please choose a file to load", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				fileContentsText.Text = "";
				return;
			}
			if (Path.GetExtension(loadFileName).ToLower() != ".hex" && Path.GetExtension(loadFileName).ToLower() != ".ihx")
			{
				MessageBox.Show("Please choose a hex file (extension .hex or .ihx)", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				fileContentsText.Text = "";
				return;
			}
			StreamReader sr = null;
			try
			{
				sr = new StreamReader(loadFileName);
			}
			catch (FileNotFoundException) {
				fileContentsText.Text = "";
				return;
			}	
			fileContentsText.Text = sr.ReadToEnd();
			sr.Close();
			int line = 0;
			int memSize = 0;
			foreach (string recString in fileContentsText.Lines)
			{
				line++;
				// Blank lines, such as a trailing newline, are skipped in both passes.
				if (recString.Length == 0) continue;
				if (recString.Length < 11)
				{
					MessageBox.Show("Line " + line.ToString() + " of file is too short", "Hex file format error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				if (recString[0] != ':')
				{
					MessageBox.Show("Line " + line.ToString() + " of file does not start with a colon", "Hex file format error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				string hexBytes = recString.Substring(1);
				// Only upper-case hex digits are accepted.
				for (int i=0; i<hexBytes.Length; i++)
				{
					char d = hexBytes[i];
					if (d<'0'||d>'9')
					{
						if (d<'A'||d>'F')
						{
							MessageBox.Show("Line " + line.ToString() + " of file contains non-hex character(s)", "Hex file format error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
					}
				}
				// Every byte, checksum included, must sum to zero modulo 256.
				byte x = 0;
				for (int i=1; i+1<recString.Length; i += 2)
				{
					x += Convert.ToByte(recString.Substring(i, 2), 16);
				}
				if (x!=0)
				{
					MessageBox.Show("Line " + line.ToString() + " of file has bad checksum", "Hex file format error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				byte recLength = Convert.ToByte(recString.Substring(1, 2), 16);
				// 11 is the colon plus count, address, type and checksum fields; a 16-byte record
				// must be 43 characters.
				if (recString.Length != (2*recLength) + 11)
				{
					MessageBox.Show("Line " + line.ToString() + " of file is wrong length for byte count", "Hex file format error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				byte recType = Convert.ToByte(recString.Substring(7, 2), 16);
				// Only data records (0) and the end record (1) are allowed.
				if (recType > 1)
				{
					MessageBox.Show("Line " + line.ToString() + " of file has record type " + recType.ToString(), "Hex file is not a I8HEX file", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				if (recType == 0)
				{
					int address = Convert.ToInt32(recString.Substring(3, 4), 16);
					if ((address + recLength) > memSize)
					{
						memSize = address + recLength;
					}
				}
			}
			// Checked before the image is cleared, so an oversized file changes nothing.
			if (memSize > 2048)
			{
				MessageBox.Show("Hex file extends beyond memory size (2048 bytes)", "Hex file format error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			for (int i=0; i<2048; i++)
			{
				chipMem[i] = 0xff;
			}
			foreach (string recString in fileContentsText.Lines)
			{
				if (recString.Length == 0) continue;
				// Relies on the first pass, which already validated each line.
				if (Convert.ToByte(recString.Substring(7, 2), 16) == 0)
				{
					int recLength = Convert.ToByte(recString.Substring(1, 2), 16);
					int address = Convert.ToInt32(recString.Substring(3, 4), 16);
					for (int i=0; i<recLength; i++)
					{
						// Data starts at character 9, after the type field.
						chipMem[address+i] = Convert.ToByte(recString.Substring(9+(2*i), 2), 16);
					}
				}
			}
			displayMem(memSize);
		}
		
		private void loadHexButton_Click(object sender, EventArgs e)
		{
			openFileDialog1.FileName = loadFileName;
			openFileDialog1.Filter = "Hex files (*.hex;*.ihx)|*.hex;*.ihx|All files (*.*)|*.*";
			openFileDialog1.FilterIndex = 1;
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				loadFileName = openFileDialog1.FileName;
				Properties.Settings.Default.loadFileName = loadFileName;
				Properties.Settings.Default.Save();
				loadFile();
			}
		}
		
		/// <summary>
		/// Sums the byte pairs after the colon and appends the two's complement; ":00000001" sums
		/// to 01 and gets "FF".
		/// </summary>
		private string addChecksum(string s)
		{
			byte checksum = 0;
			for (int i=1; i<s.Length; i+= 2)
			{
				checksum += Convert.ToByte(s.Substring(i, 2), 16);
			}
			checksum = (byte)~checksum;
			checksum++;
			return s + checksum.ToString("X2");
		}
		
		private void writeHexButton_Click(object sender, EventArgs e)
		{
			saveFileDialog.FileName = "";
			saveFileDialog.Filter = "Hex files (*.hex;*.ihx)|*.hex;*.ihx|All files (*.*)|*.*";
			saveFileDialog.FilterIndex = 1;
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				if (saveFileDialog.FileName.Length == 0)
				{
					MessageBox.Show("Please enter a valid file name for save", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				if (Path.GetExtension(saveFileDialog.FileName).ToLower() != ".hex" && Path.GetExtension(saveFileDialog.FileName).ToLower() != ".ihx")
				{
					MessageBox.Show("Please choose a hex file (extension .hex or .ihx)", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				int nonBlank = 2048;
				while (nonBlank > 0 && chipMem[nonBlank-1] == 255)
				{
					nonBlank--;
				}
				StreamWriter sw = new StreamWriter(saveFileDialog.FileName, false);
				// Records hold 16 bytes except the last; with 40 used bytes they sit at 0, 16 and
				// 32, the last holding 8. An all-blank image writes only the end record.
				for (int offset = 0; offset < nonBlank; offset += 16)
				{
					int length = offset+15 < nonBlank ? 16 : nonBlank-offset;
					string recString = ":" + length.ToString("X2") + offset.ToString("X4") + "00";
					for (int i = offset; i < offset+length; i++)
					{
						recString += chipMem[i].ToString("X2");
					}
					sw.WriteLine(addChecksum(recString));
				}
				sw.WriteLine(addChecksum(":00000001"));
				sw.Flush();
				sw.Close();
			}
		}
		
		/// <summary>
		/// Always sends 16 data bytes with count byte 0x10; address starts at 0 and moves in steps
		/// of 16 up to at most 2032, so the read stays inside the image, and bytes past the used
		/// length go out as 0xff.
		/// </summary>
		private void writeToChip()
		{
			byte[] sBuffer = new byte[18];
			sBuffer[0] = 0x21;
			sBuffer[1] = 0x10;
			for (int i = 0; i < 16; i++)
			{
				sBuffer[2+i] = chipMem[address+i];
			}
			address += 16;
			sForm.send(sBuffer, 1000, serialCallback);
		}
		
		private void writeProgramButton_Click(object sender, EventArgs e)
		{
			// Refused while another transfer has mode set.
			if (mode != 0)
			{
				return;
			}
			int nonBlank = 2048;
			while (nonBlank > 0 && chipMem[nonBlank-1] == 255)
			{
				nonBlank--;
			}
			if (nonBlank == 0)
			{
				MessageBox.Show("Please load a hex file or read a program from a chip first", "Nothing to write", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// The trimmed length is the bar maximum and also where the 0x21 handler stops writing.
			progressBar1.Maximum = nonBlank;
			progressLabel.Text = "Writing chip:";
			progressLabel.Visible = true;
			progressBar1.Value = 0;
			address = 0;
			mode = 2;
			sendCommand(0x14);
		}
		
		/// <summary>
		/// The chip is compared against the image as 0x12 replies arrive; the first difference
		/// stops the read.
		/// </summary>
		private void verifyButton_Click(object sender, EventArgs e)
		{
			Utils.SetControlPropertyValue(fileContentsText, "Text", "");
			progressLabel.Text = "Verifying chip:";
			progressLabel.Visible = true;
			progressBar1.Maximum = 2048;
			progressBar1.Value = 0;
			mode = 3;
			sendCommand(0x14);
		}
	}
}
