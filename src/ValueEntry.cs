/*
 * Holds one value entry made of a quantity, an item id, an item name and a receipt text, with a
 * field copy and the tilde-separated key=value text form used by the other record classes. ToKey
 * joins quantity and id into a lookup key.
 */
using System;
using System.Collections;
using System.Text;
using FenveVik.Data.Domain;

internal sealed class ValueEntry : RecordBase
{
	private int _Quantity;
	private int _ItemId;
	private string _ItemName;
	private string _ItemTextForReceipt;

	/// <summary>
	/// This constructor leaves the receipt text null, while the three-argument one sets it to
	/// empty.
	/// </summary>
	public ValueEntry()
	{
	}

	public ValueEntry(int qty, int itemId, string itemName)
	{
		_Quantity = qty;
		_ItemId = itemId;
		_ItemName = itemName;
		this._ItemTextForReceipt = string.Empty;
	}

	/// <summary>
	/// Example: quantity 2, item id 5 gives "2,5". The first number keeps separate lists apart.
	/// </summary>
	public string ToKey()
	{
		return _Quantity.ToString() + "," + _ItemId.ToString();
	}

	public string GetText()
	{
		return _ItemName;
	}

	/// <summary>
	/// The receipt text; empty means no value.
	/// </summary>
	public string GetValue()
	{
		return _ItemTextForReceipt;
	}

	/// <summary>
	/// Copies the four fields straight from entry's private fields; Dirty, DbAction and Revision
	/// are not copied.
	/// </summary>
	public void CopyFrom(ValueEntry entry)
	{
		_Quantity = entry._Quantity;
		_ItemId = entry._ItemId;
		_ItemName = entry._ItemName;
		_ItemTextForReceipt = entry._ItemTextForReceipt;
	}

	public override string Serialize()
	{
		// The header comes from StringTable rather than a literal type name; the receipt text is
		// written last with no '~' after it.
		StringBuilder sb = new StringBuilder(StringTable.GetString(-445545853));
		sb.Append('~');
		sb.Append("mode=");
		sb.Append(this.DbAction);
		sb.Append('~');
		sb.Append("quantity=");
		sb.Append(this._Quantity);
		sb.Append('~');
		sb.Append("itemid=");
		sb.Append(this._ItemId);
		sb.Append('~');
		sb.Append("itemname=");
		sb.Append(this._ItemName);
		sb.Append('~');
		sb.Append("itemtext=");
		sb.Append(this._ItemTextForReceipt);
		return sb.ToString();
	}

	/// <summary>
	/// Missing keys leave their fields unchanged.
	/// </summary>
	public override void Deserialize(string payload)
	{
		SortedList sl = StringToSortedList(payload);
		int index = sl.IndexOfKey("mode");
		if (index > -1) {
			DbAction = (DBActions)Enum.Parse(typeof(DBActions), sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("quantity");
		if (index > -1) {
			this._Quantity = Convert.ToInt32(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("itemid");
		if (index > -1) {
			this._ItemId = Convert.ToInt32(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("itemname");
		if (index > -1) {
			this._ItemName = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey("itemtext");
		if (index > -1) {
			this._ItemTextForReceipt = sl.GetByIndex(index) as string;
		}
	}
}
