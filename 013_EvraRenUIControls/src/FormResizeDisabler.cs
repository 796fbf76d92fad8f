/*
 * Toggles a resizable form between its own sizing settings and a fixed, non-resizable state. The
 * form must be resizable when the disabler is built. SetResizeEnabled(false) first saves the
 * border style, minimize and maximize boxes and size limits, then pins the form to its current
 * size. SetResizeEnabled(true) writes the saved values back, so it is only meaningful after a
 * disable has filled the saved fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Utility class that enables and disables resizing for a specific form.
    /// </summary>
    public class FormResizeDisabler : IResizableFormMadeFixable
    {
        private readonly Form _form;

        private FormBorderStyle _origFormBorderStyle;

        private bool _origMaximizeBox;

        private Size _origMaxSize;

        private bool _origMinimizeBox;

        private Size _origMinSize;

        public FormResizeDisabler(Form resizableForm)
        {
            _form = resizableForm;
            // _form has to be assigned first because ResizeEnabled reads it. A form with a fixed
            // border and neither a minimize nor a maximize box is rejected here.
            if (!ResizeEnabled)
                throw new ArgumentException("Specified form must be resizable.", nameof(resizableForm));
        }

        /// <summary>
        /// Gets whether or not resizing is currently allowed.
        /// </summary>
        public bool ResizeEnabled =>
            _form.FormBorderStyle == FormBorderStyle.Sizable ||
            _form.FormBorderStyle == FormBorderStyle.SizableToolWindow ||
            _form.MinimizeBox || _form.MaximizeBox;

        public void SetResizeEnabled(bool enable)
        {
            // Returning early keeps a second disable from overwriting the saved originals with the
            // fixed values applied by DisableResize.
            if (ResizeEnabled == enable)
                return;

            if (enable)
                RestoreOriginalValues();
            else
            {
                SaveCurrentValuesForResizable();
                DisableResize();
            }
        }

        private void SaveCurrentValuesForResizable()
        {
            // Because of this guard, the fixed state can never be stored as the "original" state.
            if (!ResizeEnabled)
                throw new InvalidOperationException("State can only be saved for resizable forms.");

            _origFormBorderStyle = _form.FormBorderStyle;
            _origMinimizeBox = _form.MinimizeBox;
            _origMaximizeBox = _form.MaximizeBox;
            _origMinSize = _form.MinimumSize;
            _origMaxSize = _form.MaximumSize;
        }

        private void RestoreOriginalValues()
        {
            // DisableResize hides the control box, so restoring turns it back on before the saved
            // box and border settings are reapplied.
            _form.ControlBox = true;
            _form.MinimizeBox = _origMinimizeBox;
            _form.MaximizeBox = _origMaximizeBox;
            _form.FormBorderStyle = _origFormBorderStyle;
            _form.MinimumSize = _origMinSize;
            _form.MaximumSize = _origMaxSize;
        }

        private void DisableResize()
        {
            _form.ControlBox = false;
            _form.MinimizeBox = false;
            _form.MaximizeBox = false;
            _form.FormBorderStyle = FormBorderStyle.FixedSingle;
            // Making the minimum and maximum the same as the current size locks it in place. For
            // example, an 800x600 form gets both limits set to 800x600.
            _form.MinimumSize = _form.Size;
            _form.MaximumSize = _form.Size;
        }
    }
}
