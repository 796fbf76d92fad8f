using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Extensions of the System.Windows.Forms.Form class.
    /// </summary>
    public static class FormExtensions
    {
        /// <summary>
        /// The process-name check also covers designer cases where LicenseManager.UsageMode does
        /// not report Designtime, such as constructor code run outside the designer's license
        /// context.
        /// </summary>
        public static bool IsInDesignMode()
        {
            if (System.ComponentModel.LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return true;
            if (Process.GetCurrentProcess().ProcessName.ToUpper().Equals("DEVENV"))
                return true;
            return false;
        }

        /// <summary>
        /// The same check, in the form that controls call on themselves (<c>this.IsInDesignMode()</c>).
        /// </summary>
        public static bool IsInDesignMode(this Control control) => IsInDesignMode();

        /// <summary>
        /// Runs method on the control's UI thread; with invokeAsync true it returns at once without
        /// waiting, and any exception surfaces on the UI thread rather than to the caller.
        /// </summary>
        public static void InvokeIfRequired(this Control form, Action method, bool invokeAsync = false)
        {
            if (form == null)
                throw new ArgumentNullException(nameof(form));
            if (method == null)
                throw new ArgumentNullException(nameof(method));

            // When InvokeRequired is false, method runs synchronously on the calling thread.
            if (form.InvokeRequired)
            {
                if (invokeAsync)
                {
                    form.BeginInvoke(method);
                    return;
                }

                form.Invoke(method);
                return;
            }

            method();
        }

        private const int CP_NOCLOSE_BUTTON = 0x200;

        /// <summary>
        ///     Returns the passed in createParams structure with the close button style disabled.
        /// </summary>
        /// <param name="baseParams">The Create params which will preselect the dialog to have no close button.</param>
        /// <remarks>
        ///     Note that disabling the close button does not disable UI elements which allow the user to close the dialog
        ///     (such as alt-F4).
        ///     Typically, you will want to prevent this as well by doing something like:
        ///     <code>e.Cancel = e.CloseReason == CloseReason.UserClosing;</code>
        /// </remarks>
        public static CreateParams WithoutCloseButton(this CreateParams baseParams)
        {
            // 0x200 is CS_NOCLOSE, a window class style, so it is ORed into ClassStyle and not
            // Style; the caller must return this from an overridden CreateParams.
            baseParams.ClassStyle = baseParams.ClassStyle | CP_NOCLOSE_BUTTON;
            return baseParams;
        }

        /// <summary>
        /// Sums the column widths and row heights of every nested TableLayoutPanel plus its
        /// margins, and unions the results placed at each panel's parent location. Example: columns
        /// 100 and 50 with margins 3 and 3 give a width of 156.
        /// </summary>
        public static Size GetChildTableLayoutsSize(this Control control) //don't include table size, only the controls
        {
            Rectangle tableLayoutRect = new Rectangle();

            foreach (TableLayoutPanel tableLayout in control.GetChildControlsOfType(typeof(TableLayoutPanel)).OfType<TableLayoutPanel>())
            {
                int marginX = tableLayout.Margin.Left + tableLayout.Margin.Right;
                int marginY = tableLayout.Margin.Top + tableLayout.Margin.Bottom;
                int tableLayoutWidth = tableLayout.GetColumnWidths().Sum() + marginX;
                int tableLayoutHeight = tableLayout.GetRowHeights().Sum() + marginY;
                // Uses the parent's location, not the panel's, so panels that share a parent start
                // at the same origin.
                Rectangle tableRect = new Rectangle(tableLayout.Parent.Location.X, tableLayout.Parent.Location.Y, tableLayoutWidth, tableLayoutHeight);
                // The union starts from an empty rectangle at 0,0, so the result always extends to
                // the origin.
                tableLayoutRect = Rectangle.Union(tableRect, tableLayoutRect);
            }

            return tableLayoutRect.Size;
        }

        #region PRIVATE

        /// <summary>
        /// Matches the exact type only, so subclasses of the requested type are not returned.
        /// </summary>
        private static IEnumerable<Control> GetChildControlsOfType(this Control control, Type type)
        {
            var controls = control.Controls.Cast<Control>().ToArray();
            // Descendants are listed before direct children, and each control's collection is
            // copied first so that it is not enumerated while it changes.
            return controls.SelectMany(ctrl => ctrl.GetChildControlsOfType(type))
                                      .Concat(controls)
                                      .Where(c => c.GetType() == type);
        }

        public static IEnumerable<Control> GetAllChildControls(this Control control)
        {
            var controls = control.Controls.Cast<Control>().ToArray();
            return controls.SelectMany(ctrl => ctrl.GetAllChildControls())
                                      .Concat(controls);
        }
        #endregion


    }
}
