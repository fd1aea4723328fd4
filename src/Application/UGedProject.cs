namespace UncleGED.Application
{
    /// <summary>
    /// The project file's settings: where the GEDCOM file is and its name.
    /// </summary>
    public class UGedProject
    {
        // folder of the GEDCOM file; "." is the working folder
        public string GedcomPath { get; set; } = ".";

        // the GEDCOM file's name
        public string GedComFile { get; set; } = "";
    }
}
