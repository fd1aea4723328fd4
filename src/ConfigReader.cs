/*
 * Stores and restores two XML-serialized objects, a UGedProject and LocalApplication settings,
 * each at a path the caller gives. The save methods write with XmlSerializer and truncate any
 * existing file. The load methods deserialize, and on any failure they build a new default object
 * and save it over the same path. A missing or unreadable file is therefore replaced, and the
 * caller gets an object back unless that save itself throws.
 */
using System.Xml.Serialization;
using System.IO;
using UncleGED.Application;
using UncleGED.Utils;

namespace UGed
{
    public static class ConfigReader
    {
        public static void SaveProject(string projectFile, UncleGED.Application.UGedProject projectData)
        {
            XmlSerializer s = new XmlSerializer(typeof(UGedProject));
            // FileMode.Create empties an existing file as soon as it opens, so the previous
            // contents are lost even if Serialize then throws.
            FileStream w = new FileStream(projectFile, FileMode.Create);

            s.Serialize(w, projectData);

            w.Close();
        }
        public static UncleGED.Application.UGedProject LoadProject(string projectFile)
        {
            UGedProject ugReturnValue;
            FileStream r = null;

            try
            {
                XmlSerializer s = new XmlSerializer(typeof(UGedProject));

                r = new FileStream(projectFile, FileMode.Open);
                ugReturnValue = (UGedProject)s.Deserialize(r);
                r.Close();

                r = null;
                s = null;

            }
            catch
            {
                // The stream is non-null here only when opening succeeded and deserialization
                // failed; closing it first frees the file for the overwrite just below.
                if (r != null) r.Close();

                // nah... just create a 'default'
                ugReturnValue = new UGedProject();
                SaveProject(projectFile, ugReturnValue);
            }
            return ugReturnValue;
        }
        public static void SaveSettings(string SettingsFile, LocalApplication SettingsData)
        {
            XmlSerializer s = new XmlSerializer(typeof(LocalApplication));
            FileStream w = new FileStream(SettingsFile, FileMode.Create);

            s.Serialize(w, SettingsData);

            w.Close();
        }
        public static LocalApplication LoadSettings(string SettingsFile)
        {
            LocalApplication laConfig;
            FileStream r = null;

            try
            {
                XmlSerializer s = new XmlSerializer(typeof(LocalApplication));

                r = new FileStream(SettingsFile, FileMode.Open);
                laConfig = (LocalApplication)s.Deserialize(r);
                r.Close();
                r = null;
                s = null;

            }
            catch
            {
                // Same recovery as LoadProject: a missing or malformed settings file is replaced
                // on disk by a default LocalApplication.
                if (r != null) r.Close();

                // nah... just create a 'default'
                laConfig = new LocalApplication();
                SaveSettings(SettingsFile, laConfig);
            }
            return laConfig;
        }
    }
}
