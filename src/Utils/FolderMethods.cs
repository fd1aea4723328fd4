using System.IO;
using System.Reflection;

namespace UncleGED.Utils
{
    public static class FolderMethods
    {
        // the running executable's folder, with no trailing separator
        public static string GetAppPath()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
