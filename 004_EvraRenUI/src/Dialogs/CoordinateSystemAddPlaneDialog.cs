/*
 * Shows a modal dialog that edits a single plane offset distance, passed in and out as a double
 * through ModalData. Every text change runs UpdateUiState, which enables OK only while the field
 * holds non-blank text. Entering the field selects its whole text. Reinitialize applies the OK
 * state once before the dialog is shown.
 */
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace EvraRen.UI.Dialogs
{
   public partial class CoordinateSystemAddPlaneDialog : Form, ICalibrationAddPlaneView
   {
      private ICursorManager _cursorManager;

      public CoordinateSystemAddPlaneDialog()
      {
         InitializeComponent();

         if (FormExtensions.IsInDesignMode())
         {
            return;
         }

         // Wired to TextChanged so the OK state follows the typed text directly, including when
         // the field is emptied.
         _planeOffsetDistance.TextChanged += (s, e) => UpdateUiState();
         _planeOffsetDistance.Enter += (s, e) => FocusUnitDistance();

         ColorSetupFactory.SetFormColorSettings(this);
      }

      // set and get from both ways
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public double ModalData
      {
         // Reads the control's decimal Value, which the designer bounds to -999999 through 999999
         // with three decimal places.
         get {  return (double) _planeOffsetDistance.Value;}
         set
         {
            _planeOffsetDistance.SetValueSafely((decimal) value);
            FocusUnitDistance();
         }
      }

      private void UpdateUiState()
      {
         _okButton.Enabled = !String.IsNullOrWhiteSpace(_planeOffsetDistance.Text);
      }

      private void FocusUnitDistance()
      {
         _planeOffsetDistance.Focus();
         _planeOffsetDistance.Select();
         // Selects the full text so that typing replaces the current offset instead of inserting
         // into it.
         _planeOffsetDistance.Select(0, _planeOffsetDistance.Text.Length);
      }

      public ICursorManager CursorManager
      {
         // Created on first access and cached for later calls.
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
         return (EnhancedDialogResult)ShowDialog();
      }

      protected override void Dispose(bool disposing)
      {
         // The container holds the error provider, so disposing it releases that provider.
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }
   }
}
