/*
 * Shows FAQ entries in a tree on the left and the chosen entry's text and HTML description on the
 * right. A click on a node fills both from the node's tag list, relabels the fields by node type,
 * and then has the faq helper add that node's children.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;

namespace ZendaTec
{
    public partial class FAQControl : UserControl
    {
        /// <summary>
        /// Kept for the control's lifetime and used only to load child nodes after a click.
        /// </summary>
        faq faq_class = new faq();

        public FAQControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called when a FAQTreeView item is clicked.
        /// </summary>
        private void FAQTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNode CurrentNode = e.Node;
            
            ArrayList TN_TagInfoArrayList = faq.GetFAQTreeNodeTag(CurrentNode);

            String TextInfoString = TN_TagInfoArrayList[1].ToString();
            String TextDescString = TN_TagInfoArrayList[2].ToString();
            // Index 3 is read as a number, so a tag entry that is not numeric text throws
            // FormatException.
            Int32 TN_NodeType = Convert.ToInt32(TN_TagInfoArrayList[3].ToString());
            
            FAQQuestionTextBox.Text = TextInfoString;

            switch (TN_NodeType)
            {
                // Category
                case 1:
                    FAQQuestionLabel.Text = "Category:";
                    FAQAnswerLabel.Text = "Category Description:";
                    break;

                // Question
                case 2:
                    FAQQuestionLabel.Text = "Question:";
                    FAQAnswerLabel.Text = "Answer:";
                    break;

                // Any other type keeps whatever labels the last click set.
                default:
                    break;
            }

            FAQAnswerWebBrowser.DocumentText = TextDescString;

            faq_class.FAQAddChildNodes(CurrentNode);
        }

        private void FAQTreeView_DragDrop(object sender, DragEventArgs e)
        {
        }

        private void FAQTreeView_DragOver(object sender, DragEventArgs e)
        {
        }
    }
}
