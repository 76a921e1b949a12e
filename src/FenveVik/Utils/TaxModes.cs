namespace FenveVik.Utils
{
    /// <summary>
    /// Encapsulates all possible tax modes.
    /// </summary>
    public enum TaxModes
    {
        /// <summary>
        /// Zero, the default, means tax is disabled.
        /// </summary>
        taxDisabled = 0,
        taxInclusive = 1,
        taxExclusive = 2
    }
}
