namespace LORVETRO
{
    /// <summary>
    /// How a base page checks the session of a form (NetNetFormManager.GetSessionTypeFromCache). The console pages
    /// and the module pages name the same three kinds differently.
    /// </summary>
    public enum SessionType
    {
        /// <summary>The session user must exist; an ODIN user's OC session and console lock are checked.</summary>
        ODINANDSTANDARD = 0,
        /// <summary>No check (single sign-on and DIET products).</summary>
        WITHOUTODIN = 1,
        /// <summary>Only the time-out: the session user must exist.</summary>
        STANDARD = 2,

        VALIDATE_SESSION_NO = ODINANDSTANDARD,
        VALIDATE_SESSION_DIET_YES = WITHOUTODIN,
        VALIDATE_SESSION_YES = STANDARD
    }
}
