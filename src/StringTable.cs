/// <summary>
/// Stand-in for the program's string table. The encoded string resource the ids refer to is not
/// part of these sources, so nothing is decoded here: every lookup returns the id itself as text,
/// and screens, receipts and files show ids where the program would show its texts.
/// </summary>
internal static class StringTable
{
	public static string Get(int id)
	{
		return id.ToString();
	}

	public static string qz(int id) { return Get(id); }

	public static string GetString(int id) { return Get(id); }
}
