using System;
using System.Windows.Forms;

internal sealed partial class TimedLabel : Label
{
	/// <summary>
	/// Designer container; null unless the designer adds components.
	/// </summary>
	private System.ComponentModel.Container components = null;
	/// <summary>
	/// Created in code rather than by the designer, so components.Dispose does not cover it; Dispose
	/// releases it itself.
	/// </summary>
	private Timer _BlinkingTimer;

	public TimedLabel()
	{
		InitializeComponent();
		this._BlinkingTimer = new Timer();
		// The tick handler is declared in the other half of this partial class.
		this._BlinkingTimer.Tick += new EventHandler(this.timerBlinkingTimer_Tick);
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
