using System;

/// <summary>
/// The session of this till: station code, group, operator and the activation key handed over from
/// the printer port. The key is kept as given and never parsed.
/// </summary>
internal sealed class SessionInfo
{
	private string station;
	private string group;
	private string operatorId;
	private string key;

	/// <summary>
	/// A station code that is empty or does not start with 'A' to 'Z' becomes "A", because the
	/// ports are computed from its first character. A null group or operator becomes empty.
	/// </summary>
	public SessionInfo(string station, string group, string operatorId, string key)
	{
		if (station == null || station.Length == 0 || station[0] < 'A' || station[0] > 'Z')
		{
			station = "A";
		}
		this.station = station;
		this.group = group == null ? string.Empty : group;
		this.operatorId = operatorId == null ? string.Empty : operatorId;
		this.key = key;
	}

	public string GetStationCode()
	{
		return this.station;
	}

	/// <summary>
	/// The multicast serial of this till's group.
	/// </summary>
	public string GetGroup()
	{
		return this.group;
	}

	public string GetOperatorId()
	{
		return this.operatorId;
	}

	/// <summary>
	/// Always false. Validation is the vendor's licence service, which is not present here.
	/// </summary>
	public bool IsActivated()
	{
		return false;
	}

	public bool IsActive()
	{
		return this.IsActivated();
	}

	/// <summary>
	/// No activation is recorded, so the earliest date is returned.
	/// </summary>
	public DateTime GetActivationDate()
	{
		return DateTime.MinValue;
	}

	public DateTime GetPingDate()
	{
		return DateTime.MinValue;
	}

	public void ClearActivationKey()
	{
		this.key = string.Empty;
	}

	public string GetTimeString()
	{
		return DateTime.Now.ToShortTimeString();
	}

	public bool ReNewSystem
	{
		get { return false; }
	}
}
