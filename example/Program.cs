/*
 * Starts a WinForms window that shows the ZendaTec tree browsers in tabs. The MainForm constructor
 * builds the controls and shows the status window. It then fills the Pages, FAQ, Shop and Links
 * roots from the database and logs each root count. Links children load on node clicks through the
 * single links instance the form keeps. Each click of the mail button copies the SMTP appSettings
 * into a new SendMailForm.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using ZendaTec;

namespace ZendaTecExample
{
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on its UI thread for COM-based features
        /// such as the clipboard and drag and drop.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }

    /// <summary>
    /// The host's part: one window whose tabs hold the library's browsers, filled from the
    /// database of App.config, a mail button and a status window listing what was loaded.
    /// </summary>
    class MainForm : Form
    {
        /// <summary>
        /// One instance is shared by the NodeMouseClick handler and the root fill.
        /// </summary>
        links links_class = new links();
        StatusForm status_form = new StatusForm();

        public MainForm()
        {
            Text = "ZendaTec example";
            Size = new Size(900, 600);

            PagesControl pagesControl = new PagesControl();
            FAQControl faqControl = new FAQControl();
            ShopControl shopControl = new ShopControl();
            TreeView linksTreeView = new TreeView();
            // Children load on any mouse click on a node, not on expanding it.
            linksTreeView.NodeMouseClick += (sender, e) => links_class.LinksAddChildNodes(e.Node);

            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            AddTab(tabs, "Pages", pagesControl);
            AddTab(tabs, "FAQ", faqControl);
            AddTab(tabs, "Shop", shopControl);
            AddTab(tabs, "Links", linksTreeView);

            Button mailButton = new Button();
            mailButton.Text = "Send mail...";
            mailButton.Dock = DockStyle.Bottom;
            mailButton.Click += MailButton_Click;

            Controls.Add(tabs);
            Controls.Add(mailButton);

            // The status window is shown before the loads so each entry goes to a visible window.
            // All four loads run on the UI thread inside this constructor, so a slow database
            // delays the main window, and an exception stops it from opening.
            status_form.Show();
            new pages().FillPagesTreeRoot(pagesControl.PagesTreeView, pages.GetPagesTreeDataSet());
            status_form.AddLogEntry("Pages:", pagesControl.PagesTreeView.Nodes.Count + " root nodes");
            new faq().FillFAQTreeRoot(faqControl.FAQTreeView, faq.GetFAQTreeDataSet());
            status_form.AddLogEntry("FAQ:", faqControl.FAQTreeView.Nodes.Count + " root nodes");
            new shop().FillShopTreeRoot(shopControl.ShopTreeView, shop.GetShopTreeDataSet());
            status_form.AddLogEntry("Shop:", shopControl.ShopTreeView.Nodes.Count + " root categories");
            links_class.FillLinksTreeRoot(linksTreeView, links.GetLinksTreeDataSet());
            // Only the Links entry passes a level, HighLight.
            status_form.AddLogEntry("Links:", linksTreeView.Nodes.Count + " root nodes", LogText.StatusError.HighLight);
        }

        static void AddTab(TabControl tabs, string title, Control content)
        {
            TabPage page = new TabPage(title);
            // Fill docking keeps each tab's content sized to its page.
            content.Dock = DockStyle.Fill;
            page.Controls.Add(content);
            tabs.TabPages.Add(page);
        }

        private void MailButton_Click(object sender, EventArgs e)
        {
            SendMailForm mailForm = new SendMailForm();
            // A key missing from App.config reads as null and is passed on as null.
            mailForm.SMTPHost = ConfigurationManager.AppSettings["SMTPHost"];
            mailForm.SMTPPort = ConfigurationManager.AppSettings["SMTPPort"];
            mailForm.SMTPUsername = ConfigurationManager.AppSettings["SMTPUsername"];
            mailForm.SMTPPassword = ConfigurationManager.AppSettings["SMTPPassword"];
            mailForm.SMTPFromAddress = ConfigurationManager.AppSettings["SMTPFromAddress"];
            mailForm.MessageSubject = "News from the example shop";
            mailForm.MessageBody = "Hello, this is the ZendaTec example.";
            mailForm.Show();
        }
    }
}
