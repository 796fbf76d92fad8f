using System;
using System.Collections.Generic;
using System.Windows.Forms;

using EvraRen.Presenter.Base;

namespace EvraRen.UI.Base
{
    /// <summary>
    /// Implements cursor classification and cursor manipulation for UI objects.
    /// </summary>
    public class CursorManager : ICursorManager
    {
        #region Fields

        /// <summary>
        /// Specifies cursor indicators from Windows controls.
        /// </summary>
        private readonly Cursor _blockingOperationCursor = Cursors.WaitCursor;
        /// <summary>
        /// The test cursor is the arrow with a small hourglass, so the user can keep working while
        /// a test runs.
        /// </summary>
        private readonly Cursor _testInProgressCursor = Cursors.AppStarting;

        /// <summary>
        /// UI object whose cursor is controlled.
        /// </summary>
        private readonly UserControl _userControl;

        /// <summary>
        /// Exactly one of _form and _userControl is set, depending on the constructor used, and the
        /// methods below check the form first.
        /// </summary>
        private readonly Form _form;

        /// <summary>
        /// Remembers old cursors through changes of mode.
        /// </summary>
        private readonly Stack<Cursor> _cursorStack = new Stack<Cursor>();

        #endregion

        #region Ctor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="form">Form on which the cursors will be changed</param>
        public CursorManager(Form form)
        {
            // A null form is rejected, so the constructor never leaves both targets unset.
            _form = form ?? throw new ArgumentNullException(nameof(form));
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="userControl">User control on which the cursors will be changed</param>
        public CursorManager(UserControl userControl)
        {
            _userControl = userControl ?? throw new ArgumentNullException(nameof(userControl));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the cursor to the application cursor which is used for blocking operations.
        /// </summary>
        public void SetBlockingOperationCursor()
        {
            if (_form != null)
            {
                // The current cursor is pushed before it is replaced, so every Set call must be
                // matched by exactly one RestoreCursor call.
                _cursorStack.Push(_form.Cursor);

                _form.Cursor = _blockingOperationCursor;
            }
            else if (_userControl != null)
            {
                _cursorStack.Push(_userControl.Cursor);

                _userControl.Cursor = _blockingOperationCursor;
            }
        }

        /// <summary>
        /// Sets the cursor to the application cursor which is used for test status.
        /// </summary>
        public void SetTestInProgressCursor()
        {
            if (_form != null)
            {
                // Nested calls stack up, so after a blocking cursor and then a test cursor, two
                // restores are needed to get back to the first cursor.
                _cursorStack.Push(_form.Cursor);

                _form.Cursor = _testInProgressCursor;
            }
            else if (_userControl != null)
            {
                _cursorStack.Push(_userControl.Cursor);

                _userControl.Cursor = _testInProgressCursor;
            }
        }

        /// <summary>
        /// Restores the previously used cursor from _cursorStack.
        /// </summary>
        public void RestoreCursor()
        {
            // Restoring without a matching Set call throws instead of silently doing nothing, so
            // unbalanced calls are noticed.
            if (_cursorStack.Count == 0)
            {
                throw new InvalidOperationException("No cursor to restore.");
            }

            if (_form != null)
            {
                _form.Cursor = _cursorStack.Pop();
            }
            else if (_userControl != null)
            {
                _userControl.Cursor = _cursorStack.Pop();
            }
        }

        #endregion
    }
}
