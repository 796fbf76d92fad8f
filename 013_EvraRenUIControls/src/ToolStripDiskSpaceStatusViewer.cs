using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// A <see cref="DiskSpaceStatusViewer"/> that can be placed on a tool or status strip.
    /// </summary>
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
    public class ToolStripDiskSpaceStatusViewer : ToolStripControlHostWithParameterLessConstructor
    {
        public ToolStripDiskSpaceStatusViewer() : base(new DiskSpaceStatusViewer())
        {
        }

        public DiskSpaceStatusViewer DiskSpaceStatusViewerControl => (DiskSpaceStatusViewer)Control;
    }
}
