/*
 * Fills a Windows Forms TreeView from the links table one level at a time. FillLinksTreeRoot adds
 * a node for each root row, and LinksAddChildNodes adds a node's children from
 * GetLinksChildTreeDataSet, skipping ids already under it. Each node's Tag is the ArrayList from
 * SetLinksTreeNodeTag: [0] NodeId, [1] Text, [2] Desc, [3] node_type, [4] NavigateUrl. Whenever
 * CheckLinksTreeNodes counts children for a new node, that node is passed to
 * TreeViewUtils.CreateDummyNode. Every query method makes its own DAC and disposes it in finally.
 */
using System;
using System.Collections;
using System.Data;
using Dormenix.DataAccessLayer;
using System.Windows.Forms;

namespace ZendaTec
{
    public class links
    {
        private static string links_name = "rt_main_links";
        /// <summary>
        /// Static initializers run in textual order, so this uses links_name's initial value, and
        /// setting LinksName later leaves this query unchanged. Root rows match the base name, have
        /// no ParentNodeId, and sort by order_by, then Text.
        /// </summary>
        private static string links_tree_select_root_query = "SELECT * FROM " + db.DBPrefix + "links WHERE ([LinkBaseName] = '" + links_name + "') AND ParentNodeId is null ORDER BY [order_by], [Text]";

        public static string LinksName
        {
            get { return links_name; }
            set { links_name = value; }
        }

        public static string LinksTreeSelectRootQuery
        {
            get { return links_tree_select_root_query; }
            // The setter replaces the whole root query that GetLinksTreeDataSet runs.
            set { links_tree_select_root_query = value; }
        }

        public void FillLinksTreeRoot(TreeView LinksTreeView, DataSet LinksRootDataSet)
        {
            // Reads only the first table of the given DataSet, such as the one GetLinksTreeDataSet
            // returns.
            foreach (DataRow LinksTreeItem in LinksRootDataSet.Tables[0].Rows)
            {
                TreeNode Node = new TreeNode();

                ArrayList TagInfo = SetLinksTreeNodeTag(Node, LinksTreeItem);
                Node.Tag = TagInfo;

                Node.Text = TagInfo[1].ToString();

                // One count query runs for each root row.
                if (CheckLinksTreeNodes(Convert.ToInt32(TagInfo[0].ToString())))
                    TreeViewUtils.CreateDummyNode(Node);

                LinksTreeView.Nodes.Add(Node);
            }
        }

        /// <summary>
        /// Adds child nodes to the current node specified. CurrentNode is the Node that will get the childs.
        /// </summary>
        /// <param name="CurrentNode"></param>
        public void LinksAddChildNodes(TreeNode CurrentNode)
        {
            ArrayList TagInfo = GetLinksTreeNodeTag(CurrentNode);
            String ParentNodeIdString = TagInfo[0].ToString();

            // The node's own id at index 0 selects its child rows.
            DataSet LinksDataSet = GetLinksChildTreeDataSet(Convert.ToInt32(ParentNodeIdString));

            foreach (DataRow LinksTreeItem in LinksDataSet.Tables[0].Rows)
            {
                TreeNode Node = new TreeNode();

                ArrayList TagInfo2 = SetLinksTreeNodeTag(Node,LinksTreeItem);
                Int32 NodeId = Convert.ToInt32(TagInfo2[0].ToString());

                Node.Text = TagInfo2[1].ToString();

                // Child tags gain the NodeId again at index 5, so they hold six entries where root
                // tags hold five.
                TagInfo2.Add(NodeId);
                Node.Tag = TagInfo2;

                Boolean FoundChild = false;

                //Prevent duplicate entries
                foreach (TreeNode Child in CurrentNode.Nodes)
                {
                    // The number TreeViewUtils.DeleteDummyNode returns for each existing child is
                    // compared with the row's NodeId. A match skips the row, so a second call on
                    // the same node adds nothing already there.
                    Int32 FirstTag = TreeViewUtils.DeleteDummyNode(Child);

                    if (FirstTag == NodeId)
                    {
                        FoundChild = true;
                        break;
                    }
                }

                if (!FoundChild)
                {
                    CurrentNode.Nodes.Add(Node);

                    // The child check runs only for nodes actually added.
                    if (CheckLinksTreeNodes(NodeId))
                        TreeViewUtils.CreateDummyNode(Node);

                }
            }
        }

