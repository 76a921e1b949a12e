using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed partial class TimedButton
{
	/// <summary>
	/// The colour the back colour swaps with on each blink tick.
	/// </summary>
	private Color _BlinkColor;
	/// <summary>
	/// Kept with _OriginalBackColor, because setting BackColor clears it.
	/// </summary>
	private bool _OriginalUseVisualStyleBackColor;

	private void InitializeComponent()
	{
		this.SuspendLayout();
		this.ResumeLayout(false);
	}

	/// <summary>
	/// Blink tick: swaps the back colour between the blink colour and the original one.
	/// </summary>
	private void _UpdateBackColor(object sender, EventArgs e)
	{
		if (this.BackColor == this._BlinkColor) {
			this.BackColor = this._OriginalBackColor;
			this.UseVisualStyleBackColor = this._OriginalUseVisualStyleBackColor;
		}
		else {
			this.BackColor = this._BlinkColor;
		}
	}

	/// <summary>
	/// Starts or stops blinking; stopping restores the original back colour.
	/// </summary>
	public void SetBlinking(bool value)
	{
		if (value) {
			if (!this._BlinkingTimer.Enabled) {
				this._OriginalBackColor = this.BackColor;
				this._OriginalUseVisualStyleBackColor = this.UseVisualStyleBackColor;
				this._BlinkingTimer.Interval = 500;
				this._BlinkingTimer.Start();
			}
		}
		else if (this._BlinkingTimer.Enabled) {
			this._BlinkingTimer.Stop();
			this.BackColor = this._OriginalBackColor;
			this.UseVisualStyleBackColor = this._OriginalUseVisualStyleBackColor;
		}
	}

	/// <summary>
	/// Sets the blink colour.
	/// </summary>
	public void SetBlinkColor(Color value)
	{
		this._BlinkColor = value;
	}

	/// <summary>
	/// While on, the pointer entering the button (a touch on a touch screen) starts it blinking;
	/// turning it off stops the blinking.
	/// </summary>
	public void SetMouseEnterEventHandler(bool value)
	{
		this.MouseEnter -= new EventHandler(this.OnBlinkMouseEnter);
		if (value) {
			this.MouseEnter += new EventHandler(this.OnBlinkMouseEnter);
		}
		else {
			this.SetBlinking(false);
		}
	}

	private void OnBlinkMouseEnter(object sender, EventArgs e)
	{
		this.SetBlinking(true);
	}
}
