namespace AT89C2051Programmer
{
	partial class Form1
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comPortComboBox;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.TextBox fileContentsText;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Button readSignatureButton;
		private System.Windows.Forms.Button readProgramButton;
		private System.Windows.Forms.Button writeHexButton;
		private System.Windows.Forms.Button loadHexButton;
		private System.Windows.Forms.Button eraseChipButton;
		private System.Windows.Forms.Button writeProgramButton;
		private System.Windows.Forms.Button powerDownButton;
		private System.Windows.Forms.Button writeLock1Button;
		private System.Windows.Forms.Button writeLock2Button;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.Label progressLabel;
		private System.Windows.Forms.Button verifyButton;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.label1 = new System.Windows.Forms.Label();
			this.comPortComboBox = new System.Windows.Forms.ComboBox();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.fileContentsText = new System.Windows.Forms.TextBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.readSignatureButton = new System.Windows.Forms.Button();
			this.readProgramButton = new System.Windows.Forms.Button();
			this.writeHexButton = new System.Windows.Forms.Button();
			this.loadHexButton = new System.Windows.Forms.Button();
			this.eraseChipButton = new System.Windows.Forms.Button();
			this.writeProgramButton = new System.Windows.Forms.Button();
			this.powerDownButton = new System.Windows.Forms.Button();
			this.writeLock1Button = new System.Windows.Forms.Button();
			this.writeLock2Button = new System.Windows.Forms.Button();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.progressLabel = new System.Windows.Forms.Label();
			this.verifyButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(84, 13);
			this.label1.TabIndex = 16;
			this.label1.Text = "Select com port:";
			// 
			// comPortComboBox
			// 
			this.comPortComboBox.FormattingEnabled = true;
			this.comPortComboBox.Location = new System.Drawing.Point(102, 12);
			this.comPortComboBox.Name = "comPortComboBox";
			this.comPortComboBox.Size = new System.Drawing.Size(73, 21);
			this.comPortComboBox.TabIndex = 15;
			this.comPortComboBox.SelectedIndexChanged += new System.EventHandler(this.comPortComboBox_SelectedIndexChanged);
			this.comPortComboBox.MouseEnter += new System.EventHandler(this.comPortComboBox_MouseEnter);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			// 
			// fileContentsText
			// 
			this.fileContentsText.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.fileContentsText.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.fileContentsText.Location = new System.Drawing.Point(0, 97);
			this.fileContentsText.Multiline = true;
			this.fileContentsText.Name = "fileContentsText";
			this.fileContentsText.ReadOnly = true;
			this.fileContentsText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.fileContentsText.Size = new System.Drawing.Size(983, 164);
			this.fileContentsText.TabIndex = 19;
			// 
			// readSignatureButton
			// 
			this.readSignatureButton.AutoSize = true;
			this.readSignatureButton.Location = new System.Drawing.Point(181, 10);
			this.readSignatureButton.Name = "readSignatureButton";
			this.readSignatureButton.Size = new System.Drawing.Size(140, 23);
			this.readSignatureButton.TabIndex = 20;
			this.readSignatureButton.Text = "Read chip signature bytes";
			this.readSignatureButton.UseVisualStyleBackColor = true;
			this.readSignatureButton.Click += new System.EventHandler(this.readSignatureButton_Click);
			// 
			// readProgramButton
			// 
			this.readProgramButton.AutoSize = true;
			this.readProgramButton.Location = new System.Drawing.Point(327, 10);
			this.readProgramButton.Name = "readProgramButton";
			this.readProgramButton.Size = new System.Drawing.Size(130, 23);
			this.readProgramButton.TabIndex = 21;
			this.readProgramButton.Text = "Read program from chip";
			this.readProgramButton.UseVisualStyleBackColor = true;
			this.readProgramButton.Click += new System.EventHandler(this.readProgramButton_Click);
			// 
			// writeHexButton
			// 
			this.writeHexButton.AutoSize = true;
			this.writeHexButton.Location = new System.Drawing.Point(463, 10);
			this.writeHexButton.Name = "writeHexButton";
			this.writeHexButton.Size = new System.Drawing.Size(90, 23);
			this.writeHexButton.TabIndex = 22;
			this.writeHexButton.Text = "Write to hex file";
			this.writeHexButton.UseVisualStyleBackColor = true;
			this.writeHexButton.Click += new System.EventHandler(this.writeHexButton_Click);
			// 
			// loadHexButton
			// 
			this.loadHexButton.AutoSize = true;
			this.loadHexButton.Location = new System.Drawing.Point(632, 10);
			this.loadHexButton.Name = "loadHexButton";
			this.loadHexButton.Size = new System.Drawing.Size(77, 23);
			this.loadHexButton.TabIndex = 23;
			this.loadHexButton.Text = "Load hex file";
			this.loadHexButton.UseVisualStyleBackColor = true;
			this.loadHexButton.Click += new System.EventHandler(this.loadHexButton_Click);
			// 
			// eraseChipButton
			// 
			this.eraseChipButton.AutoSize = true;
			this.eraseChipButton.Location = new System.Drawing.Point(559, 10);
			this.eraseChipButton.Name = "eraseChipButton";
			this.eraseChipButton.Size = new System.Drawing.Size(67, 23);
			this.eraseChipButton.TabIndex = 24;
			this.eraseChipButton.Text = "Erase chip";
			this.eraseChipButton.UseVisualStyleBackColor = true;
			this.eraseChipButton.Click += new System.EventHandler(this.eraseChipButton_Click);
			// 
			// writeProgramButton
			// 
			this.writeProgramButton.AutoSize = true;
			this.writeProgramButton.Location = new System.Drawing.Point(715, 10);
			this.writeProgramButton.Name = "writeProgramButton";
			this.writeProgramButton.Size = new System.Drawing.Size(118, 23);
			this.writeProgramButton.TabIndex = 25;
			this.writeProgramButton.Text = "Write program to chip";
			this.writeProgramButton.UseVisualStyleBackColor = true;
			this.writeProgramButton.Click += new System.EventHandler(this.writeProgramButton_Click);
			// 
			// powerDownButton
			// 
			this.powerDownButton.AutoSize = true;
			this.powerDownButton.Location = new System.Drawing.Point(369, 39);
			this.powerDownButton.Name = "powerDownButton";
			this.powerDownButton.Size = new System.Drawing.Size(99, 23);
			this.powerDownButton.TabIndex = 26;
			this.powerDownButton.Text = "Power down chip";
			this.powerDownButton.UseVisualStyleBackColor = true;
			this.powerDownButton.Click += new System.EventHandler(this.powerDownButton_Click);
			// 
			// writeLock1Button
			// 
			this.writeLock1Button.AutoSize = true;
			this.writeLock1Button.Location = new System.Drawing.Point(181, 39);
			this.writeLock1Button.Name = "writeLock1Button";
			this.writeLock1Button.Size = new System.Drawing.Size(88, 23);
			this.writeLock1Button.TabIndex = 27;
			this.writeLock1Button.Text = "Write lock bit 1";
			this.writeLock1Button.UseVisualStyleBackColor = true;
			this.writeLock1Button.Click += new System.EventHandler(this.writeLock1Button_Click);
			// 
			// writeLock2Button
			// 
			this.writeLock2Button.AutoSize = true;
			this.writeLock2Button.Location = new System.Drawing.Point(275, 39);
			this.writeLock2Button.Name = "writeLock2Button";
			this.writeLock2Button.Size = new System.Drawing.Size(88, 23);
			this.writeLock2Button.TabIndex = 28;
			this.writeLock2Button.Text = "Write lock bit 2";
			this.writeLock2Button.UseVisualStyleBackColor = true;
			this.writeLock2Button.Click += new System.EventHandler(this.writeLock2Button_Click);
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(181, 68);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(757, 23);
			this.progressBar1.TabIndex = 29;
			// 
			// progressLabel
			// 
			this.progressLabel.Location = new System.Drawing.Point(12, 68);
			this.progressLabel.Name = "progressLabel";
			this.progressLabel.Size = new System.Drawing.Size(163, 23);
			this.progressLabel.TabIndex = 30;
			this.progressLabel.Text = "progressLabel";
			this.progressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.progressLabel.Visible = false;
			// 
			// verifyButton
			// 
			this.verifyButton.AutoSize = true;
			this.verifyButton.Location = new System.Drawing.Point(839, 10);
			this.verifyButton.Name = "verifyButton";
			this.verifyButton.Size = new System.Drawing.Size(84, 23);
			this.verifyButton.TabIndex = 31;
			this.verifyButton.Text = "Verify program";
			this.verifyButton.UseVisualStyleBackColor = true;
			this.verifyButton.Click += new System.EventHandler(this.verifyButton_Click);
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(983, 261);
			this.Controls.Add(this.verifyButton);
			this.Controls.Add(this.progressLabel);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.writeLock2Button);
			this.Controls.Add(this.writeLock1Button);
			this.Controls.Add(this.powerDownButton);
			this.Controls.Add(this.writeProgramButton);
			this.Controls.Add(this.eraseChipButton);
			this.Controls.Add(this.loadHexButton);
			this.Controls.Add(this.writeHexButton);
			this.Controls.Add(this.readProgramButton);
			this.Controls.Add(this.readSignatureButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comPortComboBox);
			this.Controls.Add(this.fileContentsText);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Form1";
			this.Text = "AT89C2051Programmer";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.Resize += new System.EventHandler(this.Form1_Resize);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
