using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed partial class TimedLabel
{
	/// <summary>
	/// The label is highlighted while it blinks.
	/// </summary>
	private bool _Highlighted;
	/// <summary>
	/// True while the text is hidden (drawn in the back colour) between two ticks.
	/// </summary>
	private bool _TextHidden;
	/// <summary>
	/// The text colour to show again on the next tick or when blinking stops.
	/// </summary>
	private Color _TextColor;

	private void InitializeComponent()
	{
		this.SuspendLayout();
		this.ResumeLayout(false);
	}

	/// <summary>
	/// Blink tick: hides the text by drawing it in the back colour, and shows it again on the next
	/// tick. A colour set by a caller while the text is hidden is kept.
	/// </summary>
	private void timerBlinkingTimer_Tick(object sender, EventArgs e)
	{
		if (this._TextHidden) {
			if (this.ForeColor == this.BackColor) {
				this.ForeColor = this._TextColor;
			}
			this._TextHidden = false;
		}
		else {
			this._TextColor = this.ForeColor;
			this.ForeColor = this.BackColor;
			this._TextHidden = true;
		}
	}

	/// <summary>
	/// Starts or stops blinking; stopping shows the text in its own colour.
	/// </summary>
	public void SetBlinking(bool value)
	{
		if (value) {
			this._BlinkingTimer.Interval = 500;
			this._BlinkingTimer.Start();
		}
		else {
			this._BlinkingTimer.Stop();
			if (this._TextHidden) {
				if (this.ForeColor == this.BackColor) {
					this.ForeColor = this._TextColor;
				}
				this._TextHidden = false;
			}
		}
	}

	/// <summary>
	/// A highlighted label blinks until it is set back.
	/// </summary>
	public void SetHighlighted(bool value)
	{
		this._Highlighted = value;
		this.SetBlinking(value);
	}

	public bool IsHighlighted()
	{
		return this._Highlighted;
	}
}
