/*
 * Checks that loading a project file whose XML is cut off gives a UGedProject with the default
 * GedcomPath "." and that the file is rewritten with that default.
 */
using System.IO;
using UGed;
using UncleGED.Application;
using Xunit;

namespace UncleGED.Tests
{
    public class ConfigReaderTests
    {
        [Fact]
        public void MalformedProjectGivesDefaultsAndIsRewritten()
        {
            string projectFile = Path.GetTempFileName();
            File.WriteAllText(projectFile, "<UGedProject><GedcomPath>broken");

            UGedProject project = ConfigReader.LoadProject(projectFile);

            Assert.Equal(".", project.GedcomPath);
            Assert.Contains("<GedcomPath>.</GedcomPath>", File.ReadAllText(projectFile));
        }
    }
}
