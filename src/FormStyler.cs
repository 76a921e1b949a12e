using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Placement shared by the program's dialogs, called after InitializeComponent.
/// </summary>
internal static class FormStyler
{
	/// <summary>
	/// Centres the form on the working area of the primary screen.
	/// </summary>
	public static void CenterForm(Form form)
	{
		Rectangle area = Screen.PrimaryScreen.WorkingArea;
		form.StartPosition = FormStartPosition.Manual;
		form.Location = new Point(area.Left + (area.Width - form.Width) / 2, area.Top + (area.Height - form.Height) / 2);
	}
}
