/*
 * Runs the built program as a separate dotnet process in temporary working folders. The tests
 * check its exit codes, its usage text, the estimates list it writes beside the GEDCOM file and
 * the project file it saves back. The expected paths show the bare file name on the command line
 * being looked up under the project's GedcomPath.
 */
using System;
using System.Diagnostics;
using System.IO;
using UGed;
using UncleGED.Application;
using Xunit;

namespace UncleGED.Tests
{
    // Every run of the program is here, since the runs share the log file beside the executable.
    public class ProgramRunTests
    {
        // starts the built date_est.dll with dotnet in the working folder; returns the exit code
        private static int Run(string workFolder, string arguments, out string output)
        {
            // The dll path is quoted so that a base folder containing spaces stays one argument.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "date_est.dll") + "\" " + arguments);
            start.WorkingDirectory = workFolder;
            start.RedirectStandardOutput = true;
            Process process = Process.Start(start);
            // Reading all output before WaitForExit keeps a full output pipe from stalling the
            // child process.
            output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return process.ExitCode;
        }

        // a temporary working folder whose project file points GedcomPath at its data subfolder
        private static string MakeWorkFolder()
        {
            string workFolder = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(workFolder, "data"));
            UGedProject project = new UGedProject();
            project.GedcomPath = "data";
            ConfigReader.SaveProject(Path.Combine(workFolder, "_dateest.ugproj"), project);
            return workFolder;
        }

        [Fact]
        public void NoArgumentPrintsUsageAndExits1()
        {
            string output;
            // The shared temp folder is safe here only because no argument means the run should
            // stop at the usage text.
            Assert.Equal(1, Run(Path.GetTempPath(), "", out output));
            Assert.Contains("Usage: date_est.exe gedcom_file", output);
        }

        [Fact]
        public void EstimatesListIsWrittenAndProjectSavedBack()
        {
            string workFolder = MakeWorkFolder();
            File.Copy(Path.Combine(AppContext.BaseDirectory, "family.ged"), Path.Combine(workFolder, "data", "family.ged"));
            string output;

            Assert.Equal(0, Run(workFolder, "family.ged", out output));
            // This uses the same family.ged as GedReaderTests, but that test sets GenerationYears
            // to 30 and this run sets nothing, so the years differ.
            Assert.Equal(new string[] { "@I2@\tMary /Jones/\tABT 1821", "@I3@\tTom /Smith/\tABT 1845", "@I5@\tSara /Brown/\tABT 1845", "@I6@\tBen /Smith/\tABT 1870" },
                File.ReadAllLines(Path.Combine(workFolder, "data", "family.dates.txt")));
            UGedProject saved = ConfigReader.LoadProject(Path.Combine(workFolder, "_dateest.ugproj"));
            Assert.Equal("data", saved.GedcomPath);
            // The file name given on the command line is stored back into the project.
            Assert.Equal("family.ged", saved.GedComFile);
        }

        [Fact]
        public void FileThatIsNotGedcomExitsMinus1()
        {
            string workFolder = MakeWorkFolder();
            File.WriteAllText(Path.Combine(workFolder, "data", "notes.txt"), "not a family tree\n");
            string output;

            // An exit code of -1 shows up as 255 where only the low eight bits of an exit status
            // are kept.
            Assert.Equal(255, Run(workFolder, "notes.txt", out output));
            // A rejected input must leave no list file behind.
            Assert.False(File.Exists(Path.Combine(workFolder, "data", "notes.dates.txt")));
        }
    }
}
