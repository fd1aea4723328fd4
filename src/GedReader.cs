using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UncleGED.Application;

namespace UncleGED
{
    /// <summary>
    /// Reads the individuals and families of a GEDCOM file, estimates the birth years that are
    /// missing from the dated relatives, and saves the estimates in a list beside the file.
    /// </summary>
    public class GedReader
    {
        public event StatusMessageEventHandler StatusMessage;

        private LocalApplication m_settings;
        private string m_gedcomFile;
        // the level-1 tags kept from an INDI or FAM record
        private static readonly string[] s_keptTags = { "NAME", "FAMS", "FAMC", "HUSB", "WIFE", "CHIL" };
        // tag values of each record by its xref
        private Dictionary<string, Dictionary<string, List<string>>> m_records = new Dictionary<string, Dictionary<string, List<string>>>();
        // individuals' xrefs in the order of the file
        private List<string> m_individuals = new List<string>();
        // birth years of individuals and marriage years of families, by xref
        private Dictionary<string, int> m_years = new Dictionary<string, int>();
        private HashSet<string> m_estimated = new HashSet<string>();

        public GedReader(UGedProject project, LocalApplication settings, string gedcomFile)
        {
            // the project's folder and file name are already joined in gedcomFile
            m_settings = settings;
            m_gedcomFile = gedcomFile;
        }

        public bool ProcessGedComFile(string gedcomFile, bool reportProgress)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(gedcomFile);
            }
            catch (Exception ex)
            {
                Report("Cannot read " + gedcomFile + ": " + ex.Message, false);
                return false;
            }
            if (lines.Length == 0 || lines[0].Trim() != "0 HEAD")
            {
                Report(gedcomFile + " is not a GEDCOM file", false);
                return false;
            }

            int families = 0;
            string xref = "";
            // the tag whose date gives the record's year: BIRT for an INDI, MARR for a FAM
            string datedTag = "";
            Dictionary<string, List<string>> record = null;
            string level1Tag = "";
            foreach (string line in lines)
            {
                // level [@xref@] TAG [value]
                string[] parts = line.Trim().Split(' ', 3);
                if (parts.Length < 2)
                {
                    continue;
                }
                string value = parts.Length > 2 ? parts[2] : "";
                if (parts[0] == "0")
                {
                    record = null;
                    if (value == "INDI" || value == "FAM")
                    {
                        xref = parts[1];
                        record = new Dictionary<string, List<string>>();
                        m_records[xref] = record;
                        if (value == "INDI")
                        {
                            datedTag = "BIRT";
                            m_individuals.Add(xref);
                        }
                        else
                        {
                            datedTag = "MARR";
                            families++;
                        }
                        if (reportProgress)
                        {
                            Report("Reading " + value + " " + xref, true);
                        }
                    }
                }
                else if (record != null && parts[0] == "1")
                {
                    level1Tag = parts[1];
                    if (Array.IndexOf(s_keptTags, level1Tag) >= 0)
                    {
                        if (!record.ContainsKey(level1Tag))
                        {
                            record[level1Tag] = new List<string>();
                        }
                        record[level1Tag].Add(value);
                    }
                }
                else if (record != null && parts[0] == "2" && parts[1] == "DATE" && level1Tag == datedTag)
                {
                    // the year of a date is its last number
                    MatchCollection numbers = Regex.Matches(value, "[0-9]+");
                    if (numbers.Count > 0)
                    {
                        m_years[xref] = int.Parse(numbers[numbers.Count - 1].Value);
                    }
                }
            }
            Report("Read " + m_individuals.Count + " individuals and " + families + " families", false);
            return true;
        }

        public void EstimateBirthDates()
        {
            int generationYears = m_settings.GenerationYears;
            bool estimatedInPass = true;
            while (estimatedInPass)
            {
                estimatedInPass = false;
                // each pass uses only the years known when it began
                Dictionary<string, int> known = new Dictionary<string, int>(m_years);
                foreach (string person in m_individuals)
                {
                    if (known.ContainsKey(person))
                    {
                        continue;
                    }
                    int sum = 0;
                    int count = 0;
                    foreach (string family in Values(person, "FAMC"))
                    {
                        AddCandidates(known, Values(family, "HUSB"), person, generationYears, ref sum, ref count);
                        AddCandidates(known, Values(family, "WIFE"), person, generationYears, ref sum, ref count);
                    }
                    foreach (string family in Values(person, "FAMS"))
                    {
                        AddCandidates(known, Values(family, "CHIL"), person, -generationYears, ref sum, ref count);
                        AddCandidates(known, Values(family, "HUSB"), person, 0, ref sum, ref count);
                        AddCandidates(known, Values(family, "WIFE"), person, 0, ref sum, ref count);
                        // the marriage year is kept under the family's xref
                        AddCandidates(known, new List<string> { family }, person, -generationYears, ref sum, ref count);
                    }
                    if (count > 0)
                    {
                        m_years[person] = sum / count;
                        m_estimated.Add(person);
                        estimatedInPass = true;
                    }
                }
            }
            Report("Estimated birth years of " + m_estimated.Count + " individuals", false);
        }

        public void SaveEstimatedDatesList()
        {
            string listFile = Path.ChangeExtension(m_gedcomFile, ".dates.txt");
            StreamWriter sw = new StreamWriter(listFile);
            foreach (string person in m_individuals)
            {
                if (m_estimated.Contains(person))
                {
                    List<string> names = Values(person, "NAME");
                    string name = names.Count > 0 ? names[0] : "";
                    sw.WriteLine(person + "\t" + name + "\tABT " + m_years[person]);
                }
            }
            sw.Close();
            Report("Estimated dates saved to " + listFile, false);
        }

        // adds each known year of the xrefs, other than the person's own, plus the offset
        private static void AddCandidates(Dictionary<string, int> known, List<string> xrefs, string person, int offset, ref int sum, ref int count)
        {
            foreach (string xref in xrefs)
            {
                if (xref != person && known.ContainsKey(xref))
                {
                    sum += known[xref] + offset;
                    count++;
                }
            }
        }

        // the values of a tag in the record of an xref; none when either is missing
        private List<string> Values(string xref, string tag)
        {
            Dictionary<string, List<string>> record;
            if (m_records.TryGetValue(xref, out record) && record.ContainsKey(tag))
            {
                return record[tag];
            }
            return new List<string>();
        }

        private void Report(string message, bool isProgress)
        {
            if (StatusMessage != null)
            {
                StatusMessage(this, new StatusMessageArgs(message, isProgress));
            }
        }
    }
}
