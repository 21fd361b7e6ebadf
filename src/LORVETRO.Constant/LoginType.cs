namespace LORVETRO.Constant
{
    /// <summary>
    /// User categories (the Category of a user) that see other users' data: a manager sees the retail users mapped
    /// to his manager, a group admin those of his group.
    /// </summary>
    public enum LoginType
    {
        MANAGER = 8,
        GROUPADMIN = 16
    }
}
