namespace LORVETRO.Constant
{
    /// <summary>The status that a service answer starts with ("code=message"), as src/Constants.cs C_V_FAILURE.</summary>
    public enum StatusCode
    {
        C_FAILURE = -1
    }
}
