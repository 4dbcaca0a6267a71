namespace CIGEnums
{
    /// <summary>
    /// How the buttons should be configured for the popup
    /// </summary>
    public enum ButtonConfiguration
    {
        /// <summary>
        /// A build and maybe later button
        /// </summary>
        Build_MaybeLater,
        /// <summary>
        /// A Thank You Button
        /// </summary>
        ThankYou
    }
}
