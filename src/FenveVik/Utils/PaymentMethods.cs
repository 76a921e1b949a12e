namespace FenveVik.Utils
{
    /// <summary>
    /// Encapsulates all possible payment methods.
    /// </summary>
    public enum PaymentMethods
    {
        /// <summary>
        /// Values 4 to 6 are combinations of cash with another method.
        /// </summary>
        cash = 0,
        card = 1,
        cheque = 2,
        other = 3,
        cashAndCard = 4,
        cashAndCheque = 5,
        cashAndOther = 6
    }
}
