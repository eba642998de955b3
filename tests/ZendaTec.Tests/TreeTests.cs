/*
 * Checks four tree browsers, for pages, FAQ, shop and links, against rows written straight into
 * their tables. A fill shows only the roots of the main set: rows with the main name and no
 * parent, in order_by order. A node that can hold children gets a single Loading... placeholder. A
 * click through Hosts.Click, or a call to LinksAddChildNodes, swaps the placeholder for the real
 * children. Each node is expanded twice to show its children are added once, and the tests check
 * the labels that switch between category and page wording.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ZendaTec.Tests
{
    public class TreeTests
    {
        static string[] Texts(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        [Fact]
        public void PagesBrowserShowsAPageAndLoadsItsChildrenOnce()
        {
            Hosts.Sql("DELETE FROM rt_pages;" +
                      "INSERT INTO rt_pages ([id], [pages_name], [parent_id], [title], [body], [node_type], [order_by]) VALUES" +
                      "(1, 'rt_main_pages', NULL, 'Guides', '<p>All guides</p>', 1, 1), (2, 'rt_main_pages', NULL, 'About', '<p>Us</p>', 2, 2)," +
                      "(3, NULL, 1, 'Install', '<p>Run it</p>', 2, 1), (4, NULL, 1, 'Upgrade', '<p>Again</p>', 1, 2), (5, NULL, 4, 'Notes', '', 2, 1)," +
                      "(6, 'other_pages', NULL, 'Elsewhere', '', 2, 1)");
            PagesControl control = new PagesControl();
            // Roots come only from rows named rt_main_pages; row 6, under another name, is left
            // out.
            new pages().FillPagesTreeRoot(control.PagesTreeView, pages.GetPagesTreeDataSet());

            Assert.Equal(new[] { "Guides", "About" }, Texts(control.PagesTreeView.Nodes));
            TreeNode guides = control.PagesTreeView.Nodes[0];
            // Guides, node_type 1, gets the placeholder, while About, node_type 2, gets no child
            // nodes.
            Assert.Equal(new[] { "Loading..." }, Texts(guides.Nodes));
            Assert.Empty(control.PagesTreeView.Nodes[1].Nodes);

            Hosts.Click(control.PagesTreeView, guides);
            // The second click must not add the children again.
            Hosts.Click(control.PagesTreeView, guides);

            Assert.Equal("Guides", control.PageTitleTextBox.Text);
            Assert.Equal("Category:", control.PageTitleLabel.Text);
            Assert.Equal("Category Description:", control.PageBodyLabel.Text);
            Assert.Equal(new[] { "Install", "Upgrade" }, Texts(guides.Nodes));
            Assert.Empty(guides.Nodes[0].Nodes);
            // Upgrade is itself node_type 1, so its child Notes waits behind a placeholder, while
            // Install has none.
            Assert.Equal(new[] { "Loading..." }, Texts(guides.Nodes[1].Nodes));

            Hosts.Click(control.PagesTreeView, guides.Nodes[0]);
            // Clicking a node_type 2 node switches the labels to page wording.
            Assert.Equal("Page Title:", control.PageTitleLabel.Text);
            Assert.Equal("Page Body:", control.PageBodyLabel.Text);
        }

        [Fact]
        public void FAQBrowserShowsCategoriesAndQuestions()
        {
            Hosts.Sql("DELETE FROM rt_faq;" +
                      "INSERT INTO rt_faq ([id], [faq_name], [parent_id], [text], [description], [node_type], [order_by]) VALUES" +
                      "(1, 'rt_main_faq', NULL, 'Billing', '<p>Money</p>', 1, 1), (2, 'rt_main_faq', NULL, 'Empty', '', 1, 2)," +
                      "(3, NULL, 1, 'How do I pay?', '<p>By card</p>', 2, 2), (4, NULL, 1, 'Can I get a refund?', '<p>Yes</p>', 2, 1)," +
                      "(5, 'other_faq', NULL, 'Hidden', '', 1, 1)");
            FAQControl control = new FAQControl();
            new faq().FillFAQTreeRoot(control.FAQTreeView, faq.GetFAQTreeDataSet());

            Assert.Equal(new[] { "Billing", "Empty" }, Texts(control.FAQTreeView.Nodes));
            TreeNode billing = control.FAQTreeView.Nodes[0];
            Assert.Equal(new[] { "Loading..." }, Texts(billing.Nodes));

            Hosts.Click(control.FAQTreeView, billing);
            Hosts.Click(control.FAQTreeView, billing);
            Assert.Equal("Category:", control.FAQQuestionLabel.Text);
            Assert.Equal("Category Description:", control.FAQAnswerLabel.Text);
            // Children follow order_by, so the refund question (order 1) comes before the payment
            // one (order 2) despite its higher id.
            Assert.Equal(new[] { "Can I get a refund?", "How do I pay?" }, Texts(billing.Nodes));

            // A question node fills the question box, switches the labels, and gets no children.
            Hosts.Click(control.FAQTreeView, billing.Nodes[1]);
            Assert.Equal("How do I pay?", control.FAQQuestionTextBox.Text);
            Assert.Equal("Question:", control.FAQQuestionLabel.Text);
            Assert.Equal("Answer:", control.FAQAnswerLabel.Text);
            Assert.Empty(billing.Nodes[1].Nodes);
        }

        [Fact]
        public void ShopBrowserAddsChildCategoriesThenItemsOnce()
        {
            Hosts.Sql("DELETE FROM rt_shop; DELETE FROM rt_shop_categories; DELETE FROM rt_shop_items;" +
                      "INSERT INTO rt_shop ([id], [name]) VALUES (1, 'rt_main_shop'), (2, 'rt_other_shop');" +
                      "INSERT INTO rt_shop_categories ([id], [shop_id], [parent_id], [title], [desc], [order_by]) VALUES" +
                      "(1, 1, NULL, 'Books', 'Paper', 1), (2, 1, NULL, 'Music', 'Sound', 2), (3, 1, 1, 'Novels', 'Long', 1)," +
                      "(4, 2, NULL, 'Other shop', '', 1);" +
                      "INSERT INTO rt_shop_items ([id], [category_id], [title], [desc], [order_by]) VALUES" +
                      "(100, 1, 'Atlas', 'Maps', 1), (101, 3, 'Epic', 'Very long', 1), (3, 1, 'Globe', 'Round', 2)");

            // The shop dataset's first table holds only the root categories of rt_main_shop; Other
            // shop, under shop 2, is absent.
            Assert.Equal(new object[] { "Books", "Music" }, shop.GetShopTreeDataSet().Tables[0].Rows.Cast<DataRow>().Select(r => r["title"]).ToArray());

            ShopControl control = new ShopControl();
            // With null instead of a dataset the roots still appear, so the fill fetches them
            // itself in that case.
            new shop().FillShopTreeRoot(control.ShopTreeView, null);
            Assert.Equal(new[] { "Books", "Music" }, Texts(control.ShopTreeView.Nodes));
            TreeNode books = control.ShopTreeView.Nodes[0];
            Assert.Equal(new[] { "Loading..." }, Texts(books.Nodes));
            // Music has neither subcategories nor items, so it gets no placeholder.
            Assert.Empty(control.ShopTreeView.Nodes[1].Nodes);

            Hosts.Click(control.ShopTreeView, books);
            Hosts.Click(control.ShopTreeView, books);
            // Expanding Books adds subcategories first, then items by order_by; Novels gets a
            // placeholder for its item Epic, while the items get none.
            Assert.Equal(new[] { "Novels", "Atlas", "Globe" }, Texts(books.Nodes));
            Assert.Equal(new[] { "Loading..." }, Texts(books.Nodes[0].Nodes));
            Assert.Empty(books.Nodes[1].Nodes);
            // Globe's id 3 equals the Novels category id; clicking it adds nothing, so an item is
            // not expanded as if it were that category.
            Hosts.Click(control.ShopTreeView, books.Nodes[2]);
            Assert.Empty(books.Nodes[2].Nodes);
        }

        [Fact]
        public void LinksTreeFillsRootsAndChildren()
        {
            Hosts.Sql("DELETE FROM rt_links;" +
                      "INSERT INTO rt_links ([NodeId], [LinkBaseName], [ParentNodeId], [Text], [Desc], [node_type], [NavigateUrl], [order_by]) VALUES" +
                      "(1, 'rt_main_links', NULL, 'Tools', 'Useful', 1, '', 1), (2, 'rt_main_links', NULL, 'Home', 'Start', 2, 'http://localhost/', 2)," +
                      "(3, NULL, 1, 'Editor', 'Edit', 2, 'http://localhost/edit', 1)");
            TreeView tree = new TreeView();
            links linksClass = new links();
            linksClass.FillLinksTreeRoot(tree, links.GetLinksTreeDataSet());
            Assert.Equal(new[] { "Tools", "Home" }, Texts(tree.Nodes));
            Assert.Equal(new[] { "Loading..." }, Texts(tree.Nodes[0].Nodes));

            // Calling LinksAddChildNodes twice leaves one Editor child, so the second call adds
            // nothing.
            linksClass.LinksAddChildNodes(tree.Nodes[0]);
            linksClass.LinksAddChildNodes(tree.Nodes[0]);
            Assert.Equal(new[] { "Editor" }, Texts(tree.Nodes[0].Nodes));
            // Element 4 of the node's tag array is the link's NavigateUrl.
            Assert.Equal("http://localhost/edit", links.GetLinksTreeNodeTag(tree.Nodes[0].Nodes[0])[4]);
        }
    }
}
