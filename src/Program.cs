/*
 * Starts the Windows Forms app with visual styles and GDI+ text rendering, then runs FormMain
 * until it closes.
 */
using System;
using System.Windows.Forms;

namespace GW3_Program_Loader
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new FormMain());
		}
	} // class Program
} // namespace GW3_Program_Loader
