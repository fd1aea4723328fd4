namespace UncleGED.Utils
{
    /// <summary>
    /// String helpers; the program creates one and calls none.
    /// </summary>
    public class StringFunctions
    {
    }
}
