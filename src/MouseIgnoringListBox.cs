/*
 * A ListBox that drops window messages 0x200 through 0x209 in WndProc, so the base control never
 * handles them; all other messages reach base.WndProc unchanged.
 */
using System.Windows.Forms;

internal sealed partial class MouseIgnoringListBox : ListBox
{
	private System.ComponentModel.Container components = null;

	public MouseIgnoringListBox()
	{
		InitializeComponent();
	}

	[System.Diagnostics.DebuggerNonUserCode()]
	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null) {
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	protected override void WndProc(ref Message m)
	{
		switch (m.Msg)
		{
			case 0x200:
				break;
			case 0x201:
				break;
			case 0x202:
				break;
			case 0x203:
				break;
			case 0x204:
				break;
			case 0x205:
				break;
			case 0x206:
				break;
			case 0x207:
				break;
			case 0x208:
				break;
			case 0x209:
				break;
			// Only codes outside that band reach the base list box's own handling.
			default:
				base.WndProc(ref m);
				break;
		}
	}
}