        public static DataSet GetLinksTreeDataSet()
        {
            DataSet ds = null;

            DAC dac = new DAC(db.JALMEFENProviderName, db.GetConnectionString());

            dac.TheCommandType = CommandType.Text;
            dac.TheCommandText = links_tree_select_root_query;

            try
            {
                ds = dac.GetDataSet();
            }
            catch (System.NullReferenceException ex)
            {
                throw ex;
            }
            catch (DACException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dac.Dispose();
            }

            return ds;
        }

        public static DataSet GetLinksChildTreeDataSet(int ParentId)
        {
            DataSet ds = null;

            DAC dac = new DAC(db.JALMEFENProviderName, db.GetConnectionString());

            dac.TheCommandType = CommandType.Text;
            // ParentId is compared as quoted text, and rows come back ordered by order_by, then
            // Text.
            dac.TheCommandText = "SELECT * FROM " + db.DBPrefix + "links WHERE ParentNodeId = '" + ParentId.ToString() + "' ORDER BY [order_by], [Text]";

            try
            {
                ds = dac.GetDataSet();
            }
            catch (System.NullReferenceException ex)
            {
                throw ex;
            }
            catch (DACException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dac.Dispose();
            }

            return ds;
        }

        /// <summary>
        /// Check to see if there are child-nodes to the parent node. Returns true if found.
        /// </summary>
        public static Boolean CheckLinksTreeNodes(Int32 ParentId)
        {
            Boolean FoundChildren = false;
            
            DataSet ds = null;

            DAC dac = new DAC(db.JALMEFENProviderName, db.GetConnectionString());

            dac.TheCommandType = CommandType.Text;
            // Counts the rows whose ParentNodeId equals ParentId. The count is read back by its
            // alias "Child Count", and any count above zero returns true.
            dac.TheCommandText = "SELECT count([NodeId]) as [Child Count] FROM " + db.DBPrefix + "links WHERE ParentNodeId = '" + ParentId.ToString() + "' ";

            try
            {
                ds = dac.GetDataSet();
                DataRow CheckNodesRow = ds.Tables[0].Rows[0];
                Int32 NoChildren = Convert.ToInt32(CheckNodesRow["Child Count"].ToString());

                if (NoChildren > 0)
                {
                    FoundChildren = true;
                }
            }            
            catch (System.NullReferenceException ex)
            {
                throw ex;
            }
            catch (DACException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dac.Dispose();
                // ds stays null when GetDataSet throws, hence the check before disposing it.
                if (ds != null)
                    ds.Dispose();
            }

            return FoundChildren;
        }

        public static ArrayList SetLinksTreeNodeTag(TreeNode LinksNode, DataRow LinksDataRow)
        {
            ArrayList TagInfo = new ArrayList();

            // A null NodeId or node_type reads as empty text, and Convert.ToInt32 then throws
            // FormatException.
            Int32 NodeId = Convert.ToInt32(LinksDataRow["NodeId"].ToString());
            String Text = LinksDataRow["Text"].ToString();
            String Desc = LinksDataRow["Desc"].ToString();
            Int32 NodeType = Convert.ToInt32(LinksDataRow["node_type"].ToString());
            String NavigateUrl = LinksDataRow["NavigateUrl"].ToString();

            TagInfo.Add(NodeId);
            TagInfo.Add(Text);
            TagInfo.Add(Desc);
            TagInfo.Add(NodeType);
            TagInfo.Add(NavigateUrl);

            return TagInfo;
        }

        public static ArrayList GetLinksTreeNodeTag(TreeNode LinksNode)
        {
            // Convert the node tag into an arraylist that contains the properties.
            // Returns the list stored in Tag itself, so changes to it change the node's tag. A Tag
            // that is not an ArrayList throws InvalidCastException.
            ArrayList TagInfo = (ArrayList)LinksNode.Tag;


            return TagInfo;
        }
    }
}
