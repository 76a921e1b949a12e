using System;
using System.IO;
using System.Text;
using System.Threading;

/// <summary>
/// STAND-IN for the receipt printer device, which is not part of these sources. It does not
/// print: each job is written to its own text file in the spool folder under the POS data
/// folder (PosData.PrinterStore.GetPrimaryText() + "spool\"), so a run can read what was printed.
///
/// File name: printer_job_yyyyMMdd-HHmmss-fff_counter.txt (characters other than letters, digits,
/// '-' and '.' become '_'; the counter keeps repeated jobs apart).
/// File content (UTF-8):
///   PRINTER: the printer name
///   JOB: the job name
///   ------------------------------------------ (42 dashes; the paper starts below)
///   the job's lines, one per line, as laid out by ReceiptWriter (bold is plain text)
///   "&lt;&lt;FONT n&gt;&gt;" where the print mode (font) n is selected
///   an empty line for each line fed
///   "&lt;&lt;CUT&gt;&gt;" where the paper is cut
/// Lines longer than 42 columns are written whole; the paper would wrap them.
/// </summary>
internal static class ReceiptPrinter
{
	private static int counter;

	public static void Print(string printer, string jobName, string job)
	{
		string folder = PosData.PrinterStore.GetPrimaryText() + "spool\\";
		Directory.CreateDirectory(folder);

		string stem = SafeName(printer) + "_" + SafeName(jobName) + "_" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff");
		string path;
		do {
			path = folder + stem + "_" + Interlocked.Increment(ref counter) + ".txt";
		} while (File.Exists(path));

		StringBuilder text = new StringBuilder();
		text.AppendLine("PRINTER: " + printer);
		text.AppendLine("JOB: " + jobName);
		text.AppendLine(new string('-', ReceiptWriter.LineWidth));
		Render(job, text);

		File.WriteAllText(path, text.ToString(), Encoding.UTF8);
	}

	/// <summary>
	/// Turns the job's ESC/POS text into readable lines: ESC E n (bold) is dropped, ESC ! n shows
	/// as a font marker, ESC d n as n empty lines, GS V n as a cut marker. Other control
	/// characters are dropped.
	/// </summary>
	private static void Render(string job, StringBuilder text)
	{
		StringBuilder line = new StringBuilder();
		int i = 0;
		while (i < job.Length) {
			char c = job[i];
			if (c == '\n') {
				text.AppendLine(line.ToString());
				line.Length = 0;
				i++;
			}
			else if ((c == '\x1B' || c == '\x1D') && i + 2 < job.Length) {
				char command = job[i + 1];
				int n = job[i + 2];
				if (c == '\x1B' && command == '!') {
					Flush(line, text);
					text.AppendLine("<<FONT " + n + ">>");
				}
				else if (c == '\x1B' && command == 'd') {
					Flush(line, text);
					for (int k = 0; k < n; k++) {
						text.AppendLine();
					}
				}
				else if (c == '\x1D' && command == 'V') {
					Flush(line, text);
					text.AppendLine("<<CUT>>");
				}
				i += 3;
			}
			else {
				if (!char.IsControl(c)) {
					line.Append(c);
				}
				i++;
			}
		}
		Flush(line, text);
	}

	private static void Flush(StringBuilder line, StringBuilder text)
	{
		if (line.Length > 0) {
			text.AppendLine(line.ToString());
			line.Length = 0;
		}
	}

	private static string SafeName(string name)
	{
		StringBuilder safe = new StringBuilder();
		foreach (char c in name ?? string.Empty) {
			safe.Append(char.IsLetterOrDigit(c) || c == '-' || c == '.' ? c : '_');
		}
		return safe.ToString();
	}
}
