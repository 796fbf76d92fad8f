/*
 * Lets a form report and toggle whether the user may resize it.
 */
using static EvraRen.UI.Controls.NativeConstants;

namespace EvraRen.UI.Controls
{
    public interface IResizableFormMadeFixable
    {
        bool ResizeEnabled { get; }
        void SetResizeEnabled(bool enable);
    }
}
