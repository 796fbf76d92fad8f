/*
 * Builds the dark variant of the Mercury theme by writing fixed colours, font names and sizes onto
 * one ColorSettingsParameters instance and returning it. That instance lives in a public static
 * field that is created once, so every GetSettings call hands back the same object rather than a
 * fresh one. Each call resets every property assigned here, which discards any caller edits to
 * those properties, while properties it never assigns keep whatever they last held. Colours are
 * stored as packed ARGB ints, so a consumer needs Color.FromArgb or similar to turn them back into
 * colours.
 */
using System.Drawing;

namespace EvraRen.Domain.DataTypes.Settings.Themes
{
    public static class MercuryColorThemeDark
    {
        /// <summary>
        /// Created by the static initializer and never replaced by this class. Because it is public
        /// and writable, outside code can swap or edit it, and GetSettings then fills and returns
        /// whatever instance the field holds at that moment.
        /// </summary>
        public static ColorSettingsParameters MercuryThemeColorSettings = new ColorSettingsParameters();

        /// <summary>
        /// Takes no input and validates nothing. The result depends only on these constants and,
        /// for SystemColors entries, on the operating-system colours at the time of the call. No
        /// assignment reads another property, so the order of the lines does not matter.
        /// </summary>
        public static ColorSettingsParameters GetSettings()
        {
            // The theme tag and the title-bar flag are set together, so code checking either one
            // sees a dark theme.
            MercuryThemeColorSettings.CurrentTheme = ColorSettingsParameters.ColorSettingsTheme.Dark;
            MercuryThemeColorSettings.UseDarkTitleBar = true;

            // ToArgb packs alpha, red, green and blue into one int with alpha in the top byte, so
            // opaque colours come out negative: Color.Black gives 0xFF000000, stored as -16777216,
            // and Color.White gives -1.
            MercuryThemeColorSettings.ControlDefaultBackground = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.ControlDefaultForeground = Color.GhostWhite.ToArgb();

            // Side menu uses OrangeRed text and icons on DarkGray. A checked item changes only its
            // background, to DimGray. A disabled item gets a Gray background with DarkGray text.
            MercuryThemeColorSettings.MenuSideBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.MenuSideFontFamily = "Arial Black";
            MercuryThemeColorSettings.MenuSideFontSize = 17;
            MercuryThemeColorSettings.MenuSideForeColor = Color.OrangeRed.ToArgb();
            // Width 450, icon size 40 and font size 17 are the same in the light theme, so
            // switching themes leaves the side menu's layout unchanged.
            MercuryThemeColorSettings.MenuSideWidth = 450;
            MercuryThemeColorSettings.MenuSideIconColor = Color.OrangeRed.ToArgb();
            MercuryThemeColorSettings.MenuSideIconSize = 40;
            MercuryThemeColorSettings.MenuSideBackColorChecked = Color.DimGray.ToArgb();
            MercuryThemeColorSettings.MenuSideBackColorDisabled = Color.Gray.ToArgb();
            MercuryThemeColorSettings.MenuSideForeColorDisabled = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.MenuSideBorderColor = Color.DarkGray.ToArgb();

            // The submenu reuses the side-menu colours with a smaller Arial font and icon (13 and
            // 25 against 17 and 40), and marks disabled text with DarkOrange.
            MercuryThemeColorSettings.MenuSideSubBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.MenuSideSubForeColor = Color.OrangeRed.ToArgb();
            MercuryThemeColorSettings.MenuSideSubIconSize = 25;
            MercuryThemeColorSettings.MenuSideSubIconColor = Color.OrangeRed.ToArgb();
            MercuryThemeColorSettings.MenuSideSubFontFamily = "Arial";
            MercuryThemeColorSettings.MenuSideSubFontSize = 13;
            MercuryThemeColorSettings.MenuSideSubBackColorDisabled = Color.Gray.ToArgb();
            MercuryThemeColorSettings.MenuSideSubForeColorDisabled = Color.DarkOrange.ToArgb();
            MercuryThemeColorSettings.MenuSideSubBackColorChecked = Color.DimGray.ToArgb();

            MercuryThemeColorSettings.IconButtonForegroundBorderSize = 0;
            MercuryThemeColorSettings.IconButtonForegroundFontSize = 9;
            MercuryThemeColorSettings.IconButtonForegroundFontFamily = "Arial";
            MercuryThemeColorSettings.IconButtonForegroundLabelColor = Color.OrangeRed.ToArgb();
            MercuryThemeColorSettings.IconButtonIconColor = Color.OrangeRed.ToArgb();
            MercuryThemeColorSettings.IconButtonIconSize = 20;
            // Mouse-over and checked both use DimGray, so a hovered button and a checked one get
            // the same background. Disabled buttons drop to DarkGray.
            MercuryThemeColorSettings.IconButtonBackgroundColor = Color.Gray.ToArgb();
            MercuryThemeColorSettings.IconButtonBackgroundColorDisabled = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.IconButtonBackgroundColorChecked = Color.DimGray.ToArgb();
            MercuryThemeColorSettings.IconButtonBackgroundColorMouseOver = Color.DimGray.ToArgb();
            MercuryThemeColorSettings.IconButtonIconColorDisabled = Color.DimGray.ToArgb();
            MercuryThemeColorSettings.IconButtonForegroundLabelColorDisabled = Color.Gray.ToArgb();

            // The active tab brush matches the control background, both DarkGray. Inactive tabs,
            // dividers and indicators use Gray, and inactive tab text is Black.
            MercuryThemeColorSettings.TabControlBackground = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.TabControlBorderColor = Color.Gray.ToArgb();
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
            MercuryThemeColorSettings.TabControlBrushInActiveText = Color.Black.ToArgb();
            MercuryThemeColorSettings.TabControlFontFamily = "Arial";
            MercuryThemeColorSettings.TabControlFontSize = 9;
            // SystemColors.Control is resolved from the current system colour scheme when this
            // line runs, so the stored int is a snapshot. A later change to the system scheme is
            // picked up only by calling GetSettings again.
            MercuryThemeColorSettings.TabControlBrushAlternative = SystemColors.Control.ToArgb();

            MercuryThemeColorSettings.TitleBarFontFamily = "Arial";
            MercuryThemeColorSettings.TitleBarIconColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.TitleBarIconSize = 22;
            MercuryThemeColorSettings.TitleBarLabelSize = 8;
            MercuryThemeColorSettings.TitleBarLabelColor = Color.GhostWhite.ToArgb();

            // Most text controls from here on follow one pattern: DarkGray background, Black text,
            // Arial at size 9.
            MercuryThemeColorSettings.TreeViewNodesBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.TreeViewNodesForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.TreeViewSelectedNodeBackground = Color.Gray.ToArgb();
            MercuryThemeColorSettings.TreeViewSelectedNodeForeground = Color.Black.ToArgb();
            MercuryThemeColorSettings.TreeViewFontFamily = "Arial";
            MercuryThemeColorSettings.TreeViewFontSize = 9;

            // Top menu icons are Brown, unlike the OrangeRed side menu, and sit on a DimGray tool
            // strip.
            MercuryThemeColorSettings.MenuTopFontFamily = "Arial";
            MercuryThemeColorSettings.MenuTopFontSize = 11;
            MercuryThemeColorSettings.MenuTopIconSize = 24;
            MercuryThemeColorSettings.MenuTopIconColor = Color.Brown.ToArgb();
            MercuryThemeColorSettings.MenuTopForeColor = Color.White.ToArgb();
            MercuryThemeColorSettings.MenuTopForeColorDisabled = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.MenuTopBackColorDisabled = Color.Gray.ToArgb();
            MercuryThemeColorSettings.MenuTopBackColorSelected = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.ToolStripTopBackColor = Color.DimGray.ToArgb();
            MercuryThemeColorSettings.ToolStripTopForeColor = Color.GhostWhite.ToArgb();

            MercuryThemeColorSettings.TextBoxBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.TextBoxFontFamily = "Arial";
            MercuryThemeColorSettings.TextBoxForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.TextBoxTextSize = 9;

            MercuryThemeColorSettings.ComboBoxBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.ComboBoxForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.ComboBoxFontFamily = "Arial";
            MercuryThemeColorSettings.ComboBoxTextSize = 9;

            // NumericUpDown departs from the Black-on-DarkGray pattern: its text is White, and its
            // border matches its DarkGray background.
            MercuryThemeColorSettings.NumericUpDownBorderColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.NumericUpDownFontFamily = "Arial";
            MercuryThemeColorSettings.NumericUpDownFontSize = 9;
            MercuryThemeColorSettings.NumericUpDownForeColor = Color.White.ToArgb();
            MercuryThemeColorSettings.NumericUpDownBackColor = Color.DarkGray.ToArgb();

            MercuryThemeColorSettings.ProgressBarBackColor = Color.OrangeRed.ToArgb();
            MercuryThemeColorSettings.ProgressBarForeColor = Color.Brown.ToArgb();

            MercuryThemeColorSettings.DataGridCellBackColor = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.DataGridCellBordersColor = Color.Gray.ToArgb();
            MercuryThemeColorSettings.DataGridCellForeColor = Color.GhostWhite.ToArgb();

            // All four disk-space status colours are identical in the light theme, so a status
            // keeps its colour whichever theme is active. NotAvailable is a system colour captured
            // at call time, like TabControlBrushAlternative.
            MercuryThemeColorSettings.DiskspaceStatusViewerNotAvailableColor = SystemColors.ControlDark.ToArgb();
            MercuryThemeColorSettings.DiskspaceStatusViewerSafeColor = Color.DarkSeaGreen.ToArgb();
            MercuryThemeColorSettings.DiskspaceStatusViewerWarnmingColor = Color.Gold.ToArgb();
            MercuryThemeColorSettings.DiskspaceStatusViewerFailColor = Color.LightCoral.ToArgb();

            // Charts draw GhostWhite axis lines over a Gainsboro plot area, with Black text and
            // tick lines.
            MercuryThemeColorSettings.ChartAxislineColor = Color.GhostWhite.ToArgb();
            MercuryThemeColorSettings.ChartPlotBackColor = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.ChartTextColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.ChartTicklineColor = Color.Black.ToArgb();

            MercuryThemeColorSettings.LabelBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.LabelForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.LabelTextSize = 9;
            MercuryThemeColorSettings.LabelFontFamily = "Arial";

            // Canvas and graph icon buttons share colours: Black icon, DarkGray normal, Gainsboro
            // disabled, Gray checked. They differ only in icon size, 30 against 20.
            MercuryThemeColorSettings.CanvasIconButtonIconSize = 30;
            MercuryThemeColorSettings.CanvasIconButtonIconColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.CanvasIconButtonBackgroundColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.CanvasIconButtonBackgroundColorDisabled = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.CanvasIconButtonBackgroundColorChecked = Color.Gray.ToArgb();

            MercuryThemeColorSettings.GraphIconButtonIconSize = 20;
            MercuryThemeColorSettings.GraphIconButtonIconColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.GraphIconButtonBackgroundColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.GraphIconButtonBackgroundColorDisabled = Color.Gainsboro.ToArgb();
            MercuryThemeColorSettings.GraphIconButtonBackgroundColorChecked = Color.Gray.ToArgb();

            // Context menu shading runs from Gray at rest to DarkGray selected and DimGray
            // pressed. Disabled items keep the Gray background with LightGray text.
            MercuryThemeColorSettings.ContextMenuBackColor = Color.Gray.ToArgb();
            MercuryThemeColorSettings.ContextMenuForeColor = Color.White.ToArgb();
            MercuryThemeColorSettings.ContextMenuBackColorSelected = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.ContextMenuBackColorPressed = Color.DimGray.ToArgb();
            MercuryThemeColorSettings.ContextMenuBackColorDisabled = Color.Gray.ToArgb();
            MercuryThemeColorSettings.ContextMenuForeColorDisabled = Color.LightGray.ToArgb();

            MercuryThemeColorSettings.SplitterColor = Color.Gray.ToArgb();

            MercuryThemeColorSettings.CheckBoxBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.CheckBoxForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.CheckBoxTextSize = 9;
            MercuryThemeColorSettings.CheckBoxFontFamily = "Arial";

            // GroupBox is the only control in this last group with an extra border colour.
            MercuryThemeColorSettings.GroupBoxBackColor = Color.DarkGray.ToArgb();
            MercuryThemeColorSettings.GroupBoxForeColor = Color.Black.ToArgb();
            MercuryThemeColorSettings.GroupBoxTextSize = 9;
            MercuryThemeColorSettings.GroupBoxFontFamily = "Arial";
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

            // Returns the shared static instance itself, not a copy. Edits made by the caller
            // persist in MercuryThemeColorSettings until the next GetSettings call overwrites the
            // properties set above.
            return MercuryThemeColorSettings;
        }
    }
}
