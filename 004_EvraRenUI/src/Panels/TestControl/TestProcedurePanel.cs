/*
 * Edits a procedure through clones, so the caller's object is never changed in place.
 * LoadProcedureSettings clones the given procedure and shows the clone in the property grid. It
 * fills the name box and the termination panel from the original. GetEditedProcedure clones the
 * edited copy again and adds the current name and the termination panel's settings. Name
 * validation results come back from the caller through the two validation methods, which set or
 * clear an error mark on the name box.
 */
using System;
using System.Windows.Forms;
using EvraRen.Domain.Testers;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Panels.TestControl
{
    /// <summary>
    /// Edits a copy of a testing procedure: its name, its specimen, general, preload and cycle parameters, and its
    /// test termination (channel supervision).
    /// </summary>
    public class TestProcedurePanel : UserControl
    {
        private readonly TextBox _nameTxt;
        private readonly ErrorProvider _errorProvider;
        private readonly RichPropertyDisplay _propertyGrid;
        private readonly TestTerminationPanel _terminationPanel;
        /// <summary>
        /// Starts as an empty procedure, so GetEditedProcedure returns something even before any
        /// procedure was loaded.
        /// </summary>
        private TestingProcedure _editedProcedure = new TestingProcedure();

        public TestProcedurePanel()
        {
            _nameTxt = new TextBox { Dock = DockStyle.Fill };
            _errorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
            _propertyGrid = new RichPropertyDisplay { Dock = DockStyle.Fill };
            _terminationPanel = new TestTerminationPanel { Dock = DockStyle.Bottom };

            var nameRow = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true };
            nameRow.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            nameRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            nameRow.Controls.Add(new Label { Text = UiStrings.procedureName, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            nameRow.Controls.Add(_nameTxt, 1, 0);
            // The Fill control is added first and the Top row last. WinForms docks controls from
            // the end of the collection, so the name row and the termination panel claim their
            // edges before the grid fills what is left.
            Controls.Add(_propertyGrid);
            Controls.Add(_terminationPanel);
            Controls.Add(nameRow);

            // Fires on every text change, including when ProcedureName is set in code, for example
            // during LoadProcedureSettings.
            _nameTxt.TextChanged += (s, e) => ProcedureNameChanged?.Invoke(this, EventArgs.Empty);
            if (!FormExtensions.IsInDesignMode())
            {
                ColorSetupFactory.SetControlColorSettings(this);
            }
        }

        /// <summary>
        /// Raised when the user changes the procedure name.
        /// </summary>
        public event EventHandler ProcedureNameChanged;

        public string ProcedureName
        {
            get => _nameTxt.Text;
            set => _nameTxt.Text = value;
        }

        /// <summary>
        /// Shows a copy of the procedure for editing; the procedure itself stays as it is.
        /// </summary>
        public void LoadProcedureSettings(TestingProcedure procedure)
        {
            // Cloned so that grid edits stay in the working copy until GetEditedProcedure hands
            // out a result.
            _editedProcedure = (TestingProcedure)procedure.Clone();
            ProcedureName = procedure.Name;
            _propertyGrid.PropertyObject = _editedProcedure;
            // Termination is held by the termination panel, not by the clone; GetEditedProcedure
            // reads it back from the panel and overwrites the clone's value.
            _terminationPanel.LoadSettings(procedure.ChannelSupervision);
        }

        /// <summary>
        /// A copy of the procedure as edited.
        /// </summary>
        public TestingProcedure GetEditedProcedure()
        {
            // A second clone, so repeated calls return independent copies and later grid edits do
            // not reach a copy already returned.
            var procedure = (TestingProcedure)_editedProcedure.Clone();
            procedure.Name = ProcedureName;
            procedure.ChannelSupervision = _terminationPanel.GetSettings();
            return procedure;
        }

        public void ProcedureNameValidationFailed(string message)
        {
            _errorProvider.SetError(_nameTxt, message);
        }

        public void ProcedureNameValidationSucceeded()
        {
            // An empty message removes the error mark.
            _errorProvider.SetError(_nameTxt, string.Empty);
        }
    }
}
