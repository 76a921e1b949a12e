namespace FenveVik.Data.Domain
{
    /// <summary>
    /// Encapsulates all possible DBActions.
    /// </summary>
    internal enum DBActions
    {
        /// <summary>
        /// Zero is the default for an unset field.
        /// </summary>
        none = 0,
        add = 1,
        update = 2,
        remove = 3
    }
}
