/*
 * Split button with a Checked flag. Setting the flag invalidates the button. While it is checked,
 * OnPaint fills the whole item with the professional color table's checked highlight and outlines
 * it with the selected border before base painting draws on top.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EvraRen.UI.Controls
{
    public class ToolStripSplitButtonCheckable : ToolStripSplitButton
    {
        /// <summary>
        /// This table is shared by all instances and is created on first use by ColorTable.
        /// </summary>
        private static ProfessionalColorTable _professionalColorTable;

        private bool _checked;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                _checked = value;
                Invalidate();
            }
        }

        private static ProfessionalColorTable ColorTable
        {
            get { return _professionalColorTable ?? (_professionalColorTable = new ProfessionalColorTable()); }
        }

        private void RenderCheckedButtonFill(Graphics g, Rectangle bounds)
        {
            if (bounds.Width == 0 || bounds.Height == 0) { return; }

            using (Brush b = new SolidBrush(ColorTable.ButtonCheckedHighlight))
            {
                g.FillRectangle(b, bounds);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (_checked)
            {
                var g = e.Graphics;
                // The bounds are in the item's own coordinates, starting at its top-left corner.
                var bounds = new Rectangle(Point.Empty, Size);

                RenderCheckedButtonFill(g, bounds);
                using (var p = new Pen(ColorTable.ButtonSelectedBorder))
                {
                    // One is subtracted because DrawRectangle covers width plus one pixel. A 40x20
                    // item is therefore outlined from (0,0) to (39,19), staying inside the item.
                    g.DrawRectangle(p, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                }
            }
            // The base paint runs last so the image, text and dropdown arrow appear over the
            // checked fill.
            base.OnPaint(e);
        }
    }
}
