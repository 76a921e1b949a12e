using System;
using System.Collections;
using System.Text;
using FenveVik.Data.Domain;

/// <summary>
/// A product: its code (the key), name, and the keys of its category and kitchen route in the
/// gratuity store. Data arrives only from the file or from another till.
/// </summary>
internal sealed class AlertRequest : RecordBase
{
	private string code;
	private string name;
	private string categoryKey;
	private string routeKey;

	public AlertRequest()
	{
	}

	public string ToKey()
	{
		return this.code;
	}

	public string GetName()
	{
		return this.name;
	}

	public string GetCategoryKey()
	{
		return this.categoryKey;
	}

	public string GetRouteKey()
	{
		return this.routeKey;
	}

	public void CopyFrom(AlertRequest request)
	{
		this.code = request.code;
		this.name = request.name;
		this.categoryKey = request.categoryKey;
		this.routeKey = request.routeKey;
	}

	public override string Serialize()
	{
		StringBuilder sb = new StringBuilder(StringTable.GetString(-445545883));
		sb.Append('~');
		sb.Append("mode=");
		sb.Append(this.DbAction);
		sb.Append('~');
		sb.Append("code=");
		sb.Append(this.code);
		sb.Append('~');
		sb.Append("name=");
		sb.Append(this.name);
		sb.Append('~');
		sb.Append("categorykey=");
		sb.Append(this.categoryKey);
		sb.Append('~');
		sb.Append("routekey=");
		sb.Append(this.routeKey);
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
		index = sl.IndexOfKey("code");
		if (index > -1) {
			this.code = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey("name");
		if (index > -1) {
			this.name = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey("categorykey");
		if (index > -1) {
			this.categoryKey = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey("routekey");
		if (index > -1) {
			this.routeKey = sl.GetByIndex(index) as string;
		}
	}
}
