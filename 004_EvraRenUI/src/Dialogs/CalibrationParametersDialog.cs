/*
 * Shows a modal dialog for editing calibration grid parameters and exchanges them with the caller
 * as one CalibrationParameters value through ModalData. The constructor fills the two drop-downs
 * from the browsable enum values and wires the advanced checkbox and grid-type changes to
 * UpdateUiState. UpdateUiState shows or hides the advanced panel, resizes the form to match, and
 * enables the OK button. Reinitialize runs UpdateUiState once so the form starts in a consistent
 * state.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;

namespace EvraRen.UI.Dialogs
{
   public partial class CalibrationParametersDialog : Form, ICalibrationParametersView
   {
      private ICursorManager _cursorManager;
      /// <summary>
      /// Null until the first UpdateUiState call, so that call always compares unequal and applies
      /// a height change for the current checkbox state.
      /// </summary>
      private bool? _advancedShown;

      public CalibrationParametersDialog()
      {
         InitializeComponent();

         // When hosted by the designer, construction stops here, so no data binding or event
         // wiring runs at design time.
         if (FormExtensions.IsInDesignMode())
         {
            return;
         }

         _gridUnitDistance.Enter += (s, e) => FocusUnitDistance();
         _showHideAdvancedPanel.CheckedChanged += (s, e) => UpdateUiState();

         _gridType.DataSource = typeof (CalibrationGridType).GetBrowsableValues();
         _gridType.SelectedIndexChanged += (s, e) => UpdateUiState();

         // These minimums replace the designer's minimum of 2 for both grid counts, so the width
         // range becomes 6 to 22 and the height range 5 to 22.
         _gridWidth.Minimum = 6;
         _gridHeight.Minimum = 5;

         _distortionCoefficients.Minimum = 1;
         _distortionCoefficients.Maximum = 3;

         _detectionMethod.DataSource = typeof (CalibrationGridDetectionMethod).GetBrowsableValues();

         ColorSetupFactory.SetFormColorSettings(this);
      }

      // set and get from both ways
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public CalibrationParameters ModalData
      {
         get
         {
            // Builds a new object from the current control values on every read. The unit distance
            // always comes from Value, so the getter never yields a null distance, even after the
            // setter cleared the text.
            return new CalibrationParameters
                   {
                      GridType = (CalibrationGridType) _gridType.SelectedItem,
                      GridWidth = (int) _gridWidth.Value,
                      GridHeight = (int) _gridHeight.Value,
                      GridNullableUnitDistanceMm = (double) _gridUnitDistance.Value,
                      DetectionMethod = (CalibrationGridDetectionMethod) _detectionMethod.SelectedItem,
                      RadialDistortions = (int) _distortionCoefficients.Value,
                      FixatePrincipalPoint = _fixatePrincipalChb.Checked
                   };
         }

         set
         {
            _gridType.SelectedItem = value.GridType;

            _gridWidth.SetValueSafely(value.GridWidth);
            _gridHeight.SetValueSafely(value.GridHeight);
            _distortionCoefficients.SetValueSafely(value.RadialDistortions);
            _fixatePrincipalChb.Checked = value.FixatePrincipalPoint;

            if (value.GridNullableUnitDistanceMm != null)
            {
               _gridUnitDistance.SetValueSafely((decimal) value.GridNullableUnitDistanceMm.Value);
            }
            else
            {
               // With no stored distance the field's text is cleared. The next UpdateUiState then
               // disables OK because the text is blank.
               _gridUnitDistance.ResetText();
            }

            FocusUnitDistance();
            _detectionMethod.SelectedItem = value.DetectionMethod;
         }
      }

      private void UpdateUiState()
      {
         _advancedGroup.Visible = _showHideAdvancedPanel.Checked;
         // SelectedIndex is tested first because SelectedItem is null when nothing is selected and
         // cannot be cast to the enum. The size inputs are editable only for a known grid type.
         _gridSizePanel.Enabled = _gridType.SelectedIndex >= 0 && (CalibrationGridType) _gridType.SelectedItem != CalibrationGridType.Unknown;

         _okButton.Enabled = !String.IsNullOrWhiteSpace(_gridUnitDistance.Text);

         // The height changes only when the checkbox state differs from the last applied one, so
         // repeated calls do not resize the form again. For example, a first call with the box
         // unchecked shrinks the form by the group's height, and checking the box later adds that
         // height back.
         if (_advancedShown != _showHideAdvancedPanel.Checked)
         {
            _advancedShown = _showHideAdvancedPanel.Checked;

            if (_showHideAdvancedPanel.Checked)
               Height += _advancedGroup.Height;
            else
               Height -= _advancedGroup.Height;
         }
      }

      private void FocusUnitDistance()
      {
         _gridUnitDistance.Focus();
         _gridUnitDistance.Select();
         // Selecting the whole text lets typing replace the value. This runs on every Enter and
         // after ModalData is set.
         _gridUnitDistance.Select(0, _gridUnitDistance.Text.Length);
      }

      public ICursorManager CursorManager
      {
         // Created on first access and reused afterwards.
         get { return _cursorManager ?? (_cursorManager = new CursorManager(this)); }
      }

      public WindowId Id { get; set; }

      public IUserInterfaceLink Link { get; set; }

      public bool VetoWindowClose { get; set; }

      public void Reinitialize(IPresenterFactory factory)
      {
         UpdateUiState();
      }

      public void ReleaseResources()
      {
      }

      public EnhancedDialogResult ShowModal()
      {
         // The cast relies on the numeric DialogResult value, which the OK and Cancel buttons
         // supply through their DialogResult settings.
         return (EnhancedDialogResult)ShowDialog();
      }

      protected override void Dispose(bool disposing)
      {
         // The container holds the error provider, so disposing it releases that provider.
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }
   }
}
