/// <summary>
/// An item line with quantity, id and name, plus the text printed for it on a receipt.
/// </summary>
internal sealed class ValueEntry : RecordBase
{
	private int _Quantity;
	private int _ItemId;
	private string _ItemName;
	private string _ItemTextForReceipt;

	public ValueEntry()
	{
	}

	public ValueEntry(int qty, int itemId, string itemName)
	{
		_Quantity = qty;
		_ItemId = itemId;
		_ItemName = itemName;
		// The parameterless constructor leaves the receipt text null; this one starts it empty.
		this._ItemTextForReceipt = string.Empty;
	}
}
