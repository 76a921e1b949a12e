namespace FenveVik.Reports
{
    /// <summary>
    /// Encapsulates how gratuities are shared in reports.
    /// </summary>
    internal enum GratuityReports
    {
        /// <summary>
        /// Zero, the default, gives the gratuity to the opening waiter only.
        /// </summary>
        openingWaiterOnly = 0,
        sharedAmongWaiters = 1,
        sharedAmongWaitersAndStaff = 2
    }
}
