/*
 * Fills a WinForms TreeView lazily from the prefixed faq table. FillFAQTreeRoot adds the rows with
 * a null parent_id for the fixed faq_name. Each root that has rows under it is passed to
 * TreeViewUtils.CreateDummyNode. FAQAddChildNodes later loads the rows under a node's id, skips
 * any whose id matches an existing child and treats each new child the same way. Every query runs
 * through GetFAQDataSet, which opens a DAC on the JALMEFEN connection from db for that one call
 * and binds one parameter.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Dormenix.DataAccessLayer;

namespace ZendaTec
{
    /// <summary>
    /// Builds the FAQ TreeView from the faq table. Each node's Tag is an ArrayList:
    /// [0] id, [1] text, [2] description (HTML), [3] node_type (1 category, 2 question).
    /// </summary>
    public class faq
    {
        /// <summary>
        /// Only the root query filters by this name. Child queries filter by parent_id alone.
        /// </summary>
        private static string faq_name = "rt_main_faq";

        public void FillFAQTreeRoot(TreeView FAQTreeView, DataSet FAQRootDataSet)
        {
            foreach (DataRow dr in FAQRootDataSet.Tables[0].Rows)
            {
                TreeNode RootNode = new TreeNode();

                ArrayList FAQTagArray = SetFAQTreeNodeTag(RootNode, dr);
                RootNode.Tag = FAQTagArray;
                RootNode.Text = FAQTagArray[1].ToString();

                // Each root row costs one count query, so 20 roots mean 20 round trips after the
                // root query.
                if (CheckFAQTreeNodes(Convert.ToInt32(FAQTagArray[0].ToString())))
                    TreeViewUtils.CreateDummyNode(RootNode);

                FAQTreeView.Nodes.Add(RootNode);
            }
        }

        /// <summary>
        /// Adds the children of CurrentNode that it does not show yet, and removes its placeholder.
        /// </summary>
        public void FAQAddChildNodes(TreeNode CurrentNode)
        {
            ArrayList FAQTagArray = GetFAQTreeNodeTag(CurrentNode);

            // Tag[0] is the id stored by SetFAQTreeNodeTag. Here it becomes the parent_id to
            // query.
            DataSet FAQChildDataSet = GetFAQChildTreeDataSet(Convert.ToInt32(FAQTagArray[0].ToString()));

            foreach (DataRow dr in FAQChildDataSet.Tables[0].Rows)
            {
                TreeNode FAQChildNode = new TreeNode();

                ArrayList ChildTagArray = SetFAQTreeNodeTag(FAQChildNode, dr);
                int FAQIdInt = Convert.ToInt32(ChildTagArray[0].ToString());

                FAQChildNode.Text = ChildTagArray[1].ToString();
                FAQChildNode.Tag = ChildTagArray;

                bool CheckNode = false;

                // Each existing child is passed to TreeViewUtils.DeleteDummyNode, and its int
                // result is compared with the new row's id. A match marks the row as present, so
                // it is not added again.
                foreach (TreeNode checkTreeNode in CurrentNode.Nodes)
                {
                    if (TreeViewUtils.DeleteDummyNode(checkTreeNode) == FAQIdInt)
                    {
                        CheckNode = true;
                        break;
                    }
                }

                if (CheckNode == false)
                {
                    CurrentNode.Nodes.Add(FAQChildNode);

                    // Only a child added just now is checked for children of its own.
                    if (CheckFAQTreeNodes(FAQIdInt))
                        TreeViewUtils.CreateDummyNode(FAQChildNode);
                }
            }
        }

        public static DataSet GetFAQTreeDataSet()
        {
            // DBPrefix is joined into the table name, and faq_name is bound as a parameter. Rows
            // sort by order_by, then by text.
            return GetFAQDataSet("SELECT * FROM " + db.DBPrefix + "faq WHERE ([faq_name] = @faq_name) AND parent_id is null ORDER BY [order_by], [text]",
                "@faq_name", faq_name);
        }

        public static DataSet GetFAQChildTreeDataSet(int ParentId)
        {
            return GetFAQDataSet("SELECT * FROM " + db.DBPrefix + "faq WHERE parent_id = @parent_id ORDER BY [order_by], [text]",
                "@parent_id", ParentId);
        }

        /// <summary>
        /// Returns true only when at least one row has this id as parent_id.
        /// </summary>
        public static bool CheckFAQTreeNodes(int ParentId)
        {
            DataSet ds = GetFAQDataSet("SELECT count([id]) as [Child Count] FROM " + db.DBPrefix + "faq WHERE parent_id = @parent_id",
                "@parent_id", ParentId);

            try
            {
                // COUNT without GROUP BY yields one row even when nothing matches, so Rows[0]
                // exists. A count of 0 gives false.
                return Convert.ToInt32(ds.Tables[0].Rows[0]["Child Count"].ToString()) > 0;
            }
            finally
            {
                ds.Dispose();
            }
        }

        /// <summary>
        /// Runs one query with one parameter on its own DAC, disposed even when the query throws.
        /// </summary>
        private static DataSet GetFAQDataSet(string Query, string ParameterName, object ParameterValue)
        {
            DAC transactDAC = new DAC(db.JALMEFENProviderName, db.GetConnectionString());

            transactDAC.TheCommandType = CommandType.Text;
            transactDAC.TheCommandText = Query;

            try
            {
                DbParameterArrayList parameters = new DbParameterArrayList();
                // The type follows the value: an int ParentId binds as Int32, and anything else,
                // such as the faq_name string, binds as String.
                parameters.Add(transactDAC.GetParameter(ParameterName,
                    ParameterValue is int ? DbType.Int32 : DbType.String, ParameterValue));

                return transactDAC.GetDataSet(parameters);
            }
            finally
            {
                transactDAC.Dispose();
            }
        }

        /// <summary>
        /// id and node_type are parsed through ToString, so a DBNull in either column becomes an
        /// empty string and throws FormatException.
        /// </summary>
        public static ArrayList SetFAQTreeNodeTag(TreeNode FAQNode, DataRow FAQDataRow)
        {
            ArrayList FAQTagArray = new ArrayList();

            FAQTagArray.Add(Convert.ToInt32(FAQDataRow["id"].ToString()));
            FAQTagArray.Add(FAQDataRow["text"].ToString());
            FAQTagArray.Add(FAQDataRow["description"].ToString());
            FAQTagArray.Add(Convert.ToInt32(FAQDataRow["node_type"].ToString()));

            return FAQTagArray;
        }

        public static ArrayList GetFAQTreeNodeTag(TreeNode FAQNode)
        {
            // A Tag that is not an ArrayList throws InvalidCastException. A null Tag gives null.
            return (ArrayList)FAQNode.Tag;
        }
    }
}
