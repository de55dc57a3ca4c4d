namespace QuavaNex.VisualStudio.WLMProvider
{
    /// <summary>
    /// Source control status of an item
    /// </summary>
    public enum ALMSourceControlStatus : int
    {
        /// <summary>
        /// Values are int-backed and may be persisted or compared numerically, so keep existing
        /// numbers when adding states.
        /// </summary>
        scsUncontrolled = 0,
        scsCheckedIn = 1,
        scsCheckedOut = 2,
        /// <summary>
        /// A private checkout is a separate state from scsCheckedOut; code testing for checkout
        /// must check both.
        /// </summary>
        scsPrivateCheckout = 3,
        scsDeleted = 4,
        scsDirectory = 5,
    }
}
