using System.Collections;

internal abstract partial class RecordBase
{
	/// <summary>
	/// Every record defines its own '~'-separated key=value form.
	/// </summary>
	public abstract string Serialize();
	public abstract void Deserialize(string value);

	/// <summary>
	/// Both helpers split a record string the same way, through KeyValueParser.
	/// </summary>
	protected SortedList ParseFields(string value)
	{
		return KeyValueParser.ParseKeyValues(value);
	}

	protected SortedList StringToSortedList(string value)
	{
		return KeyValueParser.ParseKeyValues(value);
	}
}
