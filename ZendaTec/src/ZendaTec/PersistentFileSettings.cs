using System.Data.SqlClient;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace ZendaTec
{
    //This is a direct read/write to an ini file
    public class PersistentFileSettings
    {
        public string path;



        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// setting ini file path
        /// </summary>
        /// <param name="INIPath">file Path</param>
        public void IniFile(string INIPath)
        {
            // This must be called before any read or write. Until then path is null.
            path = INIPath;
        }

        /// <summary>
        /// writing ini value
        /// </summary>
        /// <param name="Section">section</param>
        /// <param name="Key">key</param>
        /// <param name="Value">value</param>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            // The Win32 call creates the file and section if they are absent. Its return value is
            // ignored, so failures go unreported.
            WritePrivateProfileString(Section, Key, Value, path);
        }
        /// <summary>
        /// reading ini value
        /// </summary>
        /// <param name="Section">Section</param>
        /// <param name="Key">Key</param>
        /// <returns></returns>
        public string IniReadValue(string Section, string Key)
        {
            // Values longer than 254 characters are cut off, because the buffer holds 255
            // including the terminator. A missing key returns the empty default.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", temp, 255, path);
            return temp.ToString();

        }



    }
}
