/*
 * Hosts the shop tree view and turns clicks on category nodes into on-demand loads of their
 * children through a shop instance. The control does not fill the root level itself; the public
 * ShopTreeView can be passed to shop.FillShopTreeRoot for that.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Collections;

namespace ZendaTec
{
    public partial class ShopControl : UserControl
    {
        /// <summary>
        /// Needed because shop.ShopAddChildNodes is an instance method; shop has only static
        /// fields, so this instance carries no state of its own.
        /// </summary>
        shop shop_class = new shop();

        public ShopControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any click on a category, not only expanding, loads children. The duplicate check keeps
        /// repeated clicks from adding nodes twice.
        /// </summary>
        private void ShopTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNode CurrentNode = e.Node;
            ArrayList currentTreeNodeData = shop.GetShopTreeCategoryNodeTag(CurrentNode);

            // Only categories have children; a placeholder's tag holds its id alone.
            if (currentTreeNodeData.Count > 3 && currentTreeNodeData[3].Equals("category"))
                shop_class.ShopAddChildNodes(CurrentNode);
        }


        /// <summary>
        /// Adds only the child categories of a node, with the same placeholder removal and
        /// id-plus-kind duplicate check as shop.ShopAddChildNodes. Unlike that method, it adds no
        /// item nodes.
        /// </summary>
        public void ShopAddChildNodes(TreeNode CurrentNode)
        {
            ArrayList currentnodetag = shop.GetShopTreeCategoryNodeTag(CurrentNode);
            String current_category_id = currentnodetag[0].ToString();

            DataSet childcategorytree = shop.GetShopCategoriesChildTreeDataSet(System.Convert.ToInt32(current_category_id));

            foreach (System.Data.DataRow dr in childcategorytree.Tables[0].Rows)
            {
                System.Windows.Forms.TreeNode tree_node = new System.Windows.Forms.TreeNode();

                ArrayList tagData = shop.SetShopTreeCategoryNodeTag(tree_node, dr);

                int tree_id = System.Convert.ToInt32(tagData[0].ToString());
                tree_node.Text = tagData[1].ToString();
                tree_node.Tag = tagData;

                bool is_dup = false;

                foreach (TreeNode tn in CurrentNode.Nodes)
                {

                    int node_id = TreeViewUtils.DeleteDummyNode(tn);


                    if (node_id == tree_id && shop.GetShopTreeCategoryNodeTag(tn)[3].Equals(tagData[3]))
                    {
                        is_dup = true;
                        break;
                    }
                }

                if (is_dup == false)
                {
                    CurrentNode.Nodes.Add(tree_node);
                    int tree_childcount = shop.CheckShopTreeNodes(tree_id);

                    if (tree_childcount > 0)
                    {
                        TreeViewUtils.CreateDummyNode(tree_node);
                    }
                }
            }
        }

    }
}
