using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace ZendaTec
{
    public class TreeViewUtils
    {
        /// <summary>
        /// Adds a "Loading..." child tagged with id -1, so the parent shows an expand button before
        /// its real children are loaded. Real ids must never be -1.
        /// </summary>
        public static void CreateDummyNode(TreeNode ParentNode)
        {
            TreeNode newNode = new TreeNode();
            newNode.Text = "Loading...";
            ArrayList treeNodeData = new ArrayList();

            treeNodeData.Add(-1);

            newNode.Tag = treeNodeData;

            ParentNode.Nodes.Add(newNode);
        }

        //this looks at the tag property to see if the 
        //    tree node data[0] means it is a dummy node
        //    looks for -1, will be a dummy node
        public static int DeleteDummyNode(TreeNode ParentNode)
        {
            // The tag must be an ArrayList with an element 0, or the cast or index throws.
            ArrayList treeNodeData = (ArrayList)ParentNode.Tag;

            int nextupid = Convert.ToInt32(treeNodeData[0].ToString());

            // Only placeholders carry -1. Real nodes are left in place and their id is returned
            // for the duplicate check.
            if (nextupid == -1)
            {
                ParentNode.Remove();
            } 
            
            return nextupid;
            
        
        }
    }
}
