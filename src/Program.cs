/*
 * Runs the default D33001 instance as the main form; closing it ends the application.
 */
namespace TellaLix.DemoBoards.DC2100A;

using global::System;
using global::System.Windows.Forms;

internal static class Program
{
	[STAThread]
	private static void Main()
	{
		Application.EnableVisualStyles();
		Application.Run(My.MyProject.Forms.D33001);
	}
}
