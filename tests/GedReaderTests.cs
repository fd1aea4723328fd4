/*
 * Runs GedReader on a copy of the family.ged placed beside the test assembly. The tests check
 * three things: the estimates list written for a 30-year generation setting, that an unreadable
 * path makes ProcessGedComFile return false, and that progress messages come only when asked for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UncleGED.Application;
using Xunit;

namespace UncleGED.Tests
{
    public class GedReaderTests
    {
        /// <summary>
        /// Each call makes a new temporary folder, so the .dates.txt written beside each copy never
        /// clashes between tests and the shipped file is never changed.
        /// </summary>
        private static string CopyOfFamily()
        {
            string gedcomFile = Path.Combine(Directory.CreateTempSubdirectory().FullName, "family.ged");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "family.ged"), gedcomFile);
            return gedcomFile;
        }

        [Fact]
        public void GenerationYearsSetTheEstimates()
        {
            string gedcomFile = CopyOfFamily();
            LocalApplication settings = new LocalApplication();
            settings.GenerationYears = 30;
            GedReader reader = new GedReader(new UGedProject(), settings, gedcomFile);

            Assert.True(reader.ProcessGedComFile(gedcomFile, false));
            // The order matters: estimating needs the records and years that were read, and saving
            // lists only the people that estimating marked.
            reader.EstimateBirthDates();
            reader.SaveEstimatedDatesList();

            // Lines follow the file order of individuals and include estimated people only: xref,
            // first NAME value and "ABT" year, separated by tabs.
            Assert.Equal(new string[] { "@I2@\tMary /Jones/\tABT 1818", "@I3@\tTom /Smith/\tABT 1850", "@I5@\tSara /Brown/\tABT 1850", "@I6@\tBen /Smith/\tABT 1880" },
                File.ReadAllLines(Path.ChangeExtension(gedcomFile, ".dates.txt")));
        }

        [Fact]
        public void MissingFileIsNotRead()
        {
            string gedcomFile = Path.Combine(Path.GetTempPath(), "no-such-folder", "family.ged");
            GedReader reader = new GedReader(new UGedProject(), new LocalApplication(), gedcomFile);

            // File.ReadAllLines throws for a folder that does not exist; the reader catches this,
            // reports it and returns false.
            Assert.False(reader.ProcessGedComFile(gedcomFile, true));
        }

        [Theory]
        [InlineData(true, 9)]
        [InlineData(false, 0)]
        public void ProgressMessagesOnlyWhenAsked(bool reportProgress, int progressMessages)
        {
            string gedcomFile = CopyOfFamily();
            GedReader reader = new GedReader(new UGedProject(), new LocalApplication(), gedcomFile);
            List<StatusMessageArgs> messages = new List<StatusMessageArgs>();
            reader.StatusMessage += delegate (object sender, StatusMessageArgs e) { messages.Add(e); };

            reader.ProcessGedComFile(gedcomFile, reportProgress);

            Assert.Equal(progressMessages, messages.FindAll(delegate (StatusMessageArgs m) { return m.IsProgress; }).Count);
        }
    }
}
