/*
 * Shows a modal dialog for editing one color-settings entry from a caller-supplied list of themed
 * entries, and on close decides which entry is marked as the default theme. Show picks the entry
 * flagged IsDefaultTheme, or the first entry if none is, and keeps a Clone of it. It then builds
 * the designer controls, removes two tab pages, gathers every control into ControlList and runs
 * the Init steps while _isInitializing is true, before passing the form to
 * ColorSetupFactory.SetFormColorSettings and calling ShowDialog. On OK the edited entry replaces
 * the list entry with the same theme and becomes the only default. On any other result the default
 * flag goes back to the entry whose theme matched when Show began.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;

namespace EvraRen.UI.Windows
{
    public partial class ColorSetupForm : Form
    {
        /// <summary>
        /// Backing field for the entry being edited, assigned by Show before InitializeComponent
        /// runs so every Init step can read it.
        /// </summary>
        private ColorSettingsParameters _currentColorSettings;
        /// <summary>
        /// Holds the entry chosen by Show; after OK it is the object stored in the returned list at
        /// the index of the entry with the same CurrentTheme.
        /// </summary>
        public ColorSettingsParameters CurrentColorSettings
        {
            get { return _currentColorSettings; }
            set { _currentColorSettings = value; }
        }
        /// <summary>
        /// Backing field for the snapshot taken by Show with Clone, before any control is built or
        /// edited.
        /// </summary>
        private ColorSettingsParameters _unchangedColorSettings;
        /// <summary>
        /// Set once per Show call to a Clone of CurrentColorSettings, so it still holds the values
        /// that applied when the dialog opened. Show itself does not read it again.
        /// </summary>
        public ColorSettingsParameters UnchangedColorSettings
        {
            get { return _unchangedColorSettings; }
            set { _unchangedColorSettings = value; }
        }

        /// <summary>
        /// True only from the start of Show until InitSelections returns. It is cleared before
        /// SetFormColorSettings and ShowDialog run, so anything that checks it can tell setup-time
        /// control changes from the user's edits.
        /// </summary>
        private bool _isInitializing = false;

        /// <summary>
        /// Container for the designer-created components; its field name follows the Windows Forms
        /// designer convention.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Designer-created controls follow. Most settings come as a ComboBox holding a color or
        /// font family, paired with a CheckBox of the same name prefix, and NumericUpDown fields
        /// hold sizes. tabControl1 hosts one TabPage per control kind, and Show removes two of
        /// those pages.
        /// </summary>
        private ColorDialog _customColorDialog;
        private TableLayoutPanel _presetTlp;
        private TableLayoutPanel tableLayoutPanel6;
        private IconButton _okIconButton;
        private IconButton _cancelIconButton;
        private EnhancedTabControl tabControl1;
        private TabPage _globalDefaultTabPage;
        private TableLayoutPanel _defaultSettingsTableLayoutPanel;
        private ComboBox currentThemeComboBox;
        private ComboBox controlDefaultBackgroundComboBox;
        private ComboBox controlDefaultForegroundComboBox;
        private TabPage _iconsSettingsTabPage;
        private TableLayoutPanel tableLayoutPanel3;
        private NumericUpDown iconButtonIconSizeNumericUpDown;
        private ComboBox iconButtonIconColorComboBox;
        private ComboBox iconButtonForegroundLabelColorComboBox;
        private CheckBox iconButtonForegroundIsUnderlineCheckBox;
        private CheckBox iconButtonForegroundIsStrikeoutCheckBox;
        private CheckBox iconButtonForegroundIsItalicCheckBox;
        private CheckBox iconButtonForegroundIsBoldCheckBox;
        private NumericUpDown iconButtonForegroundFontSizeNumericUpDown;
        private ComboBox iconButtonForegroundFontFamilyComboBox;
        private TabPage _tabControlTabPage;
        private TableLayoutPanel tableLayoutPanel4;
        private ComboBox tabControlBrushInActiveTextComboBox;
        private ComboBox tabControlBrushInActiveIndicatorComboBox;
        private ComboBox tabControlBrushInActiveComboBox;
        private ComboBox tabControlBrushDragComboBox;
        private ComboBox tabControlBrushDividerComboBox;
        private ComboBox tabControlBrushBackgroundTabComboBox;
        private ComboBox tabControlBrushActiveTextComboBox;
        private ComboBox tabControlBrushActiveIndicatorComboBox;
        private ComboBox tabControlBrushActiveComboBox;
        private TabPage _titleBarTabPage;
        private TableLayoutPanel tableLayoutPanel5;
        private NumericUpDown titleBarLabelSizeNumericUpDown;
        private NumericUpDown titleBarIconSizeNumericUpDown;
        private ComboBox titleBarIconColorComboBox;
        private ComboBox titleBarFontFamilyComboBox;
        private TabPage _treeViewTabPage;
        private TableLayoutPanel tableLayoutPanel1;
        private ComboBox treeViewSelectedNodeForegroundComboBox;
        private ComboBox treeViewSelectedNodeBackgroundComboBox;
        private ComboBox treeViewNodesForeColorComboBox;
        private ComboBox treeViewNodesBackColorComboBox;
        private TabPage _topMenuTabPage;
        private TableLayoutPanel tableLayoutPanel7;
        private ComboBox toolStripTopForeColorComboBox;
        private ComboBox toolStripTopBackColorComboBox;
        private ComboBox menuTopIconColorComboBox;
        private NumericUpDown menuTopIconSizeNumericUpDown;
        private ComboBox menuTopForeColorComboBox;
        private NumericUpDown menuTopFontSizeNumericUpDown;
        private ComboBox menuTopFontFamilyComboBox;
        private TabPage _textBoxTabPage;
        private TableLayoutPanel tableLayoutPanel2;
        private NumericUpDown textBoxTextSizeNumericUpDown;
        private ComboBox textBoxForeColorComboBox;
        private ComboBox textBoxFontFamilyComboBox;
        private ComboBox textBoxBackColorComboBox;
        private TabPage _comboBoxTabPage;
        private TabPage _progressBarTabPage;
        private TableLayoutPanel tableLayoutPanel11;
        private ComboBox progressBarForeColorComboBox;
        private ComboBox progressBarBackColorComboBox;
        private TabPage _dataGridTabPage;
        private TableLayoutPanel tableLayoutPanel12;
        private ComboBox dataGridCellForeColorComboBox;
        private ComboBox dataGridCellBordersColorComboBox;
        private ComboBox dataGridCellBackColorComboBox;
        private TabPage _diskSpaceViewerTabPage;
        private TableLayoutPanel tableLayoutPanel13;
        private ComboBox diskspaceStatusViewerWarnmingColorComboBox;
        private ComboBox diskspaceStatusViewerSafeColorComboBox;
        private ComboBox diskspaceStatusViewerNotAvailableColorComboBox;
        private ComboBox diskspaceStatusViewerFailColorComboBox;
        private TabPage _chartTabPage;
        private TableLayoutPanel tableLayoutPanel14;
        private ComboBox chartTicklineColorComboBox;
        private ComboBox chartTextColorComboBox;
        private ComboBox chartPlotBackColorComboBox;
        private ComboBox chartAxislineColorComboBox;
        private CheckBox controlDefaultBackgroundCheckBox;
        private CheckBox controlDefaultForegroundCheckBox;
        private CheckBox iconButtonForegroundLabelColorCheckBox;
        private CheckBox iconButtonIconColorCheckBox;
        private CheckBox tabControlBrushActiveCheckBox;
        private CheckBox tabControlBrushActiveIndicatorCheckBox;
        private CheckBox tabControlBrushActiveTextCheckBox;
        private CheckBox tabControlBrushBackgroundTabCheckBox;
        private CheckBox tabControlBrushDividerCheckBox;
        private CheckBox tabControlBrushDragCheckBox;
        private CheckBox tabControlBrushInActiveCheckBox;
        private CheckBox tabControlBrushInActiveIndicatorCheckBox;
        private CheckBox tabControlBrushInActiveTextCheckBox;
        private CheckBox titleBarIconColorCheckBox;
        private CheckBox treeViewNodesBackColorCheckBox;
        private CheckBox treeViewNodesForeColorCheckBox;
        private CheckBox treeViewSelectedNodeBackgroundCheckBox;
        private CheckBox treeViewSelectedNodeForegroundCheckBox;
        private CheckBox menuTopForeColorCheckBox;
        private CheckBox menuTopIconColorCheckBox;
        private CheckBox toolStripTopBackColorCheckBox;
        private CheckBox toolStripTopForeColorCheckBox;
        private CheckBox textBoxBackColorCheckBox;
        private CheckBox textBoxForeColorCheckBox;
        private CheckBox progressBarBackColorCheckBox;
        private CheckBox progressBarForeColorCheckBox;
        private CheckBox dataGridCellBackColorCheckBox;
        private CheckBox dataGridCellBordersColorCheckBox;
        private CheckBox dataGridCellForeColorCheckBox;
        private CheckBox diskspaceStatusViewerSafeColorCheckBox;
        private CheckBox diskspaceStatusViewerFailColorCheckBox;
        private CheckBox diskspaceStatusViewerNotAvailableColorCheckBox;
        private CheckBox diskspaceStatusViewerWarnmingColorCheckBox;
        private CheckBox chartAxislineColorCheckBox;
        private CheckBox chartPlotBackColorCheckBox;
        private CheckBox chartTextColorCheckBox;
        private CheckBox chartTicklineColorCheckBox;
        private IconButton _applyButton;
        private IconButton _setDefaultIconButton;
        private TabPage _sideMenuTabPage;
        private TableLayoutPanel tableLayoutPanel8;
        private CheckBox menuSideBackColorCheckBox;
        private CheckBox menuSideForeColorCheckBox;
        private NumericUpDown menuSideIconSizeNumericUpDown;
        private ComboBox menuSideIconColorComboBox;
        private NumericUpDown menuSideWidthNumericUpDown;
        private ComboBox menuSideForeColorComboBox;
        private NumericUpDown menuSideFontSizeNumericUpDown;
        private ComboBox menuSideFontFamilyComboBox;
        private ComboBox menuSideBackColorComboBox;
        private CheckBox menuSideIconColorCheckBox;
        private NumericUpDown tabControlBorderSizeNumericUpDown;
        private CheckBox tabControlBorderEdgesCheckBox;
        private ComboBox tabControlBackgroundComboBox;
        private ComboBox tabControlBorderColorComboBox;
        private CheckBox tabControlBackgroundCheckBox;
        private CheckBox tabControlBorderColorLabelCheckBox;
        private NumericUpDown iconButtonForegroundBorderSizeNumericUpDown;
        private ComboBox iconButtonBackgroundColorMouseOverComboBox;
        private ComboBox iconButtonBackgroundColorCheckedComboBox;
        private ComboBox iconButtonBackgroundColorDisabledComboBox;
        private ComboBox iconButtonBackgroundColorComboBox;
        private CheckBox iconButtonBackgroundColorCheckBox;
        private CheckBox iconButtonBackgroundColorDisabledCheckBox;
        private CheckBox iconButtonBackgroundColorCheckedCheckBox;
        private CheckBox iconButtonBackgroundColorMouseOverCheckBox;
        private TabPage _labelsTabPage;
        private TableLayoutPanel tableLayoutPanel15;
        private NumericUpDown labelTextSizeNumericUpDown;
        private ComboBox labelForeColorComboBox;
        private ComboBox labelFontFamilyComboBox;
        private ComboBox labelBackColorComboBox;
        private CheckBox labelBackColorCheckBox;
        private CheckBox labelForeColorCheckBox;
        private IconButton _saveButton;
        private ComboBox menuSideBorderColorComboBox;
        private CheckBox menuSideBorderColorCheckBox;
        private CheckBox UseDarkTitleBarCheckBox;
        private ComboBox menuSideBackColorDisabledComboBox;
        private CheckBox menuSideBackColorDisabledCheckBox;
        private ComboBox menuSideBackColorCheckedComboBox;
        private CheckBox menuSideBackColorCheckedCheckBox;
        private TabPage _menuSideSubTabPage;
        private TableLayoutPanel tableLayoutPanel16;
        private NumericUpDown menuSideSubIconSizeNumericUpDown;
        private ComboBox menuSideSubIconColorComboBox;
        private ComboBox menuSideSubForeColorComboBox;
        private NumericUpDown menuSideSubFontSizeNumericUpDown;
        private ComboBox menuSideSubFontFamilyComboBox;
        private ComboBox menuSideSubBackColorComboBox;
        private CheckBox menuSideSubBackColorCheckBox;
        private CheckBox menuSideSubForeColorCheckBox;
        private CheckBox menuSideSubIconColorCheckBox;
        private ComboBox menuSideSubBackColorDisabledComboBox;
        private CheckBox menuSideSubBackColorDisabledCheckBox;
        private ComboBox menuSideSubBackColorCheckedComboBox;
        private CheckBox menuSideSubBackColorCheckedCheckBox;
        private ComboBox iconButtonIconColorDisabledComboBox;
        private CheckBox iconButtonIconColorDisabledCheckBox;
        private ComboBox tabControlBrushAlternativeComboBox;
        private CheckBox tabControlBrushAlternativeCheckBox;
        private TableLayoutPanel tableLayoutPanel9;
        private NumericUpDown comboBoxTextSizeNumericUpDown;
        private ComboBox comboBoxForeColorComboBox;
        private ComboBox comboBoxFontFamilyComboBox;
        private ComboBox comboBoxBackColorComboBox;
        private CheckBox comboBoxBackColorCheckBox;
        private CheckBox comboBoxForeColorCheckBox;
        private ComboBox menuSideSubForeColorDisabledComboBox;
        private CheckBox menuSideSubForeColorDisabledCheckBox;
        private TabPage _checkBoxesTabPage;
        private TableLayoutPanel tableLayoutPanel17;
        private NumericUpDown checkBoxTextSizeNumericUpDown;
        private ComboBox checkBoxForeColorComboBox;
        private ComboBox checkBoxFontFamilyComboBox;
        private ComboBox checkBoxBackColorComboBox;
        private CheckBox checkBoxBackColorCheckBox;
        private CheckBox checkBoxForeColorCheckBox;
        private TabPage _groupBoxesTabPage;
        private TableLayoutPanel tableLayoutPanel18;
        private NumericUpDown groupBoxTextSizeNumericUpDown;
        private ComboBox groupBoxForeColorComboBox;
        private ComboBox groupBoxFontFamilyComboBox;
        private ComboBox groupBoxBackColorComboBox;
        private CheckBox groupBoxBackColorCheckBox;
        private CheckBox groupBoxForeColorCheckBox;
        private ComboBox groupBoxBorderColorComboBox;
        private CheckBox groupBoxBorderColorCheckBox;
        private TabPage _radioButtonsTabPage;
        private TableLayoutPanel tableLayoutPanel19;
        private NumericUpDown radioButtonTextSizeNumericUpDown;
        private ComboBox radioButtonForeColorComboBox;
        private ComboBox radioButtonFontFamilyComboBox;
        private ComboBox radioButtonBackColorComboBox;
        private CheckBox radioButtonBackColorCheckBox;
        private CheckBox radioButtonForeColorCheckBox;
        private TabPage _propertyGridsTabPage;
        private TableLayoutPanel tableLayoutPanel20;
        private NumericUpDown propertyGridTextSizeNumericUpDown;
        private ComboBox propertyGridForeColorComboBox;
        private ComboBox propertyGridFontFamilyComboBox;
        private ComboBox propertyGridBackColorComboBox;
        private CheckBox propertyGridBackColorCheckBox;
        private CheckBox propertyGridForeColorCheckBox;
        private TabPage _listViewTabPage;
        private TableLayoutPanel tableLayoutPanel21;
        private NumericUpDown listViewTextSizeNumericUpDown;
        private ComboBox listViewForeColorComboBox;
        private ComboBox listViewFontFamilyComboBox;
        private ComboBox listViewBackColorComboBox;
        private CheckBox listViewBackColorCheckBox;
        private CheckBox listViewForeColorCheckBox;
        private TabPage _listBoxTabPage;
        private TableLayoutPanel tableLayoutPanel22;
        private NumericUpDown listBoxTextSizeNumericUpDown;
        private ComboBox listBoxForeColorComboBox;
        private ComboBox listBoxFontFamilyComboBox;
        private ComboBox listBoxBackColorComboBox;
        private CheckBox listBoxBackColorCheckBox;
        private CheckBox listBoxForeColorCheckBox;
        private NumericUpDown treeViewFontSizeNumericUpDown;
        private NumericUpDown tabControlFontSizeNumericUpDown;
        private ComboBox splitterColorComboBox;
        private CheckBox splitterColorCheckBox;
        private ComboBox treeViewFontFamilyComboBox;
        private ComboBox tabControlFontFamilyComboBox;
        private TabPage _numericUpDownsTabPage;
        private TableLayoutPanel tableLayoutPanel23;
        private NumericUpDown numericUpDownFontSizeNumericUpDown;
        private ComboBox numericUpDownFontFamilyComboBox;
        private ComboBox menuSideForeColorDisabledComboBox;
        private CheckBox menuSideForeColorDisabledCheckBox;
        private TabPage _canvasButtonTabPage;
        private TableLayoutPanel tableLayoutPanel10;
        private NumericUpDown canvasIconButtonIconSizeNumericUpDown;
        private ComboBox canvasIconButtonBackgroundColorComboBox;
        private ComboBox canvasIconButtonIconColorComboBox;
        private CheckBox canvasIconButtonIconColorCheckBox;
        private CheckBox canvasIconButtonBackgroundColorCheckBox;
        private ComboBox canvasIconButtonBackgroundColorDisabledComboBox;
        private CheckBox canvasIconButtonBackgroundColorDisabledCheckBox;
        private ComboBox iconButtonForegroundLabelColorDisabledComboBox;
        private CheckBox iconButtonForegroundLabelColorDisabledCheckBox;
        private ComboBox numericUpDownBackColorComboBox;
        private CheckBox numericUpDownBackColorCheckBox;
        private ComboBox numericUpDownForeColorComboBox;
        private CheckBox numericUpDownForeColorCheckBox;
        private TabPage _graphIconTabPage;
        private TableLayoutPanel tableLayoutPanel24;
        private NumericUpDown graphIconButtonIconSizeNumericUpDown;
        private ComboBox graphIconButtonBackgroundColorComboBox;
        private ComboBox graphIconButtonIconColorComboBox;
        private CheckBox graphIconButtonIconColorCheckBox;
        private CheckBox graphIconButtonBackgroundColorCheckBox;
        private ComboBox graphIconButtonBackgroundColorDisabledComboBox;
        private CheckBox graphIconButtonBackgroundColorDisabledCheckBox;
        private ComboBox canvasIconButtonBackgroundColorCheckedComboBox;
        private CheckBox canvasIconButtonBackgroundColorCheckedCheckBox;
        private ComboBox graphIconButtonBackgroundColorCheckedComboBox;
        private CheckBox graphIconButtonBackgroundColorCheckedCheckBox;
        private TabPage _contextMenuTabPage;
        private TableLayoutPanel tableLayoutPanel25;
        private ComboBox contextMenuForeColorComboBox;
        private ComboBox contextMenuBackColorComboBox;
        private CheckBox contextMenuBackColorCheckBox;
        private CheckBox contextMenuForeColorCheckBox;
        private ComboBox contextMenuBackColorSelectedComboBox;
        private CheckBox contextMenuBackColorSelectedCheckBox;
        private ComboBox contextMenuBackColorPressedComboBox;
        private ComboBox contextMenuBackColorDisabledComboBox;
        private ComboBox contextMenuForeColorDisabledComboBox;
        private CheckBox contextMenuBackColorPressedCheckBox;
        private CheckBox contextMenuBackColorDisabledCheckBox;
        private CheckBox contextMenuForeColorDisabledCheckBox;
      
        // All controls for purposes of setting text and colors
        private List<Control> ControlList = new List<Control>();

        // settings list people send in
        public List<ColorSettingsParameters> ColorSettingsParametersList = new List<ColorSettingsParameters>();

        /// <summary>
        /// Declared for subscribers; neither the constructor nor Show raises or reads these events.
        /// </summary>
        public event EventHandler OnColorSettingsApply;
        public event EventHandler OnColorSettingsSave;

        /// <summary>
        /// Runs before InitializeComponent, which only Show calls, so the loop below sees only the
        /// controls the form already holds at construction time. Show repeats the same walk after
        /// the designer controls exist.
        /// </summary>
        public ColorSetupForm()
        {
            // Constructor - no initializecomponent yet.
            WindowLayoutEngine.PlaceWindowToCenter(this);

            // Get all controls for the color setup so I can assign text and color
            if (Controls.Count > 0)
            {
                // Each GetAllControls call gets the list built so far, and its return value
                // replaces ControlList, so results from every top-level control add up in one
                // list.
                for (int i = 0; i < Controls.Count; i++)
                {
                    // Controls[i] is one top-level child of the form; the factory gets it together
                    // with the running list.
                    ControlList = ColorSetupFactory.GetAllControls(Controls[i], ControlList);
                }
            }

            // Distinct drops duplicate references when the same control is reached more than once.
            // Show relies on this, because it adds to the same list a second time.
            ControlList = ControlList.Distinct().ToList();
        }

        /// <summary>
        /// Shows the form modally and returns its DialogResult. The returned list is the same
        /// object as actualSettingsList on both paths, so the caller's list is changed in place as
        /// well as being handed back through the ref parameter. actualSettingsList must not be
        /// empty: First throws when no entry is flagged as default. SingleOrDefault throws when
        /// more than one entry is flagged.
        /// </summary>
        public DialogResult Show(List<ColorSettingsParameters> actualSettingsList, ref List<ColorSettingsParameters> settingslist)
        {
            // Set before anything else, so every Init step below runs with the flag already true.
            _isInitializing = true;

            // Stores a reference, not a copy, so flag changes made through
            // ColorSettingsParametersList also show in actualSettingsList.
            ColorSettingsParametersList = actualSettingsList;

            // Dark is only a fallback. It is kept when no entry is flagged as default, and the
            // cancel path then restores the default flag to the Dark entry, which may differ from
            // the first entry picked below. For example, with [Light, Dark] and no default flag,
            // Light is edited, but Cancel makes Dark the default.
            ColorSettingsParameters.ColorSettingsTheme originalTheme = ColorSettingsParameters.ColorSettingsTheme.Dark;

            // Picks the single entry flagged IsDefaultTheme; null means no entry carries the flag.
            CurrentColorSettings = actualSettingsList.Where(c => c.IsDefaultTheme).SingleOrDefault();

            if (CurrentColorSettings != null)
            {
                // Remembers the theme of the entry that was default on entry, so the cancel path
                // can find that entry again by theme.
                originalTheme = CurrentColorSettings.CurrentTheme;
            }
            else
            {
                // With no default entry, editing falls back to the list's first element, and
                // originalTheme stays Dark.
                CurrentColorSettings = ColorSettingsParametersList.First();
            }

            // Taken before InitializeComponent and the Init steps, so the snapshot holds the
            // values from before the dialog opened.
            UnchangedColorSettings = (ColorSettingsParameters)CurrentColorSettings.Clone();

            // Runs only after CurrentColorSettings is set, because the Init steps that follow read
            // the chosen entry to fill the controls.
            InitializeComponent();

            // The fields are checked first because Remove is only called with a page the designer
            // actually created.
            if (_titleBarTabPage != null)
            {
                // Removing the page hides its controls from the user. The control walk below runs
                // afterwards so it reflects the pages that remain.
                tabControl1.TabPages.Remove(_titleBarTabPage);
            }
            if (_diskSpaceViewerTabPage != null)
            {
                tabControl1.TabPages.Remove(_diskSpaceViewerTabPage);
            }

            // Get all controls for the color setup
            // must be done post-initialize if we are adding to or removing controls from the TabPages
            if (Controls.Count > 0)
            {
                // Same accumulating walk as in the constructor, now over the designer-created
                // controls. The entries from the constructor are still in ControlList.
                for (int i = 0; i < Controls.Count; i++)
                {
                    ControlList = ColorSetupFactory.GetAllControls(Controls[i], ControlList);
                }
            }
            // Merges the constructor's results with this pass and drops duplicates, leaving each
            // control once.
            ControlList = ControlList.Distinct().ToList();

            // The theme is set up first, before any list is filled or any value is selected.
            InitTheme();

            // The color and font-family lists are filled before InitSelections, because a ComboBox
            // can only select an item that is already in its Items.
            InitAllColorComboboxes();

            InitFontFamilyComboBoxes();

            InitLabels();

            InitNumericUpDowns();

            InitCheckBoxes();

            // Runs last among the Init steps, after every list, label, numeric box and check box
            // is ready, and while _isInitializing is still true.
            InitSelections();

            // Cleared before styling and showing the form, so later control events run with the
            // flag false.
            _isInitializing = false;

            // Called after the control list and every Init step are done, so the styling reaches
            // the final set of controls.
            ColorSetupFactory.SetFormColorSettings(this);

            // ShowDialog blocks until the form closes. Only OK takes this branch; Cancel and any
            // other result fall through to the restore path.
            if (ShowDialog() == DialogResult.OK)
            {
                // Clears every default flag first, so after the next assignment exactly one entry
                // in the list is marked as default.
                for (int i = 0; i < ColorSettingsParametersList.Count; i++)
                {
                    ColorSettingsParametersList[i].IsDefaultTheme = false;

                }
                // The edited entry becomes the default. It may or may not already be the same
                // object as the list element it replaces below.
                CurrentColorSettings.IsDefaultTheme = true;
                // Single throws unless exactly one entry has this theme. For example, with [Dark,
                // Light] and a current theme of Light, backgroundSetting is the Light entry.
                ColorSettingsParameters backgroundSetting = ColorSettingsParametersList.Where(c => c.CurrentTheme == CurrentColorSettings.CurrentTheme).Single();
                // Looks up the slot by reference. In the Dark/Light example the index is 1, and
                // that slot receives CurrentColorSettings.
                int indexOfBackground = ColorSettingsParametersList.IndexOf(backgroundSetting);
                // Replaces the entry of the same theme with the edited object, so after OK the
                // list holds CurrentColorSettings at that position.
                ColorSettingsParametersList[indexOfBackground] = CurrentColorSettings;
                // Hands back the same list object the caller passed in, now holding the edited
                // entry and updated flags.
                settingslist = ColorSettingsParametersList;
                // Always OK on this branch, since only an OK result gets here.
                return DialogResult;
            }

            // Cancel path: the flags are cleared on the caller's list, which is the same object as
            // ColorSettingsParametersList.
            for (int i = 0; i < actualSettingsList.Count; i++)
            {
                actualSettingsList[i].IsDefaultTheme = false;
            }
            // Finds the entry whose theme matched when Show began, or Dark if no entry was
            // default. Single throws if no entry or more than one entry has that theme.
            CurrentColorSettings = actualSettingsList.Where(c => c.CurrentTheme == originalTheme).Single();
            // Restores the default flag to that single entry, so exactly one entry is flagged
            // again after a cancel.
            CurrentColorSettings.IsDefaultTheme = true;
            // Assigns the caller's list back through the ref parameter, carrying only the restored
            // flags.
            settingslist = actualSettingsList;

            // Returns the dialog's actual result, such as Cancel, so the caller can tell this path
            // from OK.
            return DialogResult;
        }
    }
}
