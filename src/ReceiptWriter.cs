using System;
using System.Text;

/// <summary>
/// One print job for a receipt or kitchen-ticket printer: 42-column text lines with ESC/POS
/// commands for bold, font, feed and cut. Lines whose flag is true are centred on the line, as
/// the on-screen receipt centres the same lines; the others are laid out by the caller. Print
/// hands the job to the printer named in the constructor.
/// </summary>
internal sealed class ReceiptWriter
{
	/// <summary>
	/// Characters per line of the receipt paper.
	/// </summary>
	public const int LineWidth = 42;

	private const char ESC = '\x1B';
	private const char GS = '\x1D';
	private const char LF = '\n';

	private readonly string printer;
	private readonly StringBuilder job = new StringBuilder();

	public ReceiptWriter(string printer)
	{
		this.printer = printer;
	}

	/// <summary>
	/// Adds a line, centred when center is true.
	/// </summary>
	public void AddLine(string text, bool center)
	{
		this.job.Append(Layout(text, center)).Append(LF);
	}

	/// <summary>
	/// Adds a bold line, centred when center is true.
	/// </summary>
	public void AddBoldLine(string text, bool center)
	{
		this.job.Append(ESC).Append('E').Append((char)1);
		this.job.Append(Layout(text, center)).Append(LF);
		this.job.Append(ESC).Append('E').Append((char)0);
	}

	/// <summary>
	/// Adds a line that is always centred; every caller also passes true for center.
	/// </summary>
	public void AddCenteredLine(string text, bool center)
	{
		this.job.Append(Layout(text, true)).Append(LF);
	}

	/// <summary>
	/// Selects the print mode (font) for the lines that follow; 0 is the normal font.
	/// </summary>
	public void SetFont(int font)
	{
		this.job.Append(ESC).Append('!').Append((char)(font & 0xFF));
	}

	/// <summary>
	/// Feeds the paper by count empty lines.
	/// </summary>
	public void FeedLines(byte count)
	{
		this.job.Append(ESC).Append('d').Append((char)count);
	}

	/// <summary>
	/// Cuts the paper.
	/// </summary>
	public void Cut()
	{
		this.job.Append(GS).Append('V').Append((char)0);
	}

	/// <summary>
	/// Sends the job to the printer under the given job name.
	/// </summary>
	public void Print(string jobName)
	{
		ReceiptPrinter.Print(this.printer, jobName, this.job.ToString());
	}

	/// <summary>
	/// Centres as the screen receipt does (21 - length / 2 spaces); a text too long to centre is
	/// left as it is.
	/// </summary>
	private static string Layout(string text, bool center)
	{
		if (text == null) {
			text = string.Empty;
		}
		if (center) {
			int padding = LineWidth / 2 - text.Length / 2;
			if (padding > 0) {
				return new string(' ', padding) + text;
			}
		}
		return text;
	}
}
