using System;
using System.Windows.Forms;
using System.Drawing;

internal sealed partial class TimedButton : Button
{
	/// <summary>
	/// Designer container; it stays null unless the designer adds components, so Dispose checks for
	/// that.
	/// </summary>
	private System.ComponentModel.Container components = null;
	/// <summary>
	/// Blink timer. The constructor creates it outside the designer container, so Dispose releases
	/// it itself.
	/// </summary>
	private Timer _BlinkingTimer;
	/// <summary>
	/// Holds the back colour to go back to when blinking stops.
	/// </summary>
	private Color _OriginalBackColor;

	public TimedButton()
	{
		InitializeComponent();
		this._BlinkingTimer = new Timer();
		// The tick handler is declared in the other half of this partial class.
		this._BlinkingTimer.Tick += new EventHandler(this._UpdateBackColor);
	}

	[System.Diagnostics.DebuggerNonUserCode()]
	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null) {
			this.components.Dispose();
		}
		if (disposing) {
			this._BlinkingTimer.Dispose();
		}
		base.Dispose(disposing);
	}
}
