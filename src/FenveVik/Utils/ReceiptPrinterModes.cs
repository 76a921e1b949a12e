using FenveVik.Reports;

namespace FenveVik.Utils
{
    #region Receipt Printing Enumerations

    /// <summary>
    /// <para>Encapsulates POS printing modes, to determine</para>
    /// <para>the operating method for printing and reprinting.</para>
    /// </summary>
    public enum ReceiptPrinterModes
    {
        /// <summary>
        /// Values may be stored numerically; keep the order stable.
        /// </summary>
        printReprint = 0,
        printReprintOpen = 1,
        reprint = 2,
        reprintOpen = 3,
        open = 4
    }
    #endregion
}
