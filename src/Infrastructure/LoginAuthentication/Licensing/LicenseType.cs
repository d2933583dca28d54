namespace Infrastructure.LoginAuthentication.Licensing
{
    /// <summary>
    /// Full or demo version.
    /// </summary>
    public enum LicenseType
    {
        /// <summary>
        /// This version has limitations in place to let players try it.
        /// Also known as trial version.
        /// </summary>
        DemoVersion,
        /// <summary>
        /// This version is the full version a player paid for.
        /// </summary>
        FullVersion,
        /// <summary>
        /// This allow a user to login but not really offers any possibility to use the program
        /// </summary>
        Blocked
    }
}
