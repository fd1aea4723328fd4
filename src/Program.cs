/*
 * Command-line entry point that estimates birth dates for one GEDCOM file. Main sets up a trace
 * log and loads projects.cfg from the application folder, then reads _dateest.ugproj from the
 * working directory. It joins the project's GEDCOM folder with the file name given as the first
 * argument. A GedReader parses that file, estimates birth dates and saves a listing, and only its
 * non-progress messages reach the console. Main then writes the project back, whether or not
 * processing succeeded.
 */
using System;
using System.IO;
using System.Diagnostics;
using UGed;
using UncleGED;
using UncleGED.Application;
using UncleGED.Utils;
using System.Xml.Serialization;
using System.Reflection;

namespace UGed
{
    class Program
    {
        /// <summary>
        /// Log writer shared with the Trace listener; Main closes it at the end of a full run.
        /// </summary>
        public static StreamWriter g_sw;

        static int Main(string[] args)
        {
            string GedCom1 = "";
            string sProjectFile = "";
            int intReturn = 0;
            UGedProject ugprojData = new UGedProject();
            LocalApplication laConfigSettings = new LocalApplication();
            StringFunctions sf = new StringFunctions();
            string sAppPath = FolderMethods.GetAppPath();
            string sLogFile = sAppPath + Path.DirectorySeparatorChar + "date_est_test.log";

            g_sw = new System.IO.StreamWriter(sLogFile);
            Trace.Listeners.Add(new TextWriterTraceListener(g_sw));
            // AutoFlush writes each trace entry straight to the file, so the log keeps everything
            // written before a failure.
            Trace.AutoFlush = true;

            ugprojData = new UGedProject();
            laConfigSettings = ConfigReader.LoadSettings(sAppPath + Path.DirectorySeparatorChar + "projects.cfg");

            Console.Write( "UncleGED Date Estimation Tool - Ver. ");
            Console.WriteLine(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
            Console.WriteLine(" (RELEASE)");

            Tools.Logit("Copyright " + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).LegalCopyright);

            if (args.Length > 0)
            {
                GedCom1 = args[0];
            }
            else
            {
                Console.WriteLine("Usage: date_est.exe gedcom_file");
                
                // Exit code 1 marks a usage error; processing failures return -1 and success
                // returns 0.
                return 1;
            }
            try
            {
                sProjectFile = @"_dateest.ugproj";

                Tools.Logit("Reading Configuration from...");
                Tools.Logit(sProjectFile);

                ugprojData = LoadXmlSettings(sProjectFile);
                if (ugprojData != null)
                {
                    // The argument is taken as a file name inside the project's GedcomPath: with
                    // GedcomPath "D:\gen" and argument "tree.ged" on Windows, GedCom1 becomes
                    // "D:\gen\tree.ged".
                    ugprojData.GedComFile = GedCom1;
                    GedCom1 = ugprojData.GedcomPath + Path.DirectorySeparatorChar + ugprojData.GedComFile;

                    Tools.Logit("Processing " + GedCom1);

                    DateTime beginTime = DateTime.Now;

                    GedReader gedrOne = new GedReader(ugprojData, laConfigSettings, GedCom1);
                    gedrOne.StatusMessage += new StatusMessageEventHandler(GedReader_StatusMessage);

                    // Estimation and the listing run only after ProcessGedComFile reports success;
                    // a false result sets the failure code and skips the timing message.
                    if( gedrOne.ProcessGedComFile(GedCom1,true)) {

                        // estimate birth dates for 'undated' individuals
                        gedrOne.EstimateBirthDates();

                        Tools.Logit("Saving estimated dates listing file...");
                        gedrOne.SaveEstimatedDatesList();

                    } else {
                        intReturn = -1;
                    }

                    if (intReturn == 0)
                    {
                        DateTime finalTime = DateTime.Now;

                        double secDifference = (finalTime - beginTime).TotalSeconds;

                        Tools.Logit("Total time to process: " + secDifference.ToString() + " seconds");
                    }

                }
                else
                {
                    Tools.Logit("Error Processing XML config file!");
                    intReturn = -1;
                }

                if (intReturn == 0)
                {
                    Tools.Logit("Thank you for using Uncle GED's Date Estimation Tool...");
                    Tools.Logit("Y'all come back now, y'hear!");
                }
            }
            catch (Exception ex)
            {
                // Any exception from reading or processing is logged and turned into the -1 exit
                // code rather than escaping Main.
                Tools.Logit("Error trapped in Main : " + ex.Message);
                intReturn = -1;
            }

            try {
                // Saved even after a failure so the command-line file name persists in the
                // project; any error while saving is ignored so the log still gets closed.
                SaveXmlSettings(sProjectFile, ugprojData);
            } catch { }

            // flush and close the diagnostic output stream.
            g_sw.Close();

            return intReturn;
        }
        private static void GedReader_StatusMessage(object sender, StatusMessageArgs e)
        {
            // Progress updates are dropped; only other status messages are printed.
            if (!e.IsProgress) Console.WriteLine(e.Message);
        }

        
        public static void SaveXmlSettings(string sXmlConfig, UGedProject ConfigSettings)
        {
            XmlSerializer s = new XmlSerializer(typeof(UGedProject));

            FileStream w = new FileStream(sXmlConfig, FileMode.Create);

            s.Serialize(w, ConfigSettings);

            w.Close();
        }
        public static UGedProject LoadXmlSettings(string sXmlConfig)
        {
            UGedProject ugReturnValue;
            FileStream r = null;

            try
            {
                XmlSerializer s = new XmlSerializer(typeof(UGedProject));

                r = new FileStream(sXmlConfig, FileMode.Open);

                ugReturnValue = (UGedProject)s.Deserialize(r);
                r.Close();

                r = null;
                s = null;

            }
            catch
            {
                // close the stream left open when Deserialize throws
                if (r != null) r.Close();

                // nah... just create a 'default'
                ugReturnValue = new UGedProject();
                // The default goes to default.ugproj in the working directory, not to sXmlConfig,
                // so the unreadable file stays until Main saves the project back to it.
                SaveXmlSettings("default.ugproj", ugReturnValue);
            }
            return ugReturnValue;
        }

    }
}
