using System;
using System.Threading;
using System.Windows.Forms;

internal static class Program
{
	static Mutex mux;
	[STAThread]
	static void Main()
	{
		bool aNotRunning;
		// A named mutex owned for the process lifetime lets only one instance start. When another
		// process already holds it, Main returns at once.
		mux = new Mutex(true, "ServipointForWindows", out aNotRunning);
		if (aNotRunning == true)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			SplashForm loginForm = new SplashForm();
			loginForm.ShowDialog();
			Application.Run(new MainForm());
			loginForm.ShowDialog();
			loginForm.Dispose();
		}
	}
}
