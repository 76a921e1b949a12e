/// <summary>
/// Value checks shared by the printing code.
/// </summary>
internal static class Validator
{
	/// <summary>
	/// True for a string that is neither null nor empty.
	/// </summary>
	public static bool HasValue(string value)
	{
		return !string.IsNullOrEmpty(value);
	}
}
