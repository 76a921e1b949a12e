/*
 * Holds receipt printer settings as a record whose setters each mark it Dirty, with Serialize and
 * Deserialize converting its six fields to and from a tilde-separated key=value text. The header
 * and every field key except mode come from StringTable lookups by number, so a key in Deserialize
 * finds its value only when its lookup yields the same text that Serialize's lookup wrote.
 */
using System;
using System.Collections;
using System.Text;
using FenveVik.Data.Domain;
using FenveVik.Utils;

internal sealed class ReceiptPrinterSettings : RecordBase
{
	private string _PrinterName;
	private int _Copies;
	private int _LineWidth;
	private int _Margin;
	private ReceiptPrinterModes _PrintMode;
	private string _Template;

	public ReceiptPrinterSettings()
	{
	}

	public string PrinterName()
	{
		return _PrinterName;
	}
	public void PrinterName(string printerName)
	{
		base.Dirty = true;
		_PrinterName = printerName;
	}
	public int Copies()
	{
		return _Copies;
	}
	public void Copies(int copies)
	{
		base.Dirty = true;
		_Copies = copies;
	}
	public int LineWidth()
	{
		return _LineWidth;
	}
	public void LineWidth(int lineWidth)
	{
		base.Dirty = true;
		_LineWidth = lineWidth;
	}
	public int Margin()
	{
		return _Margin;
	}
	public void Margin(int margin)
	{
		base.Dirty = true;
		_Margin = margin;
	}
	public ReceiptPrinterModes PrintMode()
	{
		return _PrintMode;
	}
	public void PrintMode(ReceiptPrinterModes printMode)
	{
		base.Dirty = true;
		_PrintMode = printMode;
	}
	public string Template()
	{
		return _Template;
	}
	public void Template(string template)
	{
		base.Dirty = true;
		_Template = template;
	}

	/// <summary>
	/// No '~' follows the template value, so it is always the last entry of the text.
	/// </summary>
	public override string Serialize()
	{
		StringBuilder sb = new StringBuilder(StringTable.qz(-445529644));
		sb.Append(StringTable.qz(-445528845));
		sb.Append('~');
		sb.Append("mode=");
		sb.Append(this.DbAction);
		sb.Append('~');
		sb.Append(StringTable.qz(-445528958));
		sb.Append(this._PrinterName);
		sb.Append('~');
		sb.Append(StringTable.qz(-445528917));
		sb.Append(this._Copies);
		sb.Append('~');
		sb.Append(StringTable.qz(-445528908));
		sb.Append(this._LineWidth);
		sb.Append('~');
		sb.Append(StringTable.qz(-445529004));
		sb.Append(this._Margin);
		sb.Append('~');
		sb.Append(StringTable.qz(-445528961));
		sb.Append(this._PrintMode);
		sb.Append('~');
		sb.Append(StringTable.qz(-445529063));
		sb.Append(this._Template);
		return sb.ToString();
	}

	public override void Deserialize(string payload)
	{
		SortedList sl = StringToSortedList(payload);
		int index = sl.IndexOfKey("mode");
		if (index > -1) {
			// Enum.Parse needs the enum name as Serialize wrote it, for example "add" and not a
			// number.
			DbAction = (DBActions)Enum.Parse(typeof(DBActions), sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey(StringTable.qz(-445529053));
		if (index > -1) {
			this._PrinterName = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey(StringTable.qz(-445528119));
		if (index > -1) {
			// Convert.ToInt32 gives 0 for a null value and throws on non-numeric text; copies,
			// line width and margin are stored with no range check.
			this._Copies = Convert.ToInt32(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey(StringTable.qz(-445528109));
		if (index > -1) {
			this._LineWidth = Convert.ToInt32(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey(StringTable.qz(-445528080));
		if (index > -1) {
			this._Margin = Convert.ToInt32(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey(StringTable.qz(-445528168));
		if (index > -1) {
			// Enum.Parse throws ArgumentException for a name that is not in ReceiptPrinterModes
			// and ArgumentNullException when the value is null.
			this._PrintMode = (ReceiptPrinterModes)Enum.Parse(typeof(ReceiptPrinterModes), sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey(StringTable.qz(-445528157));
		if (index > -1) {
			this._Template = sl.GetByIndex(index) as string;
		}
	}
}
