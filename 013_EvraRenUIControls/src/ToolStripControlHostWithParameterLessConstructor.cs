/*
 * Lets a ToolStripControlHost be built without arguments by hosting a blank Control; subclasses
 * pass their real control through the protected constructor.
 */
using System.Windows.Forms;

namespace EvraRen.UI.Controls
{
    public class ToolStripControlHostWithParameterLessConstructor : ToolStripControlHost
    {
        public ToolStripControlHostWithParameterLessConstructor() : base(new Control())
        {

        }

        protected ToolStripControlHostWithParameterLessConstructor(Control c) : base(c)
        {

        }
    }
}
