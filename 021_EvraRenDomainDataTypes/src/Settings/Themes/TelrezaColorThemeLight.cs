/*
 * Builds the light colour theme by filling one shared ColorSettingsParameters instance with fixed
 * colours, font families and sizes for each kind of control, then returning it. Colours are stored
 * as packed ARGB integers from ToArgb, not as Color objects. The instance is a public static
 * field. Every GetSettings call writes into that same object and returns the same reference, so
 * all callers share it, and a later call overwrites any edits made to the members it sets. Members
 * this method does not set keep whatever value they already had.
 */
using System.Drawing;

namespace EvraRen.Domain.DataTypes.Settings.Themes
{
    public static class TelrezaColorThemeLight
    {
        /// <summary>
        /// Created once with the type and changed in place by GetSettings; no new instance is made
        /// per call.
        /// </summary>
        public static ColorSettingsParameters TelrezaThemeColorSettings = new ColorSettingsParameters();

        public static ColorSettingsParameters GetSettings()
        {
            // Tags the settings with the Light value of the nested theme enum.
            TelrezaThemeColorSettings.CurrentTheme = ColorSettingsParameters.ColorSettingsTheme.Light;
            TelrezaThemeColorSettings.UseDarkTitleBar = true;

            // ToArgb packs alpha, red, green and blue into one int; a consumer needs
            // Color.FromArgb to turn it back into a colour.
            TelrezaThemeColorSettings.ControlDefaultBackground = Color.White.ToArgb();
            // The dark brown RGB(84, 69, 50) is the main text, icon and border colour and is
            // repeated in many sections below. Changing it means editing every occurrence.
            TelrezaThemeColorSettings.ControlDefaultForeground = Color.FromArgb(84, 69, 50).ToArgb();
            
            //Menu (left)
            TelrezaThemeColorSettings.MenuSideBackColor = Color.White.ToArgb();
            // Font families are given by name; whether that font is installed is left to whatever
            // renders these settings.
            TelrezaThemeColorSettings.MenuSideFontFamily = "Arial Black";
            TelrezaThemeColorSettings.MenuSideFontSize = 17;
            TelrezaThemeColorSettings.MenuSideForeColor = Color.FromArgb(84, 69, 50).ToArgb();
            // Widths and sizes are plain numbers; their units are whatever the controls reading
            // them use.
            TelrezaThemeColorSettings.MenuSideWidth = 450;
            TelrezaThemeColorSettings.MenuSideIconColor = Color.FromArgb(84, 69, 50).ToArgb();
            TelrezaThemeColorSettings.MenuSideIconSize = 40;
            // The beige RGB(207, 188, 155) is the accent colour. It is reused for checked
            // side-menu items, icon button, tab, toolbar, selected tree node and context menu
            // backgrounds, and the progress bar fill.
            TelrezaThemeColorSettings.MenuSideBackColorChecked = Color.FromArgb(207, 188, 155).ToArgb();
            // The disabled background matches the normal White one, so only the DarkGray text
            // marks a disabled side-menu item.
            TelrezaThemeColorSettings.MenuSideBackColorDisabled = Color.White.ToArgb();
            TelrezaThemeColorSettings.MenuSideForeColorDisabled = Color.DarkGray.ToArgb();
            TelrezaThemeColorSettings.MenuSideBorderColor = Color.FromArgb(84, 69, 50).ToArgb();
            
            //Menu (left) - sub menu
            TelrezaThemeColorSettings.MenuSideSubBackColor = Color.White.ToArgb();
            TelrezaThemeColorSettings.MenuSideSubForeColor = Color.FromArgb(84, 69, 50).ToArgb();
            // The sub menu uses smaller icons and text than the top level: 25 against 40, and 13
            // against 17.
            TelrezaThemeColorSettings.MenuSideSubIconSize = 25;
            TelrezaThemeColorSettings.MenuSideSubIconColor = Color.FromArgb(84, 69, 50).ToArgb();
            TelrezaThemeColorSettings.MenuSideSubFontFamily = "Arial";
            TelrezaThemeColorSettings.MenuSideSubFontSize = 13;
            TelrezaThemeColorSettings.MenuSideSubBackColorDisabled = Color.White.ToArgb();
            // The disabled sub-menu text uses the same Gainsboro as the checked sub-menu
            // background.
            TelrezaThemeColorSettings.MenuSideSubForeColorDisabled = Color.Gainsboro.ToArgb();
            TelrezaThemeColorSettings.MenuSideSubBackColorChecked = Color.Gainsboro.ToArgb();
            
            //Icon Button
            TelrezaThemeColorSettings.IconButtonForegroundBorderSize = 0;
            TelrezaThemeColorSettings.IconButtonForegroundFontSize = 10;
            TelrezaThemeColorSettings.IconButtonForegroundFontFamily = "Arial";
            TelrezaThemeColorSettings.IconButtonForegroundLabelColor = Color.FromArgb(84, 69, 50).ToArgb();
            TelrezaThemeColorSettings.IconButtonIconColor = Color.FromArgb(84, 69, 50).ToArgb();
            TelrezaThemeColorSettings.IconButtonIconSize = 20;
            TelrezaThemeColorSettings.IconButtonBackgroundColor = Color.FromArgb(207, 188, 155).ToArgb();
            TelrezaThemeColorSettings.IconButtonBackgroundColorDisabled = Color.WhiteSmoke.ToArgb();
            // Gold marks the checked or active state here and again for active tabs, context menu
            // selection and graph icon buttons.
            TelrezaThemeColorSettings.IconButtonBackgroundColorChecked = Color.Gold.ToArgb();
            TelrezaThemeColorSettings.IconButtonBackgroundColorMouseOver = Color.Gainsboro.ToArgb();
            TelrezaThemeColorSettings.IconButtonIconColorDisabled = Color.Gainsboro.ToArgb();
            TelrezaThemeColorSettings.IconButtonForegroundLabelColorDisabled = Color.DarkGray.ToArgb();
            
            //Tab Control
            TelrezaThemeColorSettings.TabControlBackground = Color.FromArgb(207, 188, 155).ToArgb();
            TelrezaThemeColorSettings.TabControlBorderColor = Color.Gray.ToArgb();
            // Edges are switched on with a one-pixel Gray border.
            TelrezaThemeColorSettings.TabControlBorderEdges = true;
            TelrezaThemeColorSettings.TabControlBorderSize = 1;
            TelrezaThemeColorSettings.TabControlBrushActive = Color.Gold.ToArgb();
            TelrezaThemeColorSettings.TabControlBrushActiveIndicator = Color.Gold.ToArgb();
            TelrezaThemeColorSettings.TabControlBrushActiveText = Color.FromArgb(84, 69, 50).ToArgb();
            TelrezaThemeColorSettings.TabControlBrushBackgroundTab = Color.White.ToArgb();
            TelrezaThemeColorSettings.TabControlBrushDivider = Color.Gainsboro.ToArgb();
            TelrezaThemeColorSettings.TabControlBrushDrag = Color.Gainsboro.ToArgb();
            TelrezaThemeColorSettings.TabControlBrushInActive = Color.FloralWhite.ToArgb();
            TelrezaThemeColorSettings.TabControlBrushInActiveIndicator = Color.FloralWhite.ToArgb();
            TelrezaThemeColorSettings.TabControlBrushInActiveText = Color.Gray.ToArgb();
            // SystemColors.Control is resolved when ToArgb runs, so the stored value follows the
            // operating system's control colour at call time, not a fixed value.
            TelrezaThemeColorSettings.TabControlBrushAlternative = SystemColors.Control.ToArgb();
            TelrezaThemeColorSettings.TabControlFontFamily = "Arial";
            TelrezaThemeColorSettings.TabControlFontSize = 9;
            
            //Title Bar
            TelrezaThemeColorSettings.TitleBarFontFamily = "Arial";
            // The title bar uses plain black for icon and label, not the brown used elsewhere.
            TelrezaThemeColorSettings.TitleBarIconColor = Color.Black.ToArgb();
            TelrezaThemeColorSettings.TitleBarIconSize = 22;
            TelrezaThemeColorSettings.TitleBarLabelSize = 8;
            TelrezaThemeColorSettings.TitleBarLabelColor = Color.Black.ToArgb();
            
            //TreeView
            TelrezaThemeColorSettings.TreeViewNodesBackColor = Color.White.ToArgb();
            TelrezaThemeColorSettings.TreeViewNodesForeColor = Color.Black.ToArgb();
            // Selected tree nodes get the beige accent background and Gray text.
            TelrezaThemeColorSettings.TreeViewSelectedNodeBackground = Color.FromArgb(207, 188, 155).ToArgb();
            TelrezaThemeColorSettings.TreeViewSelectedNodeForeground = Color.Gray.ToArgb();
            TelrezaThemeColorSettings.TreeViewFontFamily = "Arial";
            TelrezaThemeColorSettings.TreeViewFontSize = 9;
            
            //Menu Bar (top)
            TelrezaThemeColorSettings.MenuTopFontFamily = "Arial";
            TelrezaThemeColorSettings.MenuTopFontSize = 11;
            TelrezaThemeColorSettings.MenuTopIconSize = 24;
            TelrezaThemeColorSettings.MenuTopForeColor = Color.FromArgb(84, 69, 50).ToArgb();
            TelrezaThemeColorSettings.MenuTopIconColor = Color.FromArgb(84, 69, 50).ToArgb();
            TelrezaThemeColorSettings.MenuTopForeColorDisabled = Color.Gray.ToArgb();
            // The disabled top-menu background uses the beige accent; a selected item uses
            // DarkGray.
            TelrezaThemeColorSettings.MenuTopBackColorDisabled = Color.FromArgb(207, 188, 155).ToArgb();
            TelrezaThemeColorSettings.MenuTopBackColorSelected = Color.DarkGray.ToArgb();

            //Tool strip
            TelrezaThemeColorSettings.ToolStripTopBackColor = Color.FromArgb(207, 188, 155).ToArgb();
            TelrezaThemeColorSettings.ToolStripTopForeColor = Color.Black.ToArgb();

            //TextBox
            TelrezaThemeColorSettings.TextBoxBackColor = Color.White.ToArgb();
            TelrezaThemeColorSettings.TextBoxFontFamily = "Arial";
            TelrezaThemeColorSettings.TextBoxForeColor = Color.FromArgb(84, 69, 50).ToArgb();
            TelrezaThemeColorSettings.TextBoxTextSize = 9;

            //ComboBox
            TelrezaThemeColorSettings.ComboBoxBackColor = Color.White.ToArgb();
            TelrezaThemeColorSettings.ComboBoxForeColor = Color.Black.ToArgb();
            TelrezaThemeColorSettings.ComboBoxFontFamily = "Arial";
            TelrezaThemeColorSettings.ComboBoxTextSize = 9;

            //NumericUpDown
            TelrezaThemeColorSettings.NumericUpDownBorderColor = Color.Black.ToArgb();
            TelrezaThemeColorSettings.NumericUpDownFontFamily = "Arial";
            TelrezaThemeColorSettings.NumericUpDownFontSize = 12;
            TelrezaThemeColorSettings.NumericUpDownForeColor = Color.FromArgb(84, 69, 50).ToArgb();
            TelrezaThemeColorSettings.NumericUpDownBackColor = Color.White.ToArgb();

            //ProgressBar
            TelrezaThemeColorSettings.ProgressBarBackColor = Color.FromArgb(84, 69, 50).ToArgb();
            TelrezaThemeColorSettings.ProgressBarForeColor = Color.FromArgb(207, 188, 155).ToArgb();
            
            //DataGrid
            TelrezaThemeColorSettings.DataGridCellBackColor = Color.White.ToArgb();
            TelrezaThemeColorSettings.DataGridCellBordersColor = Color.Gray.ToArgb();
            TelrezaThemeColorSettings.DataGridCellForeColor = Color.Black.ToArgb();
            
            //DiskspaceStatusViewer
            TelrezaThemeColorSettings.DiskspaceStatusViewerNotAvailableColor = SystemColors.ControlDark.ToArgb();
            // The four disk-space states go from grey (unavailable) through green and gold to
            // light coral.
            TelrezaThemeColorSettings.DiskspaceStatusViewerSafeColor = Color.DarkSeaGreen.ToArgb();
            TelrezaThemeColorSettings.DiskspaceStatusViewerWarnmingColor = Color.Gold.ToArgb();
            TelrezaThemeColorSettings.DiskspaceStatusViewerFailColor = Color.LightCoral.ToArgb();
            
            //Charting
            TelrezaThemeColorSettings.ChartAxislineColor = Color.Black.ToArgb();
            // The chart plot background follows the system control colour; axes, ticks and text
            // are black.
            TelrezaThemeColorSettings.ChartPlotBackColor = SystemColors.Control.ToArgb();
            TelrezaThemeColorSettings.ChartTextColor = Color.Black.ToArgb();
            TelrezaThemeColorSettings.ChartTicklineColor = Color.Black.ToArgb();

            //Label
            TelrezaThemeColorSettings.LabelBackColor = Color.White.ToArgb();
            TelrezaThemeColorSettings.LabelForeColor = Color.Black.ToArgb();
            TelrezaThemeColorSettings.LabelTextSize = 9;
            TelrezaThemeColorSettings.LabelFontFamily = "Arial";

            //CanvasIconButtonControl
            TelrezaThemeColorSettings.CanvasIconButtonIconSize = 30;
            TelrezaThemeColorSettings.CanvasIconButtonIconColor = Color.FromArgb(84, 69, 50).ToArgb();
            TelrezaThemeColorSettings.CanvasIconButtonBackgroundColor = Color.White.ToArgb();
            TelrezaThemeColorSettings.CanvasIconButtonBackgroundColorDisabled = Color.Gainsboro.ToArgb();
            // Checked canvas buttons use Gray, while checked graph buttons below use Gold.
            TelrezaThemeColorSettings.CanvasIconButtonBackgroundColorChecked = Color.Gray.ToArgb();

            //GraphIconButtonControl
            TelrezaThemeColorSettings.GraphIconButtonIconSize = 20;
            TelrezaThemeColorSettings.GraphIconButtonIconColor = Color.FromArgb(84, 69, 50).ToArgb();
            TelrezaThemeColorSettings.GraphIconButtonBackgroundColor = Color.White.ToArgb();
            TelrezaThemeColorSettings.GraphIconButtonBackgroundColorDisabled = Color.Gainsboro.ToArgb();
            TelrezaThemeColorSettings.GraphIconButtonBackgroundColorChecked = Color.Gold.ToArgb();

            // ContextMenu colors
            TelrezaThemeColorSettings.ContextMenuBackColor = Color.FromArgb(207, 188, 155).ToArgb();
            TelrezaThemeColorSettings.ContextMenuForeColor = Color.FromArgb(84, 69, 50).ToArgb();
            TelrezaThemeColorSettings.ContextMenuBackColorSelected = Color.Gold.ToArgb();
            TelrezaThemeColorSettings.ContextMenuBackColorPressed = Color.Gold.ToArgb();
            TelrezaThemeColorSettings.ContextMenuBackColorDisabled = Color.LightGray.ToArgb();
            TelrezaThemeColorSettings.ContextMenuForeColorDisabled = Color.LightGray.ToArgb();
            
            //Splitter
            TelrezaThemeColorSettings.SplitterColor = Color.LightGray.ToArgb();

            //Checkbox
            TelrezaThemeColorSettings.CheckBoxBackColor = Color.White.ToArgb();
            TelrezaThemeColorSettings.CheckBoxForeColor = Color.Black.ToArgb();
            TelrezaThemeColorSettings.CheckBoxTextSize = 9;
            TelrezaThemeColorSettings.CheckBoxFontFamily = "Arial";

            //GroupBox
            TelrezaThemeColorSettings.GroupBoxBackColor = Color.White.ToArgb();
            TelrezaThemeColorSettings.GroupBoxForeColor = Color.Black.ToArgb();
            TelrezaThemeColorSettings.GroupBoxTextSize = 9;
            TelrezaThemeColorSettings.GroupBoxFontFamily = "Arial";
            // The group box border uses the brown main colour, while its text stays Black.
            TelrezaThemeColorSettings.GroupBoxBorderColor = Color.FromArgb(84, 69, 50).ToArgb();

            //RadioButton
            TelrezaThemeColorSettings.RadioButtonBackColor = Color.White.ToArgb();
            TelrezaThemeColorSettings.RadioButtonForeColor = Color.Black.ToArgb();
            TelrezaThemeColorSettings.RadioButtonTextSize = 9;
            TelrezaThemeColorSettings.RadioButtonFontFamily = "Arial";

            //PropertyGrid
            TelrezaThemeColorSettings.PropertyGridBackColor = Color.White.ToArgb();
            TelrezaThemeColorSettings.PropertyGridForeColor = Color.Black.ToArgb();
            TelrezaThemeColorSettings.PropertyGridTextSize = 9;
            TelrezaThemeColorSettings.PropertyGridFontFamily = "Arial";

            //ListView
            TelrezaThemeColorSettings.ListViewBackColor = Color.White.ToArgb();
            TelrezaThemeColorSettings.ListViewForeColor = Color.Black.ToArgb();
            TelrezaThemeColorSettings.ListViewTextSize = 9;
            TelrezaThemeColorSettings.ListViewFontFamily = "Arial";
            
            //ListBox
            TelrezaThemeColorSettings.ListBoxBackColor = Color.White.ToArgb();
            TelrezaThemeColorSettings.ListBoxForeColor = Color.Black.ToArgb();
            TelrezaThemeColorSettings.ListBoxTextSize = 9;
            TelrezaThemeColorSettings.ListBoxFontFamily = "Arial";

            // Returns the shared static instance itself, so changes a caller makes to it are
            // visible through the field and to other callers.
            return TelrezaThemeColorSettings;
        }
    }
}
