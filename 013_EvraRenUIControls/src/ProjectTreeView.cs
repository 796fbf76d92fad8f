/*
 * A tree view whose root nodes show a checkbox image matching their Checked state and whose
 * second-level nodes show none, with tree lines and expand buttons off. The constructor draws both
 * checkbox images into StateImageList at the indices given by ProjectCheckBoxState. OnDrawNode
 * picks an index per node level, SizeToFit sets the height from the root and child counts, and
 * WndProc swallows double-clicks and focus messages.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvraRen.UI.Controls.ColorSetup;
using VisualStyles = System.Windows.Forms.VisualStyles;

namespace EvraRen.UI.Controls
{
    public class ProjectTreeView : TreeView
    {
        public ProjectTreeView() : base()
        {
            this.ShowPlusMinus = false;
            this.ShowLines = false;

            //initialize image list
            this.StateImageList = new ImageList();
            // One bitmap per ProjectCheckBoxState value; the switch requires those values to be 0
            // and 1, and any other index throws.
            for (int i = 0; i < 2; i++)
            {
                var bitmap = new Bitmap(this.StateImageList.ImageSize.Width,
                    this.StateImageList.ImageSize.Height);
                this.StateImageList.Images.Add(bitmap);
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    switch (i)
                    {
                        case (int)ProjectCheckBoxState.Checked:
                            CheckBoxRenderer.DrawCheckBox(graphics, new Point(0, 1),
                                VisualStyles.CheckBoxState.CheckedNormal);
                            break;
                        case (int)ProjectCheckBoxState.Unchecked:
                            CheckBoxRenderer.DrawCheckBox(graphics, new Point(0, 1),
                                VisualStyles.CheckBoxState.UncheckedNormal);
                            break;
                        default:
                            throw new InvalidOperationException("ProjectTreeView - " +
                                "ProjectCheckBoxState");
                    }
                }
            }

            ColorSetupFactory.SetControlColorSettings(this);
        }

        public void SizeToFit()
        {
            int numDisplayedNodes = 0;
            foreach (TreeNode current in this.Nodes)
            {
                // Each root counts as one row plus one per direct child, deeper nodes are not
                // counted. Example: roots with 3 and 1 children give 6 rows, so with ItemHeight 16
                // the height is 96 plus the scroll bar height plus 5.
                numDisplayedNodes += current.Nodes.Count + 1;
            }

            // account for scroll bar - don't require unnecessary scrolling
            this.Height = ((numDisplayedNodes) * this.ItemHeight) +
                (SystemInformation.HorizontalScrollBarHeight + 5);
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // OnDrawNode is raised only in an owner-draw DrawMode; nodes below the second level
            // keep whatever state image they already had.
            switch (e.Node.Level)
            {
                case 0:
                    e.Node.StateImageIndex = e.Node.Checked ?
                        (int)ProjectCheckBoxState.Checked : (int)ProjectCheckBoxState.Unchecked;
                    break;
                case 1:
                    e.Node.StateImageIndex = -1;
                    break;
            }
            base.OnDrawNode(e);
        }

        protected override void WndProc(ref Message m)
        {
            const int WM_LBUTTONDBLCLK = 0x0203;
            const int WM_SETFOCUS = 0x0007;

            switch (m.Msg)
            {
                // Left double-clicks never reach the native tree view, so it does not act on them.
                case WM_LBUTTONDBLCLK:
                    m.Result = IntPtr.Zero;
                    break;
                case WM_SETFOCUS:
                    // Focus messages are dropped without base processing.
                    return;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
    }
}
