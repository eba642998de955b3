using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MySqlConnector;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ZendaTec.Tests
{
    /// <summary>
    /// Reaches the stand-ins that stubs/hosts.sh starts, with the settings of App.config.
    /// </summary>
    static class Hosts
    {
        public static DataTable Sql(string statement, params object[] values)
        {
            using (var conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["JALMEFEN"].ConnectionString))
            using (var cmd = new MySqlCommand(statement, conn))
            {
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                conn.Open();
                var table = new DataTable();
                using (var reader = cmd.ExecuteReader())
                    table.Load(reader);
                return table;
            }
        }

        public static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "zt" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Setting(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// The messages the SMTP stand-in received for this address, oldest first.
        /// </summary>
        public static string[] MailTo(string address)
        {
            return new DirectoryInfo(Setting("MailDir")).GetFiles().OrderBy(f => f.LastWriteTimeUtc)
                .Select(f => File.ReadAllText(f.FullName)).Where(m => m.Contains(address)).ToArray();
        }

        /// <summary>
        /// Runs a static test body that touches System.Web in an AppDomain of its own, since once
        /// HttpRuntime starts, Mono reads every later setting of the domain from web.config. The
        /// body hands back what it saw with AppDomain.CurrentDomain.SetData("result", ...).
        /// </summary>
        public static object InOwnDomain(System.CrossAppDomainDelegate body)
        {
            System.AppDomain domain = System.AppDomain.CreateDomain("web", null, System.AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(body);
                return domain.GetData("result");
            }
            finally
            {
                System.AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Clicks a node the way a user does: TreeView raises NodeMouseClick to the control's handler.
        /// </summary>
        public static void Click(TreeView tree, TreeNode node)
        {
            typeof(TreeView).GetMethod("OnNodeMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(tree, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0) });
        }
    }
}
