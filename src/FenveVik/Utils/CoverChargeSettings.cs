namespace FenveVik.Utils
{
    #region Cover Charge Enumerations

    /// <summary>
    /// Encapsulates what a cover charge is based on.
    /// </summary>
    public enum CoverChargeSubjects
    {
        /// <summary>
        /// Choose whether the charge is measured against patron count or against value.
        /// </summary>
        patrons = 0,
        value = 1
    }

    /// <summary>
    /// Encapsulates how a cover charge value is expressed.
    /// </summary>
    public enum CoverChargeValueTypes
    {
        /// <summary>
        /// Choose whether the charge value is a percentage or a fixed amount.
        /// </summary>
        percentage = 0,
        amount = 1
    }

    /// <summary>
    /// Encapsulates the comparison that triggers a cover charge.
    /// </summary>
    public enum CoverChargeTriggers
    {
        /// <summary>
        /// Choose whether the charge applies above or below the threshold.
        /// </summary>
        greater = 0,
        less = 1
    }

    /// <summary>
    /// Encapsulates the kinds of cover charge.
    /// </summary>
    public enum CoverChargeTypes
    {
        /// <summary>
        /// Zero is the default.
        /// </summary>
        gratuity = 0,
        income = 1
    }
    #endregion
}
