/*
 * Starts the Windows Forms application and runs Form1 as its main window.
 */
using System;
using System.Windows.Forms;

namespace AT89C2051Programmer
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new Form1());
		}
	}
}
