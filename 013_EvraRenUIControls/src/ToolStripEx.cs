/*
 * When ClickThrough is set, this ToolStrip changes a result of 2 into 1 for message 0x0021 after
 * base handling. When it is off, it behaves like ToolStrip.
 */
using System.Windows.Forms;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Extended version of System.Windows.Forms.ToolStrip class.
    /// </summary>
    public class ToolStripEx : ToolStrip
    {
        public bool ClickThrough { get; set; }
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (ClickThrough && m.Msg == 0x0021 && m.Result == (System.IntPtr)2)
            {
                m.Result = (System.IntPtr) 1;
            }
        }
    }
}
