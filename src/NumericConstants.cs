/// <summary>
/// Holds the decimal constants zero and one as compile-time values.
/// </summary>
sealed class NumericConstants
{
	public const decimal Zero = 0;
	public const decimal One = 1;
}
