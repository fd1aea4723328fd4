namespace UncleGED.Application
{
    /// <summary>
    /// The application settings that projects.cfg holds.
    /// </summary>
    public class LocalApplication
    {
        // years between a parent's birth and a child's
        public int GenerationYears { get; set; } = 25;
    }
}
