/*
 * Loads a self-referencing pages table into a TreeView one level at a time. FillPagesTreeRoot adds
 * the rows with a null parent_id, and PagesAddChildNodes fetches one node's children when called
 * for it. A count query decides which nodes get a dummy child from TreeViewUtils. Every node
 * carries an ArrayList tag of id, title, body and node type, written by SetPagesTreeNodeTag and
 * read back through GetPagesTreeNodeTag.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Forms;


using System.Net.Mail;
using System.Web;
using System.Management;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using Dormenix.DataAccessLayer;


namespace ZendaTec
{
    public class pages
    {


        public static string PagesName
        {
            get { return pages_name; }

            set { pages_name = value; }

        }


        public static string PagesTreeSelectRootQuery
        {
            get { return pages_tree_select_root_query; }

            set { pages_tree_select_root_query = value; }

        }


        public pages()
        {



        }

        private static string pages_name = "rt_main_pages";
        /// <summary>
        /// The root query is built once at type initialization from pages_name and db.DBPrefix as
        /// they stand then. Setting PagesName later leaves it unchanged; only setting
        /// PagesTreeSelectRootQuery replaces it. pages_name must stay declared above this field,
        /// because static initializers run in textual order.
        /// </summary>
        private static string pages_tree_select_root_query = 
                "SELECT * FROM " + db.DBPrefix + "pages WHERE ([pages_name] = '" + pages_name + "') AND parent_id is null ORDER BY [order_by], [title]";


        public void FillPagesTreeRoot(System.Windows.Forms.TreeView PagesTreeView, System.Data.DataSet PagesRootDataSet)
        {


            // Only the first table is read. Nodes are appended without clearing the tree, so a
            // second call adds the roots again.
            foreach (DataRow dr in PagesRootDataSet.Tables[0].Rows)
            {

                TreeNode RootNode = new TreeNode();

                ArrayList PagesTagArray = SetPagesTreeNodeTag(RootNode, dr);
                RootNode.Tag = PagesTagArray;

                RootNode.Text = PagesTagArray[1].ToString();

                int PagesID = Convert.ToInt32(PagesTagArray[0].ToString());

                // One count query runs per root row, and only rows with at least one child get a
                // dummy node.
                if (CheckPagesTreeNodes(PagesID) == true)
                {

                    TreeViewUtils.CreateDummyNode(RootNode);

                }


                PagesTreeView.Nodes.Add(RootNode);

            }

        }



        /// <summary>
        /// Reads the node's id from its tag and queries its children. Each child not already
        /// present is added, with a dummy node if it has children of its own.
        /// </summary>
        public void PagesAddChildNodes(TreeNode CurrentNode)
        {

            ArrayList PagesTagArray = GetPagesTreeNodeTag(CurrentNode);

            string PagesIdString = PagesTagArray[0].ToString();

            System.Data.DataSet PagesChildDataSet = GetPagesChildTreeDataSet(Convert.ToInt32(PagesIdString));

            foreach (DataRow dr in PagesChildDataSet.Tables[0].Rows)
            {

                TreeNode PagesChildNode = new TreeNode();

                ArrayList PageTagArray = SetPagesTreeNodeTag(PagesChildNode, dr);

                int PagesIdInt = Convert.ToInt32(PageTagArray[0].ToString());

                PagesChildNode.Text = PageTagArray[1].ToString();

                // Child tags gain a fifth element, the id repeated, so they are one longer than
                // root tags. Readers index only positions 0 to 3.
                PageTagArray.Add(PagesIdInt);

                PagesChildNode.Tag = PageTagArray;

                bool CheckNode = false;

                foreach (TreeNode checkTreeNode in CurrentNode.Nodes)
                {

                    // For each existing child, the int returned by TreeViewUtils.DeleteDummyNode
                    // is compared with the new row's id. A match marks the row as already loaded,
                    // and it is skipped.
                    int ExistingNodeId = TreeViewUtils.DeleteDummyNode(checkTreeNode);

                    if (ExistingNodeId == PagesIdInt)
                    {

                        CheckNode = true;

                        break;
                    }

                }

                if (CheckNode == false)
                {
                    CurrentNode.Nodes.Add(PagesChildNode);

                    if (CheckPagesTreeNodes(PagesIdInt) == true)
                    {

                        TreeViewUtils.CreateDummyNode(PagesChildNode);

                    }

                }

            }

        }



        /// <summary>
        /// Runs the current root query and hands the dataset to the caller, who then owns it. The
        /// DAC is disposed in finally whether or not the query succeeds.
        /// </summary>
        public static DataSet GetPagesTreeDataSet()
        {

            System.Data.DataSet tempPagesTreeDataSet = null;

            DAC transactDAC = new DAC(db.JALMEFENProviderName, db.GetConnectionString());

            transactDAC.TheCommandType = CommandType.Text;
            transactDAC.TheCommandText = pages_tree_select_root_query;

            try
            {

                tempPagesTreeDataSet = transactDAC.GetDataSet();

            }

            catch (NullReferenceException npe)
            {

                throw npe;
            }

            catch (DACException sql)
            {

                throw sql;

            }

            catch (Exception e)
            {

                throw e;
            }

            finally
            {
                transactDAC.Dispose();
            }

            return tempPagesTreeDataSet;

        }



        public static DataSet GetPagesChildTreeDataSet(int ParentId)
        {

            System.Data.DataSet tempPagesChildDataSet = null;

            DAC transactDAC = new DAC(db.JALMEFENProviderName, db.GetConnectionString());

            transactDAC.TheCommandType = CommandType.Text;
            // The id is inserted as a quoted literal, so parent 7 yields "WHERE parent_id = '7'".
            // Rows come back ordered by order_by, then title.
            transactDAC.TheCommandText = 
                "SELECT * FROM " + db.DBPrefix + "pages WHERE parent_id = '" +
                ParentId.ToString() +
                "' ORDER BY [order_by], [title]";

            try
            {

                tempPagesChildDataSet = transactDAC.GetDataSet();

            }

            catch (NullReferenceException npe)
            {

                throw npe;
            }

            catch (DACException sql)
            {

                throw sql;

            }

            catch (Exception e)
            {

                throw e;
            }

            finally
            {
                transactDAC.Dispose();
            }

            return tempPagesChildDataSet;

        }




        /// <summary>
        /// Returns true when more than zero rows have this parent_id: 3 children gives true, 0
        /// gives false. Both the DAC and the dataset are disposed in finally.
        /// </summary>
        public static bool CheckPagesTreeNodes(int ParentId)
        {

            bool SetNodeValue = false;
            System.Data.DataSet tempPagesChildDataSet = null;

            DAC transactDAC = new DAC(db.JALMEFENProviderName, db.GetConnectionString());

            transactDAC.TheCommandType = CommandType.Text;
            transactDAC.TheCommandText = "SELECT count([id]) as [Child Count] FROM " + db.DBPrefix + "pages WHERE parent_id = '" +
                    ParentId.ToString() + "' ";

            try
            {

                tempPagesChildDataSet = transactDAC.GetDataSet();

                DataRow dr = tempPagesChildDataSet.Tables[0].Rows[0];

                int CountChild = Convert.ToInt32(dr["Child Count"].ToString());

                if (CountChild > 0)
                {
                    SetNodeValue = true;
                }

            }

            catch (NullReferenceException npe)
            {

                throw npe;
            }

            catch (DACException sql)
            {

                throw sql;

            }

            catch (Exception e)
            {

                throw e;
            }

            finally
            {
                transactDAC.Dispose();
                if (tempPagesChildDataSet != null)
                {
                    tempPagesChildDataSet.Dispose();
                }
            }

            return SetNodeValue;

        }



        public static ArrayList SetPagesTreeNodeTag(TreeNode PagesNode, DataRow PagesDataRow)
        {

            ArrayList CompTagArray = new ArrayList();

            // id and node_type go through ToString and then Convert.ToInt32, so a null column
            // becomes an empty string and throws FormatException.
            int PageId = Convert.ToInt32(PagesDataRow["id"].ToString());

            string PageTitle = PagesDataRow["title"].ToString();

            string PageBody = PagesDataRow["body"].ToString();
            
            int PageNodeType = Convert.ToInt32(PagesDataRow["node_type"].ToString());


            CompTagArray.Add(PageId);
            CompTagArray.Add(PageTitle);
            CompTagArray.Add(PageBody);
            CompTagArray.Add(PageNodeType);

            return CompTagArray;

        }


        public static ArrayList GetPagesTreeNodeTag(TreeNode PagesNode)
        {

            // A Tag that is not an ArrayList throws InvalidCastException. A null Tag returns null,
            // and callers that index it then throw NullReferenceException.
            ArrayList PagesTagArray = (ArrayList)(PagesNode.Tag);

            return PagesTagArray;

        }




    }
}
