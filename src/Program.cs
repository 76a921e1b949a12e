using System;
using System.Threading;
using System.Windows.Forms;

internal static class Program
{
	static Mutex mutex;
	[STAThread]
	static void Main()
	{
		bool createdNew;
		// A named mutex owned for the process lifetime lets only one instance start. When another
		// process already holds it, Main returns at once.
		mutex = new Mutex(true, "ServipointForWindows", out createdNew);
		if (createdNew == true)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			SplashForm splashForm = new SplashForm();
			splashForm.ShowDialog();
			Application.Run(new MainForm());
			splashForm.ShowDialog();
			splashForm.Dispose();
		}
	}
}
