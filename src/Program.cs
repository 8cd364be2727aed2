/*
 * Runs MainForm as the application's main window.
 */
using System;
using System.Windows.Forms;

namespace DradeZa
{
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			Application.Run(new Windows.MainForm());
		}
	}
}
