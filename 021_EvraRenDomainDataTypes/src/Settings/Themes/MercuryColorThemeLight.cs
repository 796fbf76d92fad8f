/*
 * Builds the light variant of the Mercury theme by writing fixed colours, font names and sizes
 * onto one ColorSettingsParameters instance and returning it. That instance sits in this class's
 * own static field, separate from the dark theme's, so applying one theme never rewrites the
 * other's object. Every call here returns the same object and resets each property assigned below,
 * while unassigned properties keep earlier values. Colours are stored as ARGB ints produced by
 * Color.ToArgb.
 */
using System.Drawing;

namespace EvraRen.Domain.DataTypes.Settings.Themes
{
    public static class MercuryColorThemeLight
    {
        /// <summary>
        /// Created once by the static initializer. Being public and writable, it can be replaced
        /// from outside, and GetSettings then fills and returns whatever instance the field holds
        /// when it runs.
        /// </summary>
        public static ColorSettingsParameters MercuryThemeColorSettings = new ColorSettingsParameters();

        /// <summary>
        /// Takes no input and performs no checks. Each assignment is independent of the others, so
        /// their order has no effect. Apart from SystemColors entries, two calls produce identical
        /// values on the same reference.
        /// </summary>
        public static ColorSettingsParameters GetSettings()
        {
            // Light tag with a light title bar. It pairs with the Black title-bar icon and label
            // colours set further down.
            MercuryThemeColorSettings.CurrentTheme = ColorSettingsParameters.ColorSettingsTheme.Light;
            MercuryThemeColorSettings.UseDarkTitleBar = false;

            // Brown on GhostWhite is the base pairing, repeated by the side menu, icon buttons,
            // text box and numeric box. For example, Color.Brown.ToArgb() is 0xFFA52A2A, stored as
            // a negative int because the alpha byte is 0xFF.
            MercuryThemeColorSettings.ControlDefaultBackground = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.ControlDefaultForeground = Color.Brown.ToArgb();

            MercuryThemeColorSettings.MenuSideBackColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.MenuSideFontFamily = "Arial Black";
            MercuryThemeColorSettings.MenuSideFontSize = 17;
            MercuryThemeColorSettings.MenuSideForeColor = Color.Brown.ToArgb();
            // Width 450, icon size 40 and font size 17 match the dark theme, so switching themes
            // leaves the side menu's layout unchanged.
            MercuryThemeColorSettings.MenuSideWidth = 450;
            MercuryThemeColorSettings.MenuSideIconColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.MenuSideIconSize = 40;
            // Unlike the dark theme, a disabled side-menu item keeps the normal GhostWhite
            // background and is marked only by DarkGray text. Checked items turn Beige.
            MercuryThemeColorSettings.MenuSideBackColorChecked = Color.Beige.ToArgb();
            MercuryThemeColorSettings.MenuSideBackColorDisabled = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.MenuSideForeColorDisabled = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.MenuSideBorderColor = Color.Brown.ToArgb();

            MercuryThemeColorSettings.MenuSideSubBackColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.MenuSideSubForeColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.MenuSideSubIconSize = 25;
            MercuryThemeColorSettings.MenuSideSubIconColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.MenuSideSubFontFamily = "Arial";
            MercuryThemeColorSettings.MenuSideSubFontSize = 13;
            MercuryThemeColorSettings.MenuSideSubBackColorDisabled = Color.GhostWhite.ToArgb();
            // Gainsboro is used twice in the submenu: as the text colour of disabled items and as
            // the background of checked ones.
            MercuryThemeColorSettings.MenuSideSubForeColorDisabled = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.MenuSideSubBackColorChecked = Color.Gainsboro.ToArgb();

            MercuryThemeColorSettings.IconButtonForegroundBorderSize = 0;
            // Caption size is 10 here, against 9 in the dark theme, so icon-button labels differ
            // in size between the two themes.
            MercuryThemeColorSettings.IconButtonForegroundFontSize = 10;
            MercuryThemeColorSettings.IconButtonForegroundFontFamily = "Arial";
            MercuryThemeColorSettings.IconButtonForegroundLabelColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.IconButtonIconColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.IconButtonIconSize = 20;
            MercuryThemeColorSettings.IconButtonBackgroundColor = Color.Beige.ToArgb();
            MercuryThemeColorSettings.IconButtonBackgroundColorDisabled = Color.WhiteSmoke.ToArgb();
            // Checked (Gold) and mouse-over (Gainsboro) get different backgrounds here, whereas
            // the dark theme uses DimGray for both.
            MercuryThemeColorSettings.IconButtonBackgroundColorChecked = Color.Gold.ToArgb();
            MercuryThemeColorSettings.IconButtonBackgroundColorMouseOver = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.IconButtonIconColorDisabled = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.IconButtonForegroundLabelColorDisabled = Color.DarkGray.ToArgb();

            MercuryThemeColorSettings.TabControlBackground = Color.Beige.ToArgb();
            MercuryThemeColorSettings.TabControlBorderColor = Color.Gray.ToArgb();
            MercuryThemeColorSettings.TabControlBorderEdges = true;
            MercuryThemeColorSettings.TabControlBorderSize = 1;
            // Each tab's body and indicator share one colour: Gold when active, FloralWhite when
            // inactive.
            MercuryThemeColorSettings.TabControlBrushActive = Color.Gold.ToArgb();
            MercuryThemeColorSettings.TabControlBrushActiveIndicator = Color.Gold.ToArgb();
            MercuryThemeColorSettings.TabControlBrushActiveText = Color.Brown.ToArgb();
            MercuryThemeColorSettings.TabControlBrushBackgroundTab = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.TabControlBrushDivider = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.TabControlBrushDrag = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.TabControlBrushInActive = Color.FloralWhite.ToArgb();
            MercuryThemeColorSettings.TabControlBrushInActiveIndicator = Color.FloralWhite.ToArgb();
            MercuryThemeColorSettings.TabControlBrushInActiveText = Color.Gray.ToArgb();
            // SystemColors.Control is resolved from the operating system's current scheme when
            // this line runs. The stored int is a snapshot that only a new GetSettings call
            // refreshes.
            MercuryThemeColorSettings.TabControlBrushAlternative = SystemColors.Control.ToArgb();
            MercuryThemeColorSettings.TabControlFontFamily = "Arial";
            MercuryThemeColorSettings.TabControlFontSize = 9;

            MercuryThemeColorSettings.TitleBarFontFamily = "Arial";
            MercuryThemeColorSettings.TitleBarIconColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.TitleBarIconSize = 22;
            MercuryThemeColorSettings.TitleBarLabelSize = 8;
            MercuryThemeColorSettings.TitleBarLabelColor = Color.Black.ToArgb();

            MercuryThemeColorSettings.TreeViewNodesBackColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.TreeViewNodesForeColor = Color.Black.ToArgb();
            // A selected tree node switches to Beige with Gray text, while unselected nodes use
            // Black on GhostWhite.
            MercuryThemeColorSettings.TreeViewSelectedNodeBackground = Color.Beige.ToArgb();
            MercuryThemeColorSettings.TreeViewSelectedNodeForeground = Color.Gray.ToArgb();
            MercuryThemeColorSettings.TreeViewFontFamily = "Arial";
            MercuryThemeColorSettings.TreeViewFontSize = 9;

            MercuryThemeColorSettings.MenuTopFontFamily = "Arial";
            MercuryThemeColorSettings.MenuTopFontSize = 11;
            MercuryThemeColorSettings.MenuTopIconSize = 24;
            MercuryThemeColorSettings.MenuTopForeColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.MenuTopIconColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.MenuTopForeColorDisabled = Color.Gray.ToArgb();
            MercuryThemeColorSettings.MenuTopBackColorDisabled = Color.Beige.ToArgb();
            MercuryThemeColorSettings.MenuTopBackColorSelected = Color.DarkGray.ToArgb();
            // The tool strip uses Beige with Black text. Selected top-menu entries are DarkGray.
            MercuryThemeColorSettings.ToolStripTopBackColor = Color.Beige.ToArgb();
            MercuryThemeColorSettings.ToolStripTopForeColor = Color.Black.ToArgb();

            MercuryThemeColorSettings.TextBoxBackColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.TextBoxFontFamily = "Arial";
            MercuryThemeColorSettings.TextBoxForeColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.TextBoxTextSize = 9;

            MercuryThemeColorSettings.ComboBoxBackColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.ComboBoxForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.ComboBoxFontFamily = "Arial";
            MercuryThemeColorSettings.ComboBoxTextSize = 9;

            MercuryThemeColorSettings.NumericUpDownBorderColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.NumericUpDownFontFamily = "Arial";
            // NumericUpDown text is size 12, larger than the 9 used by the text box and combo box,
            // and it has a Black border.
            MercuryThemeColorSettings.NumericUpDownFontSize = 12;
            MercuryThemeColorSettings.NumericUpDownForeColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.NumericUpDownBackColor = Color.GhostWhite.ToArgb();

            MercuryThemeColorSettings.ProgressBarBackColor = Color.DarkRed.ToArgb();
            MercuryThemeColorSettings.ProgressBarForeColor = Color.Crimson.ToArgb();

            MercuryThemeColorSettings.DataGridCellBackColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.DataGridCellBordersColor = Color.Gray.ToArgb();
            MercuryThemeColorSettings.DataGridCellForeColor = Color.Black.ToArgb();

            // Disk-space status colours are identical to the dark theme, so a status keeps its
            // colour whichever theme is active. NotAvailable is a system colour captured at call
            // time.
            MercuryThemeColorSettings.DiskspaceStatusViewerNotAvailableColor = SystemColors.ControlDark.ToArgb();
            MercuryThemeColorSettings.DiskspaceStatusViewerSafeColor = Color.DarkSeaGreen.ToArgb();
            MercuryThemeColorSettings.DiskspaceStatusViewerWarnmingColor = Color.Gold.ToArgb();
            MercuryThemeColorSettings.DiskspaceStatusViewerFailColor = Color.LightCoral.ToArgb();

            MercuryThemeColorSettings.ChartAxislineColor = Color.Black.ToArgb();
            // The chart plot area follows SystemColors.Control, so it takes the system scheme at
            // the moment of the call rather than the dark theme's fixed Gainsboro.
            MercuryThemeColorSettings.ChartPlotBackColor = SystemColors.Control.ToArgb();
            MercuryThemeColorSettings.ChartTextColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.ChartTicklineColor = Color.Black.ToArgb();

            MercuryThemeColorSettings.LabelBackColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.LabelForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.LabelTextSize = 9;
            MercuryThemeColorSettings.LabelFontFamily = "Arial";

            // Canvas and graph buttons share Brown icons on GhostWhite, with Gainsboro when
            // disabled. They differ in icon size (30 and 20) and in checked colour: Gray for
            // canvas, Gold for graph.
            MercuryThemeColorSettings.CanvasIconButtonIconSize = 30;
            MercuryThemeColorSettings.CanvasIconButtonIconColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.CanvasIconButtonBackgroundColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.CanvasIconButtonBackgroundColorDisabled = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.CanvasIconButtonBackgroundColorChecked = Color.Gray.ToArgb();

            MercuryThemeColorSettings.GraphIconButtonIconSize = 20;
            MercuryThemeColorSettings.GraphIconButtonIconColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.GraphIconButtonBackgroundColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.GraphIconButtonBackgroundColorDisabled = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.GraphIconButtonBackgroundColorChecked = Color.Gold.ToArgb();

            // Selected and pressed context-menu items share Gold, and disabled items use LightGray
            // for both background and text.
            MercuryThemeColorSettings.ContextMenuBackColor = Color.Beige.ToArgb();
            MercuryThemeColorSettings.ContextMenuForeColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.ContextMenuBackColorSelected = Color.Gold.ToArgb();
            MercuryThemeColorSettings.ContextMenuBackColorPressed = Color.Gold.ToArgb();
            MercuryThemeColorSettings.ContextMenuBackColorDisabled = Color.LightGray.ToArgb();
            MercuryThemeColorSettings.ContextMenuForeColorDisabled = Color.LightGray.ToArgb();

            MercuryThemeColorSettings.SplitterColor = Color.LightGray.ToArgb();

            // The remaining controls all use Black text on GhostWhite in Arial at size 9. Only
            // GroupBox adds a border colour, Brown as in the dark theme.
            MercuryThemeColorSettings.CheckBoxBackColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.CheckBoxForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.CheckBoxTextSize = 9;
            MercuryThemeColorSettings.CheckBoxFontFamily = "Arial";

            MercuryThemeColorSettings.GroupBoxBackColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.GroupBoxForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.GroupBoxTextSize = 9;
            MercuryThemeColorSettings.GroupBoxFontFamily = "Arial";
            MercuryThemeColorSettings.GroupBoxBorderColor = Color.Brown.ToArgb();

            MercuryThemeColorSettings.RadioButtonBackColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.RadioButtonForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.RadioButtonTextSize = 9;
            MercuryThemeColorSettings.RadioButtonFontFamily = "Arial";

            MercuryThemeColorSettings.PropertyGridBackColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.PropertyGridForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.PropertyGridTextSize = 9;
            MercuryThemeColorSettings.PropertyGridFontFamily = "Arial";

            MercuryThemeColorSettings.ListViewBackColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.ListViewForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.ListViewTextSize = 9;
            MercuryThemeColorSettings.ListViewFontFamily = "Arial";

            MercuryThemeColorSettings.ListBoxBackColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.ListBoxForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.ListBoxTextSize = 9;
            MercuryThemeColorSettings.ListBoxFontFamily = "Arial";

            // Returns the shared static instance, not a copy. Caller edits persist until the next
            // call resets the properties assigned above.
            return MercuryThemeColorSettings;
        }
    }
}
