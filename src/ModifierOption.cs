using System;
using System.Collections;
using System.Text;
using FenveVik.Data.Domain;

/// <summary>
/// A product or modifier on a slot button: page, slot index, name, group and price. Keyed by page
/// and slot, so a slot whose name is emptied can still be found and removed.
/// </summary>
internal sealed class ModifierOption : RecordBase
{
	private int page;
	private int slot;
	private string name;
	private string group;
	private decimal price;
	/// <summary>
	/// Counts taps on this till. It is not serialized, not copied and does not set Dirty.
	/// </summary>
	public int TapCount;

	public ModifierOption()
	{
	}

	public ModifierOption(int page, int slot, string name, string group, decimal price)
	{
		this.page = page;
		this.slot = slot;
		this.name = name;
		this.group = group;
		this.price = price;
	}

	public int Page
	{
		get { return this.page; }
	}

	public int Slot
	{
		get { return this.slot; }
	}

	public string Name
	{
		get { return this.name; }
		set { base.Dirty = true; this.name = value; }
	}

	/// <summary>
	/// Only one option of a group can be picked in a multi-selection.
	/// </summary>
	public string Group
	{
		get { return this.group; }
		set { base.Dirty = true; this.group = value; }
	}

	/// <summary>
	/// Example: page 2, slot 5 gives "2,5".
	/// </summary>
	public string ToKey()
	{
		return this.page.ToString() + "," + this.slot.ToString();
	}

	public string GetName()
	{
		return this.name;
	}

	public decimal GetPrice()
	{
		return this.price;
	}

	public void SetPrice(decimal price)
	{
		base.Dirty = true; this.price = price;
	}

	/// <summary>
	/// Copies page, slot, name, group and price. TapCount, DbAction and Dirty stay as they are.
	/// </summary>
	public void CopyFrom(ModifierOption option)
	{
		this.page = option.page;
		this.slot = option.slot;
		this.name = option.name;
		this.group = option.group;
		this.price = option.price;
	}

	public override string Serialize()
	{
		StringBuilder sb = new StringBuilder(StringTable.GetString(-445545806));
		sb.Append('~');
		sb.Append("mode=");
		sb.Append(this.DbAction);
		sb.Append('~');
		sb.Append("page=");
		sb.Append(this.page);
		sb.Append('~');
		sb.Append("slot=");
		sb.Append(this.slot);
		sb.Append('~');
		sb.Append("name=");
		sb.Append(this.name);
		sb.Append('~');
		sb.Append("group=");
		sb.Append(this.group);
		sb.Append('~');
		sb.Append("price=");
		sb.Append(this.price);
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
		index = sl.IndexOfKey("page");
		if (index > -1) {
			this.page = Convert.ToInt32(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("slot");
		if (index > -1) {
			this.slot = Convert.ToInt32(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("name");
		if (index > -1) {
			this.name = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey("group");
		if (index > -1) {
			this.group = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey("price");
		if (index > -1) {
			this.price = Convert.ToDecimal(sl.GetByIndex(index) as string);
		}
	}
}
