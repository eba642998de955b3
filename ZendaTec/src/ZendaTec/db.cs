using System.Configuration;

namespace ZendaTec
{
    /// <summary>
    /// Database settings of the host program, read from its config file: the connection string
    /// "JALMEFEN" (with its providerName) and the appSetting "DBPrefix" put before every table and
    /// procedure name.
    /// </summary>
    public class db
    {
        public static string DBPrefix
        {
            get { return ConfigurationManager.AppSettings["DBPrefix"]; }
        }

        public static string JALMEFENProviderName
        {
            get { return ConfigurationManager.ConnectionStrings["JALMEFEN"].ProviderName; }
        }

        public static string GetConnectionString()
        {
            return ConfigurationManager.ConnectionStrings["JALMEFEN"].ConnectionString;
        }
    }
}
