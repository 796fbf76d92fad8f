/*
 * Supplies the custom "Mercury" color theme by writing a fixed set of colors, fonts and sizes into
 * one shared static ColorSettingsParameters and returning it. Colors are stored as 32-bit ARGB
 * integers from Color.ToArgb, fonts as family names and sizes as plain numbers. Every call
 * overwrites the same listed properties on the same object, so all callers hold one shared
 * instance and any property not assigned here keeps whatever value it already had.
 */
using System.Drawing;
using System.Drawing.Design;
using EvraRen.Utilities.DomainTools;
using EvraRen.Utilities;
using EvraRen.LicenseManager;
namespace EvraRen.Domain.DataTypes.Settings.Themes
{
    /// <summary>
    /// Provides the parameters of the custom application color theme
    /// </summary>
    public static class MercuryColorThemeCustom
    {
        /// <summary>
        /// Public and static, so any code can read or replace this instance; GetSettings writes
        /// into whatever instance the field holds when it runs.
        /// </summary>
        public static ColorSettingsParameters MercuryThemeColorSettings = new ColorSettingsParameters();

        /// <summary>
        /// Returns the field itself rather than a copy, so a caller that edits the result changes
        /// the theme seen by every other holder until the next call rewrites those properties.
        /// </summary>
        public static ColorSettingsParameters GetSettings()
        {
            // Marks the theme kind as Custom before the individual values are set.
            MercuryThemeColorSettings.CurrentTheme = ColorSettingsParameters.ColorSettingsTheme.Custom;

            MercuryThemeColorSettings.UseDarkTitleBar = true;
            // ToArgb packs alpha, red, green and blue into one int with alpha in the top byte;
            // DarkGray (169,169,169) becomes 0xFFA9A9A9, a negative int because the alpha byte is
            // 0xFF.
            MercuryThemeColorSettings.ControlDefaultBackground = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.ControlDefaultForeground = Color.GhostWhite.ToArgb();

            // Side menu: DarkGray background with White text and icons, GhostWhite when checked
            // and Gainsboro when disabled.
            MercuryThemeColorSettings.MenuSideBackColor = Color.DarkGray.ToArgb();
            // Font families are given by name only; this group uses "Arial Black" for the main
            // items and "Arial" for sub-items.
            MercuryThemeColorSettings.MenuSideFontFamily = "Arial Black";
            MercuryThemeColorSettings.MenuSideFontSize = 17;
            MercuryThemeColorSettings.MenuSideForeColor = Color.White.ToArgb();
            // Side menu width 450 and icon size 40, with sub-items slightly smaller at icon size
            // 36 and font size 16 against 17.
            MercuryThemeColorSettings.MenuSideWidth = 450;
            MercuryThemeColorSettings.MenuSideIconColor = Color.White.ToArgb();
            MercuryThemeColorSettings.MenuSideIconSize = 40;
            MercuryThemeColorSettings.MenuSideBackColorChecked = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.MenuSideBackColorDisabled = Color.Gainsboro.ToArgb();
            // Brown is the accent color of the theme, used here for the border and sub-item text
            // and icons and again for top menu icons, progress bar, splitter and group box
            // borders.
            MercuryThemeColorSettings.MenuSideBorderColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.MenuSideSubBackColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.MenuSideSubForeColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.MenuSideSubIconSize = 36;
            MercuryThemeColorSettings.MenuSideSubIconColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.MenuSideSubFontFamily = "Arial";
            MercuryThemeColorSettings.MenuSideSubFontSize = 16;
            MercuryThemeColorSettings.MenuSideSubBackColorDisabled = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.MenuSideForeColorDisabled = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.MenuSideSubForeColorDisabled = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.MenuSideSubBackColorChecked = Color.Gainsboro.ToArgb();

            // A border size of 0 gives icon buttons no foreground border.
            MercuryThemeColorSettings.IconButtonForegroundBorderSize = 0;
            MercuryThemeColorSettings.IconButtonForegroundFontSize = 10;
            MercuryThemeColorSettings.IconButtonForegroundFontFamily = "Arial";
            MercuryThemeColorSettings.IconButtonForegroundLabelColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.IconButtonIconColor = Color.White.ToArgb();
            MercuryThemeColorSettings.IconButtonIconSize = 20;
            // Icon button backgrounds by state: Gray normally, DarkGray when disabled, and DimGray
            // for both checked and mouse-over, so those two states share one color.
            MercuryThemeColorSettings.IconButtonBackgroundColor = Color.Gray.ToArgb();
            MercuryThemeColorSettings.IconButtonBackgroundColorDisabled = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.IconButtonBackgroundColorChecked = Color.DimGray.ToArgb();
            MercuryThemeColorSettings.IconButtonBackgroundColorMouseOver = Color.DimGray.ToArgb();
            MercuryThemeColorSettings.IconButtonIconColorDisabled = Color.DimGray.ToArgb();
            MercuryThemeColorSettings.IconButtonForegroundLabelColorDisabled = Color.Gray.ToArgb();

            // Tab control base and active brush are both DarkGray, with Gray for the background
            // tab, divider, border and both indicators.
            MercuryThemeColorSettings.TabControlBackground = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.TabControlBorderColor = Color.Gray.ToArgb();
            // Border edges are enabled with a border size of 1.
            MercuryThemeColorSettings.TabControlBorderEdges = true;
            MercuryThemeColorSettings.TabControlBorderSize = 1;
            MercuryThemeColorSettings.TabControlBrushActive = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.TabControlBrushActiveIndicator = Color.Gray.ToArgb();
            MercuryThemeColorSettings.TabControlBrushActiveText = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.TabControlBrushBackgroundTab = Color.Gray.ToArgb();
            MercuryThemeColorSettings.TabControlBrushDivider = Color.Gray.ToArgb();
            MercuryThemeColorSettings.TabControlBrushDrag = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.TabControlBrushInActive = Color.Gray.ToArgb();
            MercuryThemeColorSettings.TabControlBrushInActiveIndicator = Color.Gray.ToArgb();
            // Active tab text is GhostWhite while inactive tab text is Black.
            MercuryThemeColorSettings.TabControlBrushInActiveText = Color.Black.ToArgb();
            MercuryThemeColorSettings.TabControlFontFamily = "Arial";
            MercuryThemeColorSettings.TabControlFontSize = 10;
            // SystemColors.Control resolves to the current Windows system color when this runs, so
            // unlike the named colors this value depends on the machine's display settings.
            MercuryThemeColorSettings.TabControlBrushAlternative = SystemColors.Control.ToArgb();

            // Title bar icon size 22 with label size 8, both GhostWhite.
            MercuryThemeColorSettings.TitleBarFontFamily = "Arial";
            MercuryThemeColorSettings.TitleBarIconColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.TitleBarIconSize = 22;
            MercuryThemeColorSettings.TitleBarLabelSize = 8;
            MercuryThemeColorSettings.TitleBarLabelColor = Color.GhostWhite.ToArgb();

            // Tree view nodes use Black text on DarkGray, with Gray behind the selected node.
            MercuryThemeColorSettings.TreeViewNodesBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.TreeViewNodesForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.TreeViewSelectedNodeBackground = Color.Gray.ToArgb();
            MercuryThemeColorSettings.TreeViewSelectedNodeForeground = Color.Black.ToArgb();
            MercuryThemeColorSettings.TreeViewFontFamily = "Arial";
            MercuryThemeColorSettings.TreeViewFontSize = 10;

            // Top menu uses font size 14 and icon size 24, larger than most controls below, which
            // use 8 to 10.
            MercuryThemeColorSettings.MenuTopFontFamily = "Arial";
            MercuryThemeColorSettings.MenuTopFontSize = 14;
            MercuryThemeColorSettings.MenuTopIconSize = 24;
            MercuryThemeColorSettings.MenuTopIconColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.MenuTopForeColor = Color.White.ToArgb();
            MercuryThemeColorSettings.MenuTopForeColorDisabled = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.MenuTopBackColorDisabled = Color.Gray.ToArgb();
            MercuryThemeColorSettings.MenuTopBackColorSelected = Color.DarkGray.ToArgb();
            // The top tool strip is DimGray with GhostWhite text, darker than the DarkGray used by
            // most controls.
            MercuryThemeColorSettings.ToolStripTopBackColor = Color.DimGray.ToArgb();
            MercuryThemeColorSettings.ToolStripTopForeColor = Color.GhostWhite.ToArgb();

            // Text boxes, combo boxes and numeric up-downs all sit on DarkGray; text is Black in
            // the first two and White in the numeric up-down.
            MercuryThemeColorSettings.TextBoxBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.TextBoxFontFamily = "Arial";
            MercuryThemeColorSettings.TextBoxForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.TextBoxTextSize = 10;

            MercuryThemeColorSettings.ComboBoxBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.ComboBoxForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.ComboBoxFontFamily = "Arial";
            // Combo box text size 8 against 10 for text boxes.
            MercuryThemeColorSettings.ComboBoxTextSize = 8;

            MercuryThemeColorSettings.NumericUpDownBorderColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.NumericUpDownFontFamily = "Arial";
            MercuryThemeColorSettings.NumericUpDownFontSize = 9;
            MercuryThemeColorSettings.NumericUpDownForeColor = Color.White.ToArgb();
            MercuryThemeColorSettings.NumericUpDownBackColor = Color.DarkGray.ToArgb();

            // Progress bar: Brown fill on a White background.
            MercuryThemeColorSettings.ProgressBarBackColor = Color.White.ToArgb();
            MercuryThemeColorSettings.ProgressBarForeColor = Color.Brown.ToArgb();

            // Grid cells: Gainsboro background, Gray borders, GhostWhite text.
            MercuryThemeColorSettings.DataGridCellBackColor = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.DataGridCellBordersColor = Color.Gray.ToArgb();
            MercuryThemeColorSettings.DataGridCellForeColor = Color.GhostWhite.ToArgb();

            // Disk space status colors: system ControlDark when not available, then DarkSeaGreen,
            // Gold and LightCoral for the safe, warning and fail levels.
            MercuryThemeColorSettings.DiskspaceStatusViewerNotAvailableColor = SystemColors.ControlDark.ToArgb();
            MercuryThemeColorSettings.DiskspaceStatusViewerSafeColor = Color.DarkSeaGreen.ToArgb();
            MercuryThemeColorSettings.DiskspaceStatusViewerWarnmingColor = Color.Gold.ToArgb();
            MercuryThemeColorSettings.DiskspaceStatusViewerFailColor = Color.LightCoral.ToArgb();

            // Charts draw axis lines in GhostWhite and ticks and text in Black on a Gainsboro plot
            // area.
            MercuryThemeColorSettings.ChartAxislineColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.ChartPlotBackColor = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.ChartTextColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.ChartTicklineColor = Color.Black.ToArgb();

            // Labels, check boxes, group boxes, radio buttons, property grids, list views and list
            // boxes all share Black Arial size 9 text on DarkGray.
            MercuryThemeColorSettings.LabelBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.LabelForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.LabelTextSize = 9;
            MercuryThemeColorSettings.LabelFontFamily = "Arial";

            // Canvas and graph icon buttons get identical values: size 30, White icon, DarkGray
            // normal, Gainsboro disabled, Gray checked.
            MercuryThemeColorSettings.CanvasIconButtonIconSize = 30;
            MercuryThemeColorSettings.CanvasIconButtonIconColor = Color.White.ToArgb();
            MercuryThemeColorSettings.CanvasIconButtonBackgroundColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.CanvasIconButtonBackgroundColorDisabled = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.CanvasIconButtonBackgroundColorChecked = Color.Gray.ToArgb();

            MercuryThemeColorSettings.GraphIconButtonIconSize = 30;
            MercuryThemeColorSettings.GraphIconButtonIconColor = Color.White.ToArgb();
            MercuryThemeColorSettings.GraphIconButtonBackgroundColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.GraphIconButtonBackgroundColorDisabled = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.GraphIconButtonBackgroundColorChecked = Color.Gray.ToArgb();

            // Context menus are Gray with White text; the disabled background is also Gray, so
            // only the LightGray text marks a disabled item.
            MercuryThemeColorSettings.ContextMenuBackColor = Color.Gray.ToArgb();
            MercuryThemeColorSettings.ContextMenuForeColor = Color.White.ToArgb();
            MercuryThemeColorSettings.ContextMenuBackColorSelected = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.ContextMenuBackColorPressed = Color.DimGray.ToArgb();
            MercuryThemeColorSettings.ContextMenuBackColorDisabled = Color.Gray.ToArgb();
            MercuryThemeColorSettings.ContextMenuForeColorDisabled = Color.LightGray.ToArgb();

            // The splitter uses the Brown accent.
            MercuryThemeColorSettings.SplitterColor = Color.Brown.ToArgb();

            MercuryThemeColorSettings.CheckBoxBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.CheckBoxForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.CheckBoxTextSize = 9;
            MercuryThemeColorSettings.CheckBoxFontFamily = "Arial";

            MercuryThemeColorSettings.GroupBoxBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.GroupBoxForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.GroupBoxTextSize = 9;
            MercuryThemeColorSettings.GroupBoxFontFamily = "Arial";
            // Group boxes alone among these controls add a Brown border color.
            MercuryThemeColorSettings.GroupBoxBorderColor = Color.Brown.ToArgb();

            MercuryThemeColorSettings.RadioButtonBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.RadioButtonForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.RadioButtonTextSize = 9;
            MercuryThemeColorSettings.RadioButtonFontFamily = "Arial";

            MercuryThemeColorSettings.PropertyGridBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.PropertyGridForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.PropertyGridTextSize = 9;
            MercuryThemeColorSettings.PropertyGridFontFamily = "Arial";

            MercuryThemeColorSettings.ListViewBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.ListViewForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.ListViewTextSize = 9;
            MercuryThemeColorSettings.ListViewFontFamily = "Arial";

            MercuryThemeColorSettings.ListBoxBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.ListBoxForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.ListBoxTextSize = 9;
            MercuryThemeColorSettings.ListBoxFontFamily = "Arial";

            // Returns the same shared instance that was just written.
            return MercuryThemeColorSettings;
        }
    }
}
