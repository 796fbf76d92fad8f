/*
 * Main window driven by the FLC MainPresenter, which it receives through Reinitialize. Every user
 * action is forwarded to that presenter through Link.RunEventHandler: picking a folder, exporting,
 * or a folder given on the command line or by the program. A single GraphContextMenu instance is
 * shared by the FLC graph and section graph panels. Its clicks act on the chart of whichever of
 * those two tabs is selected, copying it or saving it as an image. PageUp and PageDown move the
 * project selection in the measurements panel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EvraRen.FlcAnalysis.Panels;
using EvraRen.FlcAnalysis.Properties;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.FlcAnalysis.Windows;
using EvraRen.Presenter.FlcAnalysis.Windows.Views;
using EvraRen.LicenseManager;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.UI.Charts;
using EvraRen.UI.Controls;

namespace EvraRen.FlcAnalysis.Windows
{
   /// <summary>
   /// Main window of the FLC Analysis application.
   /// </summary>
   public partial class MainForm : Form, IApplicationMainWindowView
   {
      /// <summary>
      /// Stays null until Reinitialize runs; every presenter call goes through Value, so actions
      /// reaching it before then throw NullReferenceException.
      /// </summary>
      private Lazy<MainPresenter> _flcPresenter;

      private ICursorManager _cursorManager;

      public MainForm()
      {
         InitializeComponent();

         var graphMenu = new GraphContextMenu();
         // One menu instance serves both graph panels, so the single ItemClicked subscription made
         // through the FLC panel in RegisterUiEvents covers clicks from either.
         _flcGraphPanel.ContextMenuStrip = _sectionGraphPanel.ContextMenuStrip = graphMenu;

         RegisterUiEvents();

         SetGuiBasedOnLicense(RegistrationManager.Instance.CurrentMapper);
      }

      private void RegisterUiEvents()
      {
         Shown += MainForm_Shown;
         _changeWorkingDir.Click += ChangeWorkingDir;
         _export.Click += Export_Click;
         _flcGraphPanel.ContextMenuStrip.ItemClicked += ContextMenuStrip_ItemClicked;
      }

      private void SetGuiBasedOnLicense(ILicenseMapper licenseMapper)
      {
         Icon = licenseMapper.MainWindowIcon;
      }

      protected override void OnKeyDown(KeyEventArgs e)
      {
         // KeyPreview is set in the designer, so these keys reach the form even when a child
         // control has focus.
         base.OnKeyDown(e);
         switch(e.KeyCode)
         {
            case Keys.PageUp:
            {
               _measurementsPanel.SelectPreviousProject();
               break;
            }
            case Keys.PageDown:
            {
               _measurementsPanel.SelectNextProject();
               break;
            }
         }
      }

      #region IApplicationMainWindowView Members

      /// <summary>
      /// Defines the Window Id
      /// </summary>
      public WindowId Id { get; set; }

      /// <summary>
      /// Define the link to the system for a given User Interface
      /// </summary>
      public IUserInterfaceLink Link { get; set; }

      /// <summary>
      /// Determines if a user can veto the window close by not confirming or by setting this flag
      /// </summary>
      public bool VetoWindowClose { get; set; }

      public ICursorManager CursorManager
      {
         // Created on first access and reused afterwards.
         get { return _cursorManager ?? (_cursorManager = new CursorManager(this)); }
      }

      /// <summary>
      /// Use the factory provided to update the presenter reference.
      /// </summary>
      /// <param name="factory"></param>
      public void Reinitialize(IPresenterFactory factory)
      {
         // Reuses a MainPresenter the factory already holds and creates one only when none exists.
         _flcPresenter = factory.GetPresenter<MainPresenter>() ?? factory.CreatePresenter<MainPresenter>();
      }

      /// <summary>
      /// Release the resources from all the controls and child view that owns
      /// </summary>
      public void ReleaseResources() {}

      /// <summary>
      /// Determines if it's possible to Close the window when asked
      /// </summary>
      /// <returns>true if it's possible close the window; otherwise, false</returns>
      public bool CanClose()
      {
         return true;
      }

      public void ShowAggregatedDataInfo(int aggregatedProjectCount)
      {
         // For 4 projects the text is the summarization resource, a colon, a blank line, then "4 "
         // followed by the found-projects resource.
         _flcPresenter.Value.MessageReporter.ReportInfo(Resources.summarizationInfo + ":" +
                                                        Environment.NewLine + Environment.NewLine +
                                                        aggregatedProjectCount + " " + Resources.foundFlcProjects, null);
      }

      #endregion
      
      private void MainForm_Shown(object sender, EventArgs e)
      {
         var args = Environment.GetCommandLineArgs();
         // args[0] is the executable path, so args[1] is the first user argument; it is used only
         // if it names an existing directory.
         if(args.Length > 1 && System.IO.Directory.Exists(args[1]))
         {
            AnalyseProjectDataInFolder(args[1]);
         }
      }

      private void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
      {
         // Separators and other non-menu items are ignored.
         if(!(e.ClickedItem is ToolStripMenuItem menuItem))
         {
            return;
         }

         DataPointSeriesChart chart;
         // Because the menu is shared, the selected tab decides which chart is acted on; on the
         // section editor tab a click does nothing.
         if(_tabControl.SelectedTab == _flcGraphTabPage)
         {
            _flcGraphPanel.ContextMenuStrip.Close();
            chart = _flcGraphPanel.Graph;
         }
         else if(_tabControl.SelectedTab == _sectionGraphTabPage)
         {
            _sectionGraphPanel.ContextMenuStrip.Close();
            chart = _sectionGraphPanel.Graph;
         }
         else
         {
            return;
         }

         // A Tag that is not a GraphsPanelContextMenuActionType throws
         // InvalidEnumArgumentException, and an action value other than the two handled throws
         // ArgumentException.
         object itemType = menuItem.Tag;
         if(itemType is GraphsPanelContextMenuActionType)
         {
            switch((GraphsPanelContextMenuActionType)itemType)
            {
               case GraphsPanelContextMenuActionType.CopyGraphToClipboard:
               {
                  chart.CopyToClipboard();
                  break;
               }
               case GraphsPanelContextMenuActionType.SaveGraphAs:
               {
                  if(_saveGraphAsImageDialog.ShowDialog() == DialogResult.OK)
                  {
                     // If the user types no extension, the dialog appends its DefaultExt of png.
                     chart.SaveToFile(_saveGraphAsImageDialog.FileName);
                  }
                  break;
               }
               default:
                  throw new ArgumentException("GraphsPanelContextMenuActionType");
            }
         }
         else throw new InvalidEnumArgumentException("Unknown menu type.");
      }

      private void ChangeWorkingDir(object sender, EventArgs e)
      {
         if(_folderBrowserDialog.ShowDialog() == DialogResult.OK)
         {
            AnalyseProjectDataInFolder(_folderBrowserDialog.SelectedPath);
         }
      }

      private void Export_Click(object sender, EventArgs e)
      {
         if(_exportFileDialog.ShowDialog() == DialogResult.OK)
         {
            // Cancelling the dialog exports nothing; the path goes to the presenter with csv as
            // the dialog's default extension.
            Link.RunEventHandler(() => _flcPresenter.Value.ExportData(_exportFileDialog.FileName));
         }
      }

      public void AnalyseProjectDataInFolder(string directoryPath)
      {
         // Shared entry point for the folder dialog, the command-line folder and the default
         // folder passed from Program when the form is shown.
         Link.RunEventHandler(() => _flcPresenter.Value.AnalyseProjectData(directoryPath));
      }
   }

   internal class GraphContextMenu : AggregatedEnumMenuBase
   {
      public GraphContextMenu() : base(false, null)
      {
         // In the designer the menu is left without items.
         if(FormExtensions.IsInDesignMode())
         {
            return;
         }
         AddNewMenuItem(GraphsPanelContextMenuActionType.CopyGraphToClipboard);
         AddNewMenuItem(GraphsPanelContextMenuActionType.SaveGraphAs);
      }
   }
}
