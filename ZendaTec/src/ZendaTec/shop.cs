/*
 * Builds a WinForms shop tree from database queries: the shop id is looked up by the static shop
 * name, its root categories become top-level nodes, and clicking a category loads its child
 * categories and items on demand. Each query method opens a DAC for a stored query named
 * db.DBPrefix plus a fixed suffix and passes one typed parameter. It then returns a DataSet or a
 * value from the first row, and disposes the DAC in finally. Every node's Tag is an ArrayList of
 * id, title, desc and kind. A node whose children are not yet loaded gets a TreeViewUtils
 * placeholder whose tag holds only -1, and ShopAddChildNodes removes that placeholder while
 * merging in the real children.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using ZendaTec;
using Dormenix.DataAccessLayer;


namespace ZendaTec
{
    public class shop
    {
        /// <summary>
        /// Static, so one name is shared by all callers; FillShopTreeRoot and GetShopTreeDataSet
        /// read it on every call, so setting ShopName changes which shop later loads use.
        /// </summary>
        private static string shop_name = "rt_main_shop";
        public static string ShopName
        {
            get { return shop_name; }
            set { shop_name = value; }
        }

        private static string shop_tree_select_root_query = "";
        public static string ShopTreeSelectRootQuery
        {
            get { return shop_tree_select_root_query; }
            set { shop_tree_select_root_query = value; }
        }

        /// <summary>
        /// Returns the id column of the first row the query yields for the given name. The
        /// parameter hides the static field of the same name, so the argument is sent, not
        /// ShopName. If the result has no rows, Rows[0] throws and the exception reaches the
        /// caller; the DAC is disposed either way.
        /// </summary>
        public static int ShopGetId(string shop_name) 
        {
            int shop_id = 0;
            
            string QueryName = db.DBPrefix + "ShopGetId";
            DAC dac = new DAC(db.JALMEFENProviderName, db.GetConnectionString(), QueryName);
            DbParameterArrayList parameters = new DbParameterArrayList();

            
            try
            {
                parameters.Add(dac.GetParameter("@ShopName", DbType.String, shop_name));
                DataSet dsReturn = dac.GetDataSet(parameters);
                DataRow Displayrdr = dsReturn.Tables[0].Rows[0];
                // Converts through ToString, so a numeric or text id column both parse; a DBNull
                // value gives an empty string, and Convert.ToInt32 then throws FormatException.
                shop_id = Convert.ToInt32(Displayrdr["id"].ToString());
            }
            catch (NullReferenceException ex)
            {
                throw (ex);
            }
            catch (DACException ex)
            {
                throw (ex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                // Runs whether the value was read or an exception is leaving, so the DAC does not
                // outlive the call.
                dac.Dispose();
            }

            return shop_id;
        }

        /// <summary>
        /// Returns the shop's top-level categories; rows need id, title and desc columns because
        /// FillShopTreeRoot builds tags from them. The finally block disposes the DAC after
        /// GetDataSet has returned its DataSet.
        /// </summary>
        public static DataSet ShopTreeRootCategories(int ShopId)
        {
            string QueryName = db.DBPrefix + "ShopTreeRootCategories";
            DAC dac = new DAC(db.JALMEFENProviderName, db.GetConnectionString(), QueryName);
            DbParameterArrayList parameters = new DbParameterArrayList();

            try
            {
                parameters.Add(dac.GetParameter("@ShopId", DbType.Int32, ShopId));
                return dac.GetDataSet(parameters);


            }
            catch (NullReferenceException ex)
            {

                throw (ex);
            }
            catch (DACException ex)
            {
                throw (ex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                dac.Dispose();
            }
        }

        /// <summary>
        /// Returns the Child Count column of the first result row for the category. Callers only
        /// test it against zero: 3 gives the node a placeholder, and 0 leaves it without an expand
        /// button.
        /// </summary>
        public static int CheckShopTreeNodes(int CategoryId)
        {
            int child_count = 0;

            string QueryName = db.DBPrefix + "ShopTreeCheckTreeNodes";
            DAC dac = new DAC(db.JALMEFENProviderName, db.GetConnectionString(), QueryName);
            DbParameterArrayList parameters = new DbParameterArrayList();


            try
            {
                parameters.Add(dac.GetParameter("@CategoryId", DbType.Int32, CategoryId));
                DataSet dsReturn = dac.GetDataSet(parameters);
                DataRow Displayrdr = dsReturn.Tables[0].Rows[0];
                child_count = Convert.ToInt32(Displayrdr["Child Count"].ToString());

            }
            catch (NullReferenceException ex)
            {
                throw (ex);
            }
            catch (DACException ex)
            {
                throw (ex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                dac.Dispose();
            }

            return child_count;
            
        }

        /// <summary>
        /// Appends one top-level node per root category of the current shop, after any nodes
        /// already in the view. It costs two queries up front plus one CheckShopTreeNodes query per
        /// root.
        /// </summary>
        public void FillShopTreeRoot(TreeView ShopTreeView, DataSet ShopRootDataSet)
        {

            int shopid = shop.ShopGetId(shop.shop_name);
            DataSet shoptreeroot = ShopTreeRootCategories(shopid);
            foreach (System.Data.DataRow dr in shoptreeroot.Tables[0].Rows)
            {
                System.Windows.Forms.TreeNode shopnode = new System.Windows.Forms.TreeNode();
                // The assignment stores the new list on the node and also yields it, so tagData is
                // the same ArrayList the node holds.
                ArrayList tagData = (shopnode.Tag = SetShopTreeCategoryNodeTag(shopnode, dr)) as ArrayList;
                shopnode.Text = tagData[1].ToString();
                //add a dummy node, so the expand button shows on it

                int tree_id = System.Convert.ToInt32(tagData[0].ToString());
                // A count above zero means the category has children that are not yet in the tree.
                int tree_childcount = shop.CheckShopTreeNodes(tree_id);

                if (tree_childcount > 0)
                {
                    TreeViewUtils.CreateDummyNode(shopnode);
                }
                
                ShopTreeView.Nodes.Add(shopnode);
            }


        }

        /// <summary>
        /// Tag layout is [0] int id, [1] title, [2] desc, [3] "category". The row must have id,
        /// title and desc columns. ShopAddChildNodes marks item rows "item" instead.
        /// </summary>
        public static ArrayList SetShopTreeCategoryNodeTag(TreeNode ShopNode, DataRow ShopDataRow)
        {
            ArrayList result = new ArrayList();

            int tree_id = System.Convert.ToInt32(ShopDataRow["id"].ToString());
            string tree_title = ShopDataRow["title"].ToString();
            string tree_desc = ShopDataRow["desc"].ToString();

            string data_type = "category";

            // For a row with id 12, title Tools and desc Hand tools, the list becomes [12,
            // "Tools", "Hand tools", "category"]; callers must assign it to the node's Tag
            // themselves.
            result.Add(tree_id);
            result.Add(tree_title);
            result.Add(tree_desc);
            result.Add(data_type);


            return result;

        }

        public static ArrayList GetShopTreeCategoryNodeTag(TreeNode ShopNode)
        { 
            // Casts the Tag without checks: a Tag that is not an ArrayList throws
            // InvalidCastException, and a null Tag yields null.
            return (ArrayList)ShopNode.Tag;
        }

        /// <summary>
        /// Looks up the current shop's id from ShopName and returns its root categories, using the
        /// same stored query name as ShopTreeRootCategories.
        /// </summary>
        public static DataSet GetShopTreeDataSet()
        {
            int shopid = shop.ShopGetId(shop.shop_name);
            DataSet shoptreeroot = ShopTreeRootCategories(shopid);
            DataSet rdr = null;


            string QueryName = db.DBPrefix + "ShopTreeRootCategories";
            DAC dac = new DAC(db.JALMEFENProviderName, db.GetConnectionString(), QueryName);
            DbParameterArrayList parameters = new DbParameterArrayList();

            try
            {
                parameters.Add(dac.GetParameter("@ShopId", DbType.Int32, shopid));
                rdr = dac.GetDataSet(parameters);
            }
            catch (NullReferenceException ex)
            {
                throw (ex);
            }
            catch (DACException ex)
            {
                throw (ex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                dac.Dispose();
            }

            return rdr;
        }

        /// <summary>
        /// Loads child categories, then child items, under the node. Each row is skipped if a child
        /// of the same kind with the same id already exists, so clicking again adds nothing twice.
        /// </summary>
        public void ShopAddChildNodes(TreeNode CurrentNode)
        {
            // Only index 0 of the clicked node's tag is read here, as the category id whose
            // children are loaded.
            ArrayList currentnodetag = GetShopTreeCategoryNodeTag(CurrentNode);
            String current_category_id = currentnodetag[0].ToString();

            
            DataSet childcategorytree = GetShopCategoriesChildTreeDataSet(System.Convert.ToInt32(current_category_id));

            foreach (System.Data.DataRow dr in childcategorytree.Tables[0].Rows)
            {
                System.Windows.Forms.TreeNode tree_node = new System.Windows.Forms.TreeNode();

                ArrayList tagData = SetShopTreeCategoryNodeTag(tree_node, dr);

                int tree_id = System.Convert.ToInt32(tagData[0].ToString());
                tree_node.Text = tagData[1].ToString();
                tree_node.Tag = tagData;


                bool is_dup = false;

                // Every existing child is passed to DeleteDummyNode, which returns the child's id
                // and removes the child from the tree when that id is -1. The placeholder is
                // therefore dropped during this scan.
                foreach (TreeNode tn in CurrentNode.Nodes)
                {

                   int node_id = TreeViewUtils.DeleteDummyNode(tn);


                    // A child is a duplicate only when both id and kind match, so category 7 and
                    // item 7 can sit side by side. Index 3 is read only after the ids match.
                    if (node_id == tree_id && GetShopTreeCategoryNodeTag(tn)[3].Equals(tagData[3]))
                    {
                        is_dup = true;
                        break;
                    }
                }

                if (is_dup == false)
                {
                    CurrentNode.Nodes.Add(tree_node);
                    // Checked only for a newly added child, with one query each; a child that has
                    // children gets its own placeholder so it can be expanded in turn.
                    int tree_childcount = shop.CheckShopTreeNodes(tree_id);

                    if (tree_childcount > 0)
                    {
                        TreeViewUtils.CreateDummyNode(tree_node);
                    }
                }
            }


            // New items are appended after the new child categories, so they follow them in the
            // node's list.
            DataSet childitemtree = GetShopItemsChildTreeDataSet(System.Convert.ToInt32(current_category_id));

            foreach (System.Data.DataRow dr in childitemtree.Tables[0].Rows)
            {
                System.Windows.Forms.TreeNode tree_node = new System.Windows.Forms.TreeNode();

                ArrayList tagData = SetShopTreeCategoryNodeTag(tree_node, dr);
                // Overrides the kind so that the click handler does not try to expand items, and
                // so that the duplicate check tells an item from a category with the same id.
                tagData[3] = "item";

                int tree_id = System.Convert.ToInt32(tagData[0].ToString());
                tree_node.Text = tagData[1].ToString();
                tree_node.Tag = tagData;


                bool is_dup = false;

                foreach (TreeNode tn in CurrentNode.Nodes)
                {

                    // This scan also removes a remaining placeholder, which matters when the
                    // category pass had no rows and so never scanned the children.
                    int node_id = TreeViewUtils.DeleteDummyNode(tn);


                    if (node_id == tree_id && GetShopTreeCategoryNodeTag(tn)[3].Equals(tagData[3]))
                    {
                        is_dup = true;
                        break;
                    }
                }

                if (is_dup == false)
                {
                    // Items have no children, so they get no placeholder.
                    CurrentNode.Nodes.Add(tree_node);
                }
            }
        }

        /// <summary>
        /// Returns the direct child categories of the given category; ShopAddChildNodes reads id,
        /// title and desc from each row.
        /// </summary>
        public static DataSet GetShopCategoriesChildTreeDataSet(int CategoryId)
        {
            string QueryName = db.DBPrefix + "ShopTreeChildCategories";
            DAC dac = new DAC(db.JALMEFENProviderName, db.GetConnectionString(), QueryName);
            DbParameterArrayList parameters = new DbParameterArrayList();



            try
            {
                parameters.Add(dac.GetParameter("@CategoryId", DbType.Int32, CategoryId));
                return dac.GetDataSet(parameters);

            }
            catch (NullReferenceException ex)
            {
                throw (ex);
            }
            catch (DACException ex)
            {
                throw (ex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                dac.Dispose();
            }
        }

        /// <summary>
        /// Returns the items directly under the given category, with the same id, title and desc
        /// columns as category rows, so the same tag builder can read them.
        /// </summary>
        public static DataSet GetShopItemsChildTreeDataSet(int CategoryId)
        {
            string QueryName = db.DBPrefix + "ShopTreeChildItems";
            DAC dac = new DAC(db.JALMEFENProviderName, db.GetConnectionString(), QueryName);
            DbParameterArrayList parameters = new DbParameterArrayList();



            try
            {
                parameters.Add(dac.GetParameter("@CategoryId", DbType.Int32, CategoryId));
                return dac.GetDataSet(parameters);

            }
            catch (NullReferenceException ex)
            {
                throw (ex);
            }
            catch (DACException ex)
            {
                throw (ex);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                dac.Dispose();
            }
        }

    }
}
