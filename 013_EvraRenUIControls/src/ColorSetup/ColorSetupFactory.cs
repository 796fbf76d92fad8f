/*
 * Applies a ColorSettingsParameters theme to a Form or to a control's subtree by setting colors,
 * fonts, icon sizes and event handlers on every control found. SetFormColorSettings flattens the
 * control tree into the static ControlList, loads the theme list from the settings locator or from
 * built-in themes picked by loaded assembly title, picks the default theme, and hands over to
 * UpdateFormColorSettingParameters. That method sets default colors on everything, then runs
 * type-specific passes and removes each styled group from ControlList, so the order of the passes
 * decides which one styles a control. Icon buttons and checkboxes are styled by their Tag string
 * and receive Paint and EnabledChanged handlers that read CurrentColorSettings again when they
 * fire. All state is static and shared by every form that gets styled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FontMercury.Sharp;
using FontMercury.Sharp.WinForms;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Settings.Themes;
using EvraRen.UI.Windows;
using EvraRen.Utilities.DomainTools;
using Splitter = System.Windows.Forms.Splitter;

namespace EvraRen.UI.Controls.ColorSetup
{
    public static partial class ColorSetupFactory
    {
        /// <summary>
        /// Flat list of the controls being styled, rebuilt by each call of SetFormColorSettings or
        /// SetControlColorSettings. During the form path the passes remove what they style, so
        /// afterwards it holds only controls no removing pass claimed, such as the tab controls; it
        /// is null until one of those two methods has run.
        /// </summary>
        public static List<Control> ControlList;
        /// <summary>
        /// Public backing field of CurrentColorSettings; styling code reads it on every call, so it
        /// must be set before any styling method or handler runs.
        /// </summary>
        public static ColorSettingsParameters _currentColorSettings;
        /// <summary>
        /// Plain wrapper over the field with no validation or change notice; assigning a new theme
        /// only takes effect when the styling methods run again or handlers and renderers next
        /// fire.
        /// </summary>
        public static ColorSettingsParameters CurrentColorSettings
        {
            get { return _currentColorSettings; }
            set { _currentColorSettings = value; }
        }
        /// <summary>
        /// Available themes; SetFormColorSettings replaces it with the list from system settings
        /// when the locator holds settings, and fills it with built-in themes only while it is
        /// empty.
        /// </summary>
        public static List<ColorSettingsParameters> CurrentColorSettingsList = new List<ColorSettingsParameters>();
        /// <summary>
        /// Builds one regular and one bold font from the tree view settings and shares them across
        /// every node, so nodes keep their bold or regular look while the family and size change.
        /// Top-level nodes get BackColor here, and their descendants get both colors in
        /// SetChildrenNodesBackGround.
        /// </summary>
        public static void SetAllNodesColors(TreeNodeCollection nodes, Color backcolor, Color forecolor)
        {
            // Fonts are created once per call rather than per node, so a tree of 500 nodes uses
            // these two font objects.
            var nodefont = new Font(CurrentColorSettings.TreeViewFontFamily, CurrentColorSettings.TreeViewFontSize);
            var nodefontbold = new Font(CurrentColorSettings.TreeViewFontFamily, CurrentColorSettings.TreeViewFontSize, FontStyle.Bold);
            foreach (TreeNode node in nodes)
            {
                node.BackColor = backcolor;

                // Recursion runs before the node's own font is set; each subtree is finished
                // before the loop moves to the next top-level node.
                SetChildrenNodesBackGround(node, backcolor, forecolor, nodefont, nodefontbold);

                // A null NodeFont means the node inherits the TreeView font; such nodes get the
                // regular font, and only nodes already set bold stay bold.
                if (node.NodeFont != null && node.NodeFont.Bold)
                {
                    node.NodeFont = nodefontbold;
                }
                else
                {
                    node.NodeFont = nodefont;
                }
            }
        }
        /// <summary>
        /// Depth-first walk: each child's own children are set before the child itself, and
        /// recursion depth equals the depth of the tree.
        /// </summary>
        private static void SetChildrenNodesBackGround(TreeNode rootNode, Color backcolor, Color forecolor, Font nodefont, Font nodefontbold)
        {
            foreach (TreeNode node in rootNode.Nodes)
            {
                // Recursing first means leaves get their colors before their parents, though all
                // nodes end up with the same colors either way.
                SetChildrenNodesBackGround(node, backcolor, forecolor, nodefont, nodefontbold);
                node.BackColor = backcolor;
                node.ForeColor = forecolor;

                //Setting font
                if (node.NodeFont != null && node.NodeFont.Bold)
                {
                    node.NodeFont = nodefontbold;
                }
                else
                {
                    node.NodeFont = nodefont;
                }
            }
        }
        /// <summary>
        /// List.Remove drops only the first match, which is enough because ControlList is made
        /// distinct before the passes run.
        /// </summary>
        private static void RemoveFromControllist(List<Control> removallist)
        {
            foreach (var item in removallist)
            {
                ControlList.Remove(item);
            }
        }
        /// <summary>
        /// Sets default background and foreground on every control except three groups: controls
        /// whose lowercased ToString text contains "diskspacestatusviewer", controls tagged
        /// "ResultTextBox", and the three icon control types, which get their colors from their own
        /// passes.
        /// </summary>
        private static void SetControlsDefaultColors(List<Control> allcontrolsList, ColorSettingsParameters settings)
        {
            foreach (var item in allcontrolsList)
            {
                // The match is case-insensitive because both sides are lower case.
                if (!item.ToString().ToLower().Contains("diskspacestatusviewer"))
                {
                    // The null-Tag branch and the non-"ResultTextBox" branch do the same thing, so
                    // the Tag only matters when it prints as exactly "ResultTextBox"; a Tag of the
                    // number 5 prints as "5" and is styled.
                    if (item.Tag == null)
                    {
                        //If not iconcheck or icon button
                        if (!(item is IconCheckBox) && !(item is IconButton) && !(item is IconStandardCheckBox))
                        {
                            // These defaults are set first so that every later type-specific pass
                            // can override them.
                            item.BackColor = Color.FromArgb(settings.ControlDefaultBackground);
                            item.ForeColor = Color.FromArgb(settings.ControlDefaultForeground);
                        }
                    }
                    else if (item.Tag.ToString() != "ResultTextBox")
                    {
                        if (!(item is IconCheckBox) && !(item is IconButton) && !(item is IconStandardCheckBox))
                        {
                            item.BackColor = Color.FromArgb(settings.ControlDefaultBackground);
                            item.ForeColor = Color.FromArgb(settings.ControlDefaultForeground);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Styles the collapsible side-menu groups: image and text alignment, icon size and color,
        /// colors, and the checked back color of the main checkbox. AutoSize is switched off before
        /// the changes and back on at the end, so the main checkbox sizes itself again with the new
        /// settings.
        /// </summary>
        private static void SetSideMenuMain(List<Control> collpasiblegroups)
        {
            foreach (var item in collpasiblegroups)
            {
                // The pattern variable i replaces repeated casts; controls of other types in the
                // list are ignored.
                if (item is CollapsibleGroupControl i)
                {
                    i.MainCheckBox.AutoSize = false;
                    i.ImageAlign = ContentAlignment.MiddleLeft;
                    i.TextAlign = ContentAlignment.MiddleCenter;
                    i.ImageSize = CurrentColorSettings.MenuSideIconSize;
                    i.ImageColor = Color.FromArgb(CurrentColorSettings.MenuSideIconColor);
                    i.ForeColor = Color.FromArgb(CurrentColorSettings.MenuSideForeColor);
                    i.BackColor = Color.FromArgb(CurrentColorSettings.MenuSideBackColor);
                    i.MainCheckBox.FlatAppearance.CheckedBackColor = Color.FromArgb(CurrentColorSettings.MenuSideBackColorChecked);
                    // Family and size only, so the side-menu font is always regular style.
                    var newFont1 = new Font(CurrentColorSettings.MenuSideFontFamily, CurrentColorSettings.MenuSideFontSize);
                    i.MainCheckBox.AutoSize = true;
                    // Only direct child controls that are IconCheckBox get the side-menu font;
                    // deeper descendants keep theirs.
                    foreach (Control c in i.Controls)
                    {
                        if (c is IconCheckBox)
                        {
                            c.Font = newFont1;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Places the splitter so the second panel gets about MenuSideWidth pixels: a
        /// 1200-pixel-wide container with MenuSideWidth 250 gets SplitterDistance 950, and the
        /// splitter's own width comes out of the second panel.
        /// </summary>
        private static void SetSideMenuWidth(List<Control> mainsplittcontainers)
        {
            foreach (var item in mainsplittcontainers)
            {
                // Skipped when the container is not wider than the side menu, so SplitterDistance
                // never gets zero or a negative value; the cast relies on the caller passing only
                // SplitContainer instances.
                if (((SplitContainer)item).Width - CurrentColorSettings.MenuSideWidth > 0)
                {
                    ((SplitContainer)item).SplitterDistance = ((SplitContainer)item).Width - CurrentColorSettings.MenuSideWidth;
                }
            }
        }
        /// <summary>
        /// Styles IconButtons whose Tag is null: font, layout, border, icon size, colors for the
        /// current Enabled state, hover and checked colors, and an EnabledChanged hook; other
        /// controls in the list are skipped.
        /// </summary>
        public static void SetIconButtonsUntagged(List<Control> iconbuttons)
        {
            foreach (var item in iconbuttons)
            {
                //Untagged iconbuttons which are in datapanels (seek)
                if (item is IconButton && ((IconButton)item).Tag == null)
                {
                    // FontStyle.Regular is zero, so each false flag adds nothing to the OR; with
                    // bold and underline set the style is Bold | Underline.
                    var newFont1 = new Font(CurrentColorSettings.IconButtonForegroundFontFamily, CurrentColorSettings.IconButtonForegroundFontSize,
                                    ((CurrentColorSettings.IconButtonForegroundIsBold ? FontStyle.Bold : FontStyle.Regular) |
                                     (CurrentColorSettings.IconButtonForegroundIsItalic ? FontStyle.Italic : FontStyle.Regular) |
                                     (CurrentColorSettings.IconButtonForegroundIsUnderline ? FontStyle.Underline : FontStyle.Regular) |
                                     (CurrentColorSettings.IconButtonForegroundIsStrikeout ? FontStyle.Strikeout : FontStyle.Regular)));
                    item.Font = newFont1;
                    ((IconButton)item).UseVisualStyleBackColor = false;
                    // When IconChar is zero the icon size is fixed at 20 and AutoSize is cycled
                    // off and on; otherwise the button grows and shrinks to fit its content.
                    if (((IconButton)item).IconChar == 0)
                    {
                        ((IconButton)item).AutoSize = false;
                        ((IconButton)item).IconSize = 20;
                        ((IconButton)item).ImageAlign = ContentAlignment.MiddleLeft;
                        ((IconButton)item).TextAlign = ContentAlignment.MiddleCenter;
                        ((IconButton)item).TextImageRelation = TextImageRelation.Overlay;
                        ((IconButton)item).AutoSize = true;
                    }
                    else
                    {
                        ((IconButton)item).ImageAlign = ContentAlignment.MiddleLeft;
                        ((IconButton)item).TextAlign = ContentAlignment.MiddleCenter;
                        ((IconButton)item).TextImageRelation = TextImageRelation.Overlay;
                        ((IconButton)item).AutoSizeMode = AutoSizeMode.GrowAndShrink;
                        ((IconButton)item).AutoSize = true;
                    }
                    // Border width comes from the same setting for every icon control this class
                    // styles.
                    SetIconButtonBorderSize(item, CurrentColorSettings.IconButtonForegroundBorderSize);

                    // Sets the icon size and the label and background colors for an untagged
                    // button.
                    SetupIconButtonSizeAndColorUntagged(item, Color.FromArgb(CurrentColorSettings.IconButtonIconColor), CurrentColorSettings.IconButtonIconSize);
                    // Applies the enabled or disabled palette right away, because EnabledChanged
                    // only fires on later changes.
                    SetIconButtonsDisabledColors(item);
                    ((IconButton)item).FlatAppearance.MouseOverBackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorMouseOver);
                    ((IconButton)item).FlatAppearance.CheckedBackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorChecked);

                    //Set enabled event handler
                    item.EnabledChanged -= iconControl_EnabledChanged;
                    // Removing first and then adding keeps exactly one handler even when styling
                    // runs again on a theme switch; removing a handler that is not attached does
                    // nothing.
                    item.EnabledChanged += iconControl_EnabledChanged;
                }
            }
        }
        /// <summary>
        /// Styles IconButtons that have a Tag in two stages. A non-string Tag gets the full base
        /// setup; then each known Tag string ("SideSubMenu", "SeekPanelButton", "ShowSidePanel",
        /// "CanvasButton", "GraphButton") gets its role styling. Every tagged button ends with the
        /// shared tail: border, font, palette for the current state, hover color, EnabledChanged
        /// hook and Invalidate.
        /// </summary>
        public static void SetIconButtonsTagged(List<Control> iconbuttons)
        {
            foreach (var item in iconbuttons)
            {
                // Tags are compared through ToString, so a non-string Tag whose text equals a role
                // name also takes that role's branch.
                if (item is IconButton && ((IconButton)item).Tag != null)
                {
                    //All other iconbuttons
                    //if other than string (replacement for button) set up all values because this was not covered by previous two methods

                    if (!(((IconButton)item).Tag is string))
                    {
                        ((IconButton)item).UseVisualStyleBackColor = false;
                        ((IconButton)item).FlatAppearance.CheckedBackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorChecked);
                        // When IconChar is zero the button also gets the styled font, a fixed icon
                        // size of 20 and the general label and background colors.
                        if (((IconButton)item).IconChar == 0)
                        {
                            //Set font only if iconchar is not used
                            var newFont1 = new Font(CurrentColorSettings.IconButtonForegroundFontFamily, CurrentColorSettings.IconButtonForegroundFontSize,
                                ((CurrentColorSettings.IconButtonForegroundIsBold ? FontStyle.Bold : FontStyle.Regular) |
                                 (CurrentColorSettings.IconButtonForegroundIsItalic ? FontStyle.Italic : FontStyle.Regular) |
                                 (CurrentColorSettings.IconButtonForegroundIsUnderline ? FontStyle.Underline : FontStyle.Regular) |
                                 (CurrentColorSettings.IconButtonForegroundIsStrikeout ? FontStyle.Strikeout : FontStyle.Regular)));
                            item.Font = newFont1;
                            ((IconButton)item).AutoSize = false;
                            ((IconButton)item).IconSize = 20;
                            ((IconButton)item).ImageAlign = ContentAlignment.MiddleLeft;
                            ((IconButton)item).TextAlign = ContentAlignment.MiddleCenter;
                            ((IconButton)item).TextImageRelation = TextImageRelation.Overlay;
                            ((IconButton)item).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor);
                            ((IconButton)item).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                            ((IconButton)item).AutoSize = true;
                        }
                        else
                        {
                            ((IconButton)item).ImageAlign = ContentAlignment.MiddleLeft;
                            ((IconButton)item).TextAlign = ContentAlignment.MiddleCenter;
                            ((IconButton)item).TextImageRelation = TextImageRelation.Overlay;
                            ((IconButton)item).AutoSizeMode = AutoSizeMode.GrowAndShrink;
                            ((IconButton)item).AutoSize = true;
                        }
                    }

                    //Style for SIDESUBMENU
                    if (((IconButton)item).Tag.ToString() == "SideSubMenu")
                    {
                        ((IconButton)item).AutoSize = false;
                        ((IconButton)item).IconSize = CurrentColorSettings.MenuSideSubIconSize;
                        ((IconButton)item).IconColor = Color.FromArgb(CurrentColorSettings.MenuSideSubIconColor);
                        // Side submenu buttons get a regular-style font from the submenu settings;
                        // the bold and italic flags of the general button font do not apply here.
                        Font newFont1 = new Font(CurrentColorSettings.MenuSideSubFontFamily, CurrentColorSettings.MenuSideSubFontSize);
                        item.Font = newFont1;
                        ((IconButton)item).ForeColor = Color.FromArgb(CurrentColorSettings.MenuSideSubForeColor);
                        ((IconButton)item).BackColor = Color.FromArgb(CurrentColorSettings.MenuSideSubBackColor);
                        ((IconButton)item).FlatAppearance.CheckedBackColor = Color.FromArgb(CurrentColorSettings.MenuSideSubBackColorChecked);
                        ((IconButton)item).ImageAlign = ContentAlignment.MiddleLeft;
                        ((IconButton)item).TextAlign = ContentAlignment.MiddleCenter;
                        ((IconButton)item).TextImageRelation = TextImageRelation.Overlay;
                        ((IconButton)item).AutoSize = true;
                        // control_Paint takes over the text drawing for these roles and moves the
                        // Text into RealText, so the label is drawn in the role's color.
                        item.Paint -= control_Paint;
                        item.Paint += control_Paint;
                    }
                    //DATAPANELS SEEKPANEL
                    if (((IconButton)item).Tag.ToString() == "SeekPanelButton")
                    {
                        ((IconButton)item).IconSize = CurrentColorSettings.IconButtonIconSize;
                        ((IconButton)item).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColor);
                        // This regular font is replaced a few lines later by SetIconButtonFont,
                        // which covers "SeekPanelButton" and applies the style flags.
                        Font newFont1 = new Font(CurrentColorSettings.IconButtonForegroundFontFamily, CurrentColorSettings.IconButtonForegroundFontSize);
                        item.Font = newFont1;
                        ((IconButton)item).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor);
                        ((IconButton)item).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                        ((IconButton)item).ImageAlign = ContentAlignment.MiddleLeft;
                        ((IconButton)item).TextAlign = ContentAlignment.MiddleCenter;
                        ((IconButton)item).TextImageRelation = TextImageRelation.Overlay;
                        // Seek panel buttons also get the text-drawing Paint handler, attached
                        // once because of the remove-then-add pair.
                        item.Paint -= control_Paint;
                        item.Paint += control_Paint;
                    }
                    //UVSHOWHIDEMENU
                    if (((IconButton)item).Tag.ToString() == "ShowSidePanel")
                    {
                        ((IconButton)item).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColor);
                        ((IconButton)item).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                    }
                    //CANVASBTNS
                    if (((IconButton)item).Tag.ToString() == "CanvasButton")
                    {
                        ((IconButton)item).AutoSize = false;
                        ((IconButton)item).BackColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonBackgroundColor);
                        ((IconButton)item).FlatAppearance.CheckedBackColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonBackgroundColorChecked);
                        ((IconButton)item).IconColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonIconColor);
                        ((IconButton)item).IconSize = CurrentColorSettings.CanvasIconButtonIconSize;
                        ((IconButton)item).ImageAlign = ContentAlignment.MiddleCenter;
                        ((IconButton)item).TextImageRelation = TextImageRelation.Overlay;
                        ((IconButton)item).AutoSize = true;
                        // Canvas buttons keep the icon centered and get their colors from the
                        // canvas settings; control_Paint gives them no text brush branch.
                        item.Paint -= control_Paint;
                        item.Paint += control_Paint;
                    }
                    //GRAPH
                    if (((IconButton)item).Tag.ToString() == "GraphButton")
                    {
                        ((IconButton)item).AutoSize = false;
                        ((IconButton)item).BackColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonBackgroundColor);
                        ((IconButton)item).FlatAppearance.CheckedBackColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonBackgroundColorChecked);
                        ((IconButton)item).IconColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonIconColor);
                        ((IconButton)item).IconSize = CurrentColorSettings.GraphIconButtonIconSize;
                        ((IconButton)item).ImageAlign = ContentAlignment.MiddleCenter;
                        ((IconButton)item).TextImageRelation = TextImageRelation.Overlay;
                        ((IconButton)item).AutoSize = true;
                        // Graph buttons get the same treatment as canvas buttons with the graph
                        // settings.
                        item.Paint -= control_Paint;
                        item.Paint += control_Paint;
                    }

                    // Runs for every tagged button, including tags that matched no role branch
                    // above, such as "PlayerButton".
                    SetIconButtonBorderSize(item, CurrentColorSettings.IconButtonForegroundBorderSize);



                    // Only changes the font of buttons tagged "MeasurementPanelButton" or
                    // "SeekPanelButton"; other roles keep the fonts set above.
                    SetIconButtonFont(item);
                    // For canvas, graph, side submenu and measurement panel roles this overwrites
                    // the colors above with the palette for the current Enabled state.
                    SetIconButtonsDisabledColors(item);
                    ((IconButton)item).FlatAppearance.MouseOverBackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorMouseOver);

                    //Set enabled event handler
                     item.EnabledChanged -= iconControl_EnabledChanged;
                    item.EnabledChanged += iconControl_EnabledChanged;

                    // Invalidate queues a repaint so the Paint handler draws the new colors.
                    item.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gives the styled button font to untagged buttons and to the measurement and seek panel
        /// roles; the null check comes first, so an untagged control never reaches Tag.ToString().
        /// </summary>
        private static void SetIconButtonFont(Control con)
        {
            if (con.Tag == null || (con != null && (con.Tag.ToString() == "MeasurementPanelButton" || con.Tag.ToString() == "SeekPanelButton")))
            {
                var newFont1 = new Font(CurrentColorSettings.IconButtonForegroundFontFamily, CurrentColorSettings.IconButtonForegroundFontSize,
                                            ((CurrentColorSettings.IconButtonForegroundIsBold ? FontStyle.Bold : FontStyle.Regular) |
                                             (CurrentColorSettings.IconButtonForegroundIsItalic ? FontStyle.Italic : FontStyle.Regular) |
                                             (CurrentColorSettings.IconButtonForegroundIsUnderline ? FontStyle.Underline : FontStyle.Regular) |
                                             (CurrentColorSettings.IconButtonForegroundIsStrikeout ? FontStyle.Strikeout : FontStyle.Regular)));
                con.Font = newFont1;
            }
        }
        /// <summary>
        /// Same two-stage scheme as SetIconButtonsTagged for tagged IconCheckBoxes, plus a separate
        /// block for IconStandardCheckBoxes tagged "MeasurementPanelCheckBox". Icon size and base
        /// colors are set first, so the role branches below can override them.
        /// </summary>
        public static void SetIconCheckBoxesTagged(List<Control> iconbuttons)
        {
            foreach (var item in iconbuttons)
            {
                // IconStandardCheckBoxes in the list skip this block and are handled only by the
                // block further down.
                if (item is IconCheckBox && ((IconCheckBox)item).Tag != null)
                {
                    //All other iconbuttons

                    //if other than string (replacement for button) set up all values because this was not covered by previous two methods
                    ((IconCheckBox)item).FlatAppearance.CheckedBackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorChecked);
                    // Sets the icon size and base colors before the role branches, so canvas and
                    // graph sizes are set here and again below.
                    SetupIconCheckBoxSizeAndColor(item, Color.FromArgb(CurrentColorSettings.IconButtonIconColor), CurrentColorSettings.IconButtonIconSize);
                    // A non-string Tag gets the base layout that string-tagged roles get from
                    // their own branches.
                    if (!(((IconCheckBox)item).Tag is string))
                    {
                        ((IconCheckBox)item).UseVisualStyleBackColor = false;
                        if (((IconCheckBox)item).IconChar == 0)
                        {
                            ((IconCheckBox)item).AutoSize = false;
                            ((IconCheckBox)item).IconSize = 20;
                            ((IconCheckBox)item).ImageAlign = ContentAlignment.MiddleLeft;
                            ((IconCheckBox)item).TextAlign = ContentAlignment.MiddleCenter;
                            ((IconCheckBox)item).TextImageRelation = TextImageRelation.Overlay;
                            ((IconCheckBox)item).AutoSize = true;
                        }
                        else
                        {
                            ((IconCheckBox)item).ImageAlign = ContentAlignment.MiddleLeft;
                            ((IconCheckBox)item).TextAlign = ContentAlignment.MiddleCenter;
                            ((IconCheckBox)item).TextImageRelation = TextImageRelation.Overlay;
                            ((IconCheckBox)item).AutoSize = true;
                        }
                    }

                    //Style for SIDESUBMENU
                    if (((IconCheckBox)item).Tag.ToString() == "SideSubMenu")
                    {
                        ((IconCheckBox)item).AutoSize = false;
                        ((IconCheckBox)item).IconSize = CurrentColorSettings.MenuSideSubIconSize;
                        ((IconCheckBox)item).IconColor = Color.FromArgb(CurrentColorSettings.MenuSideSubIconColor);
                        // Side submenu checkboxes get a regular-style font from the submenu
                        // settings.
                        Font newFont1 = new Font(CurrentColorSettings.MenuSideSubFontFamily, CurrentColorSettings.MenuSideSubFontSize);
                        item.Font = newFont1;
                        ((IconCheckBox)item).ForeColor = Color.FromArgb(CurrentColorSettings.MenuSideSubForeColor);
                        ((IconCheckBox)item).BackColor = Color.FromArgb(CurrentColorSettings.MenuSideSubBackColor);
                        ((IconCheckBox)item).FlatAppearance.CheckedBackColor = Color.FromArgb(CurrentColorSettings.MenuSideSubBackColorChecked);
                        ((IconCheckBox)item).ImageAlign = ContentAlignment.MiddleLeft;
                        ((IconCheckBox)item).TextAlign = ContentAlignment.MiddleCenter;
                        ((IconCheckBox)item).TextImageRelation = TextImageRelation.Overlay;
                        ((IconCheckBox)item).AutoSize = true;
                        // control_Paint draws the text in the submenu colors and keeps BackColor
                        // in sync with the Enabled state.
                        item.Paint -= control_Paint;
                        item.Paint += control_Paint;
                    }
                    //DATAPANELS SEEKPANEL
                    if (((IconCheckBox)item).Tag.ToString() == "SeekPanelButton")
                    {
                        ((IconCheckBox)item).IconSize = CurrentColorSettings.IconButtonIconSize;
                        ((IconCheckBox)item).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColor);
                        // SetIconCheckBoxFont below replaces this font with the styled one for
                        // "SeekPanelButton".
                        Font newFont1 = new Font(CurrentColorSettings.IconButtonForegroundFontFamily, CurrentColorSettings.IconButtonForegroundFontSize);
                        item.Font = newFont1;
                        ((IconCheckBox)item).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor);
                        ((IconCheckBox)item).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                        item.Paint -= control_Paint;
                        item.Paint += control_Paint;
                    }

                    //SIDEMENU MAIN
                    if (((IconCheckBox)item).Tag.ToString() == "SideMenuMain")
                    {
                        // Main side-menu checkboxes only get the Paint handler here; their colors
                        // come from control_Paint and from SetSideMenuMain.
                        item.Paint -= control_Paint;
                        item.Paint += control_Paint;
                    }

                    //CANVASBTNS
                    if (((IconCheckBox)item).Tag.ToString() == "CanvasButton")
                    {
                        ((IconCheckBox)item).AutoSize = false;
                        ((IconCheckBox)item).IconSize = CurrentColorSettings.CanvasIconButtonIconSize;
                        ((IconCheckBox)item).ImageAlign = ContentAlignment.MiddleCenter;
                        ((IconCheckBox)item).TextImageRelation = TextImageRelation.Overlay;
                        ((IconCheckBox)item).AutoSize = true;
                        ((IconCheckBox)item).FlatAppearance.CheckedBackColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonBackgroundColorChecked);
                        // Canvas checkboxes get their checked back color here, after their
                        // background and icon color were set in SetupIconCheckBoxSizeAndColor.
                        item.Paint -= control_Paint;
                        item.Paint += control_Paint;
                    }
                    //GRAPH
                    if (((IconCheckBox)item).Tag.ToString() == "GraphButton")
                    {
                        ((IconCheckBox)item).AutoSize = false;
                        ((IconCheckBox)item).IconSize = CurrentColorSettings.GraphIconButtonIconSize;
                        ((IconCheckBox)item).ImageAlign = ContentAlignment.MiddleCenter;
                        ((IconCheckBox)item).TextImageRelation = TextImageRelation.Overlay;
                        ((IconCheckBox)item).AutoSize = true;
                        ((IconCheckBox)item).FlatAppearance.CheckedBackColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonBackgroundColorChecked);
                        item.Paint -= control_Paint;
                        item.Paint += control_Paint;
                    }
                    // Shared tail for every tagged IconCheckBox, whichever role branch matched.
                    SetIconCheckBoxBorderSize(item, CurrentColorSettings.IconButtonForegroundBorderSize);

                    // Only untagged checkboxes and the measurement and seek roles get the styled
                    // font.
                    SetIconCheckBoxFont(item);
                    // Applies the palette for the current Enabled state now; the EnabledChanged
                    // hook below keeps it current later.
                    SetIconButtonsDisabledColors(item);
                    ((IconCheckBox)item).FlatAppearance.MouseOverBackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorMouseOver);

                    //Set enabled event handler
                    item.EnabledChanged -= iconControl_EnabledChanged;
                    item.EnabledChanged += iconControl_EnabledChanged;

                    item.Invalidate();
                }
                // Only an IconStandardCheckBox whose Tag is exactly "MeasurementPanelCheckBox" is
                // styled; other tagged standard checkboxes pass through unchanged.
                if (item is IconStandardCheckBox && ((IconStandardCheckBox)item).Tag != null &&
                    ((IconStandardCheckBox)item).Tag.ToString() == "MeasurementPanelCheckBox")
                {
                    ((IconStandardCheckBox)item).AutoSize = false;
                    ((IconStandardCheckBox)item).IconSize = CurrentColorSettings.IconButtonIconSize;
                    ((IconStandardCheckBox)item).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColor);
                    // Replaced below by SetIconCheckBoxFont, which covers
                    // "MeasurementPanelCheckBox" and applies the style flags.
                    Font newFont1 = new Font(CurrentColorSettings.IconButtonForegroundFontFamily, CurrentColorSettings.IconButtonForegroundFontSize);
                    item.Font = newFont1;
                    ((IconStandardCheckBox)item).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor);
                    ((IconStandardCheckBox)item).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                    ((IconStandardCheckBox)item).FlatAppearance.CheckedBackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorChecked);
                    ((IconStandardCheckBox)item).ImageAlign = ContentAlignment.MiddleLeft;
                    ((IconStandardCheckBox)item).TextAlign = ContentAlignment.MiddleCenter;
                    ((IconStandardCheckBox)item).TextImageRelation = TextImageRelation.ImageBeforeText;
                    ((IconStandardCheckBox)item).AutoSize = true;
                    SetIconCheckBoxBorderSize(item, CurrentColorSettings.IconButtonForegroundBorderSize);

                    // This checkbox keeps image-before-text layout instead of the overlay used by
                    // the other icon controls.
                    SetIconCheckBoxFont(item);
                    SetIconButtonsDisabledColors(item);
                    ((IconStandardCheckBox)item).FlatAppearance.MouseOverBackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorMouseOver);

                    //Set enabled event handler
                    item.EnabledChanged -= iconControl_EnabledChanged;
                    item.EnabledChanged += iconControl_EnabledChanged;

                    // Invalidate makes the new colors show without waiting for another change.
                    item.Invalidate();
                }
            }
        }
        /// <summary>
        /// Shared Paint handler for IconCheckBox, IconButton and IconStandardCheckBox. It picks a
        /// text brush and background from the Tag and the Enabled state, moves the control's Text
        /// into RealText and clears Text so the base drawing shows no label, then draws RealText
        /// centered itself.
        /// </summary>
        private static void control_Paint(object sender, PaintEventArgs e)
        {
            // The three type checks are separate ifs, so a control that matches more than one type
            // would take more than one block.
            if (sender is IconCheckBox)
            {
                var button = (IconCheckBox)sender;
                // Stays transparent for tags without a text branch, such as "CanvasButton" and
                // "GraphButton", so those draw no visible text.
                var brushText = new SolidBrush(Color.Transparent);
                // The enabled and disabled branches test the same tags and differ only in using
                // the normal or the disabled settings.
                if (((IconCheckBox)sender).Enabled)
                {
                    // Tag.ToString() is called without a null check; this handler is attached to
                    // IconCheckBoxes only in the tagged pass.
                    if (button.Tag.ToString() == "SideMenuMain")
                    {
                        brushText = new SolidBrush(Color.FromArgb(CurrentColorSettings.MenuSideForeColor));
                    var backColor = Color.FromArgb(CurrentColorSettings.MenuSideBackColor);
                    // Setting a different BackColor while painting schedules another repaint; on
                    // that pass the colors are equal, so nothing changes and the repainting stops.
                    if (button.BackColor != backColor)
                    {
                        button.BackColor = backColor;
                    }

                    }
                    if (button.Tag.ToString() == "SideSubMenu")
                    {
                        brushText = new SolidBrush(Color.FromArgb(CurrentColorSettings.MenuSideSubForeColor));
                        var backColor = Color.FromArgb(CurrentColorSettings.MenuSideSubBackColor);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                    if (button.Tag.ToString() == "SeekPanelButton")
                    {
                        brushText = new SolidBrush(Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor));
                        var backColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                    // Canvas and graph checkboxes only get their background synced; their text
                    // brush stays transparent.
                    if (button.Tag.ToString() == "CanvasButton")
                    {
                        var backColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonBackgroundColor);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                    if (button.Tag.ToString() == "GraphButton")
                    {
                        var backColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonBackgroundColor);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                }
                else
                {
                    // Disabled state uses the disabled variants of the same settings.
                    if (button.Tag.ToString() == "SideMenuMain")
                    {
                        brushText = new SolidBrush(Color.FromArgb(CurrentColorSettings.MenuSideForeColorDisabled));
                        var backColor = Color.FromArgb(CurrentColorSettings.MenuSideBackColorDisabled);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                    if (button.Tag.ToString() == "SideSubMenu")
                    {
                        brushText = new SolidBrush(Color.FromArgb(CurrentColorSettings.MenuSideSubForeColorDisabled));
                        var backColor = Color.FromArgb(CurrentColorSettings.MenuSideSubBackColorDisabled);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                    if (button.Tag.ToString() == "SeekPanelButton")
                    {
                        brushText = new SolidBrush(Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColorDisabled));
                        var backColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorDisabled);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                    if (button.Tag.ToString() == "CanvasButton")
                    {
                        var backColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonBackgroundColorDisabled);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                    if (button.Tag.ToString() == "GraphButton")
                    {
                        var backColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonBackgroundColorDisabled);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                }
                // Centers the text both ways inside the rectangle passed to DrawString.
                var stringFormat = new StringFormat
                {
                    Alignment = StringAlignment.Center,// Horizontal Alignment
                    LineAlignment = StringAlignment.Center // Vertical Alignment
                };
                // On the first paint Text "Save" is copied to RealText and then cleared; on later
                // paints Text is empty, so RealText keeps "Save". Setting Text again from code
                // puts the new text in RealText on the next paint.
                if (((IconCheckBox)sender).Text != string.Empty)
                {
                    ((IconCheckBox)sender).RealText = ((IconCheckBox)sender).Text;
                }
                {
                    ((IconCheckBox)sender).MinimumSize = ((IconCheckBox)sender).Size;
                }
                ((IconCheckBox)sender).Text = string.Empty;
                // The bare block above is not an else, so MinimumSize is set to the current size
                // on every paint, which keeps AutoSize from shrinking the control once Text is
                // empty. The text is then drawn with GDI+ into the clip rectangle.
                e.Graphics.DrawString( ((IconCheckBox)sender).RealText, button.Font, brushText, e.ClipRectangle, stringFormat);
                brushText.Dispose();
                stringFormat.Dispose();
            }
            // The IconButton block is the same as the checkbox block, except that
            // "MeasurementPanelButton" shares the seek panel colors.
            if (sender is IconButton)
            {
                var button = (IconButton)sender;
                var brushText = new SolidBrush(Color.Transparent);
                if (((IconButton)sender).Enabled)
                {
                    if (button.Tag.ToString() == "SideMenuMain")
                    {
                        brushText = new SolidBrush(Color.FromArgb(CurrentColorSettings.MenuSideForeColor));
                        var backColor = Color.FromArgb(CurrentColorSettings.MenuSideBackColor);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                    if (button.Tag.ToString() == "SideSubMenu")
                    {
                        brushText = new SolidBrush(Color.FromArgb(CurrentColorSettings.MenuSideSubForeColor));
                        var backColor = Color.FromArgb(CurrentColorSettings.MenuSideSubBackColor);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                    // Seek and measurement panel buttons use the general icon button label and
                    // background colors.
                    if (button.Tag.ToString() == "SeekPanelButton"||
                        button.Tag.ToString() == "MeasurementPanelButton")
                    {
                        brushText = new SolidBrush(Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor));
                        var backColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                    if (button.Tag.ToString() == "CanvasButton")
                    {
                        var backColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonBackgroundColor);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                    if (button.Tag.ToString() == "GraphButton")
                    {
                        var backColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonBackgroundColor);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                }
                else
                {
                    if (button.Tag.ToString() == "SideMenuMain")
                    {
                        brushText = new SolidBrush(Color.FromArgb(CurrentColorSettings.MenuSideForeColorDisabled));
                        var backColor = Color.FromArgb(CurrentColorSettings.MenuSideBackColorDisabled);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                    if (button.Tag.ToString() == "SideSubMenu")
                    {
                        brushText = new SolidBrush(Color.FromArgb(CurrentColorSettings.MenuSideSubForeColorDisabled));
                        var backColor = Color.FromArgb(CurrentColorSettings.MenuSideSubBackColorDisabled);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                    if (button.Tag.ToString() == "SeekPanelButton" ||
                        button.Tag.ToString() == "MeasurementPanelButton")
                    {
                        brushText = new SolidBrush(Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColorDisabled));
                        var backColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorDisabled);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                    if (button.Tag.ToString() == "CanvasButton")
                    {
                        var backColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonBackgroundColorDisabled);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                    if (button.Tag.ToString() == "GraphButton")
                    {
                        var backColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonBackgroundColorDisabled);
                        if (button.BackColor != backColor)
                        {
                            button.BackColor = backColor;
                        }
                    }
                }
                var stringFormat = new StringFormat
                {
                    Alignment = StringAlignment.Center,// Horizontal Alignment
                    LineAlignment = StringAlignment.Center // Vertical Alignment
                };
                // The same text trick as for checkboxes: RealText keeps the label and MinimumSize
                // stops AutoSize from shrinking the button once Text is cleared.
                if (((IconButton)sender).Text != string.Empty)
                {
                    ((IconButton)sender).RealText = ((IconButton)sender).Text;
                }
                {
                    ((IconButton)sender).MinimumSize = ((IconButton)sender).Size;
                }
                ((IconButton)sender).Text = string.Empty;
                e.Graphics.DrawString(((IconButton)sender).RealText, button.Font, brushText, e.ClipRectangle, stringFormat);
                brushText.Dispose();
                stringFormat.Dispose();
            }
            // Standard checkboxes ignore their Tag and always use the general icon button colors;
            // this block is the one untagged controls reach, through SetIconCheckBoxesUntagged.
            if (sender is IconStandardCheckBox)
            {
                var button = (IconStandardCheckBox)sender;
                var brushText = new SolidBrush(Color.Transparent);
                // Only the Enabled state matters here, so a Tag of any kind, or none, gives the
                // same colors.
                if (((IconStandardCheckBox)sender).Enabled)
                {
                    brushText = new SolidBrush(Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor));
                    var backColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                    if (button.BackColor != backColor)
                    {
                        button.BackColor = backColor;
                    }
                }
                else
                {
                    brushText = new SolidBrush(Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColorDisabled));
                    var backColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorDisabled);
                    if (button.BackColor != backColor)
                    {
                        button.BackColor = backColor;
                    }
                }
                var stringFormat = new StringFormat
                {
                    Alignment = StringAlignment.Center,// Horizontal Alignment
                    LineAlignment = StringAlignment.Center // Vertical Alignment
                };
                if (((IconStandardCheckBox)sender).Text != string.Empty)
                {
                    ((IconStandardCheckBox)sender).RealText = ((IconStandardCheckBox)sender).Text;
                }
                {
                    ((IconStandardCheckBox)sender).MinimumSize = ((IconStandardCheckBox)sender).Size;
                }
                ((IconStandardCheckBox)sender).Text = string.Empty;
                e.Graphics.DrawString(((IconStandardCheckBox)sender).RealText, button.Font, brushText, e.ClipRectangle, stringFormat);
                brushText.Dispose();
                stringFormat.Dispose();
            }
        }
        /// <summary>
        /// Styles untagged IconCheckBoxes and untagged IconStandardCheckBoxes; only the standard
        /// checkboxes get the text-drawing Paint handler.
        /// </summary>
        private static void SetIconCheckBoxesUntagged(List<Control> iconbuttons)
        {
            foreach (var item in iconbuttons)
            {
                //Untagged iconbuttons which are in datapanels (seek)
                if (item is IconCheckBox && ((IconCheckBox)item).Tag == null)
                {
                    // Sets the icon size and label color first; SetupIconCheckBoxSizeAndColor
                    // leaves BackColor alone for a null Tag because the Tag is not a string.
                    SetupIconCheckBoxSizeAndColor(item, Color.FromArgb(CurrentColorSettings.IconButtonIconColor), CurrentColorSettings.IconButtonIconSize);
                    // When IconChar is zero the icon size is fixed at 20; AutoSize is switched
                    // back on a few lines below in both cases.
                    if (((IconCheckBox)item).IconChar == 0)
                    {
                        ((IconCheckBox)item).AutoSize = false;
                        ((IconCheckBox)item).IconSize = 20;
                    }
                        ((IconCheckBox)item).UseVisualStyleBackColor = false;
                    ((IconCheckBox)item).ImageAlign = ContentAlignment.MiddleLeft;
                    ((IconCheckBox)item).TextAlign = ContentAlignment.MiddleCenter;
                    ((IconCheckBox)item).TextImageRelation = TextImageRelation.Overlay;
                    ((IconCheckBox)item).AutoSize = true;
                    // Border, font, palette for the current state, hover and checked colors, then
                    // the EnabledChanged hook, in the same order as the tagged pass.
                    SetIconCheckBoxBorderSize(item, CurrentColorSettings.IconButtonForegroundBorderSize);

                    SetIconCheckBoxFont(item);
                    SetIconButtonsDisabledColors(item);
                    ((IconCheckBox)item).FlatAppearance.MouseOverBackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorMouseOver);
                    ((IconCheckBox)item).FlatAppearance.CheckedBackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorChecked);

                    //Set enabled event handler
                    item.EnabledChanged -= iconControl_EnabledChanged;
                    item.EnabledChanged += iconControl_EnabledChanged;
                }
                // An untagged IconStandardCheckBox gets image-before-text layout, and
                // control_Paint draws its text in the general icon button colors.
                if (item is IconStandardCheckBox && item.Tag == null)
                {
                    ((IconStandardCheckBox)item).UseVisualStyleBackColor = false;
                    ((IconStandardCheckBox)item).ImageAlign = ContentAlignment.MiddleLeft;
                    ((IconStandardCheckBox)item).TextAlign = ContentAlignment.MiddleCenter;
                    ((IconStandardCheckBox)item).TextImageRelation = TextImageRelation.ImageBeforeText;
                    ((IconStandardCheckBox)item).AutoSize = true;
                    // SetIconCheckBoxBorderSize handles both checkbox types, so the standard
                    // checkbox gets the same border width.
                    SetIconCheckBoxBorderSize(item, CurrentColorSettings.IconButtonForegroundBorderSize);

                    SetIconCheckBoxFont(item);
                    SetIconButtonsDisabledColors(item);
                    ((IconStandardCheckBox)item).Paint -= control_Paint;
                    ((IconStandardCheckBox)item).Paint += control_Paint;
                    ((IconStandardCheckBox)item).FlatAppearance.MouseOverBackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorMouseOver);
                    ((IconStandardCheckBox)item).FlatAppearance.CheckedBackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorChecked);

                    //Set enabled event handler
                    item.EnabledChanged -= iconControl_EnabledChanged;
                    item.EnabledChanged += iconControl_EnabledChanged;
                }
            }
        }
        /// <summary>
        /// Acts only on untagged IconButtons and sets their icon size and general label and
        /// background colors; the color argument is not read here.
        /// </summary>
        private static void SetupIconButtonSizeAndColorUntagged(Control con, Color color, int size)
        {
            //Untagged iconbuttons which are in datapanels (seek)
            if (con is IconButton && ((IconButton)con).Tag == null)
            {
                ((IconButton)con).IconSize = size;
                // Foreground and background come from the settings directly rather than from the
                // arguments.
                con.ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor);
                con.BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
            }
        }
        /// <summary>
        /// Sets icon size and label color on either checkbox type, and a background only when the
        /// Tag is a string other than "PlayerButton", "TitleBarButtons" or
        /// "MeasurementPanelButton". Canvas and graph roles also get their own icon color and size,
        /// which replace the size argument.
        /// </summary>
        private static void SetupIconCheckBoxSizeAndColor(Control con, Color color, int size)
        {
            // For IconCheckBox the color argument is not applied; the icon color is set only for
            // the canvas and graph roles.
            if (con is IconCheckBox)
            {
                ((IconCheckBox)con).IconSize = size;

                con.ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor);
                // A null or non-string Tag fails the is-string test, so untagged checkboxes keep
                // the BackColor set earlier.
                if (((IconCheckBox)con).Tag is string && ((IconCheckBox)con).Tag.ToString() != "PlayerButton" &&
                    ((IconCheckBox)con).Tag.ToString() != "TitleBarButtons" && ((IconCheckBox)con).Tag.ToString() != "MeasurementPanelButton")
                {
                    if (((IconCheckBox)con).Tag.ToString() == "CanvasButton")
                    {
                        con.BackColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonBackgroundColor);
                        ((IconCheckBox)con).IconColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonIconColor);
                        ((IconCheckBox)con).IconSize = CurrentColorSettings.CanvasIconButtonIconSize;
                    }
                    else if (((IconCheckBox)con).Tag.ToString() == "GraphButton")
                    {
                        con.BackColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonBackgroundColor);
                        ((IconCheckBox)con).IconColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonIconColor);
                        ((IconCheckBox)con).IconSize = CurrentColorSettings.GraphIconButtonIconSize;
                    }
                    else
                    {
                        con.BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                    }
                }
            }
            // Unlike IconCheckBox, a standard checkbox also takes the color argument as its icon
            // color.
            if (con is IconStandardCheckBox)
            {
                ((IconStandardCheckBox) con).IconColor = color;
                ((IconStandardCheckBox)con).IconSize = size;
                con.ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor);
                if (((IconStandardCheckBox)con).Tag is string && ((IconStandardCheckBox)con).Tag.ToString() != "PlayerButton" &&
                    ((IconStandardCheckBox)con).Tag.ToString() != "TitleBarButtons" && ((IconStandardCheckBox)con).Tag.ToString() != "MeasurementPanelButton")
                {
                    con.BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                }
            }
        }
        /// <summary>
        /// Same rule as SetIconButtonFont with "MeasurementPanelCheckBox" added; a null Tag passes
        /// through the first test without calling ToString.
        /// </summary>
        private static void SetIconCheckBoxFont(Control con)
        {
            if (con.Tag == null || (con != null && (con.Tag.ToString() == "MeasurementPanelButton" || con.Tag.ToString() == "MeasurementPanelCheckBox" || con.Tag.ToString() == "SeekPanelButton")))
            {
                var newFont1 = new Font(CurrentColorSettings.IconButtonForegroundFontFamily, CurrentColorSettings.IconButtonForegroundFontSize,
                                            ((CurrentColorSettings.IconButtonForegroundIsBold ? FontStyle.Bold : FontStyle.Regular) |
                                             (CurrentColorSettings.IconButtonForegroundIsItalic ? FontStyle.Italic : FontStyle.Regular) |
                                             (CurrentColorSettings.IconButtonForegroundIsUnderline ? FontStyle.Underline : FontStyle.Regular) |
                                             (CurrentColorSettings.IconButtonForegroundIsStrikeout ? FontStyle.Strikeout : FontStyle.Regular)));
                con.Font = newFont1;
            }
        }
        /// <summary>
        /// Accepts any control and sets the flat border width only on the two checkbox types; other
        /// controls are left untouched.
        /// </summary>
        private static void SetIconCheckBoxBorderSize(Control con, int borderSize)
        {
            if (con is IconCheckBox)
            {
                ((IconCheckBox)con).FlatAppearance.BorderSize = borderSize;
            }
            if (con is IconStandardCheckBox)
            {
                ((IconStandardCheckBox)con).FlatAppearance.BorderSize = borderSize;
            }
        }

        /// <summary>
        /// Applies the tree node colors and fonts to every TreeView in the list through
        /// SetAllNodesColors.
        /// </summary>
        private static void SetTreeViews(List<Control> treeviews)
        {
            foreach (var item in treeviews)
            {
                if (item is TreeView)
                {
                    // The node colors come from the TreeView settings, not from the control's own
                    // BackColor set by the default pass.
                    SetAllNodesColors(((TreeView)item).Nodes, Color.FromArgb(CurrentColorSettings.TreeViewNodesBackColor), Color.FromArgb(CurrentColorSettings.TreeViewNodesForeColor));
                }
            }
        }
        /// <summary>
        /// Styles ToolStripEx strips and walks their items three levels deep: strip items, the
        /// drop-down items of IconToolStripButtons, and one more level below those. Items at a
        /// deeper level, and the drop-down items of first-level IconDropDownButtons, are not
        /// visited.
        /// </summary>
        private static void SetToolStripExs(List<Control> toolstrips)
        {
            foreach (var item in toolstrips)
            {
                if (item is ToolStripEx)
                {
                    // One font object is shared by the strip and all the items it styles.
                    Font newFontMenu = new Font(CurrentColorSettings.MenuTopFontFamily, CurrentColorSettings.MenuTopFontSize);
                    // The ToolStrip check allows the cast to ToolStrip for reading Items.
                    if (item is ToolStrip)
                    {
                        item.BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                        item.ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                        item.Font = newFontMenu;
                        // Items yields ToolStripItem objects, so the cast below always succeeds.
                        foreach (var i in ((ToolStrip)item).Items)
                        {
                            // Disk space viewer items are skipped together with anything under
                            // them, so they keep their own look.
                            if (!(i is DiskSpaceStatusViewer) && !(i is ToolStripDiskSpaceStatusViewer))
                            {
                                ((ToolStripItem)i).BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                                ((ToolStripItem)i).ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                                ((ToolStripItem)i).Font = newFontMenu;
                                // Menu items get the same three values again through their own
                                // type.
                                if (i is ToolStripMenuItem)
                                {
                                    ((ToolStripMenuItem)i).BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                                    ((ToolStripMenuItem)i).ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                                    ((ToolStripMenuItem)i).Font = newFontMenu;
                                }
                                // Icon drop-down buttons get the top-menu icon size and color;
                                // ImageScaling None keeps the icon at IconSize.
                                if (i is IconDropDownButton)
                                {
                                    ((IconDropDownButton)i).ImageScaling = ToolStripItemImageScaling.None;
                                    ((IconDropDownButton)i).IconSize = CurrentColorSettings.MenuTopIconSize;
                                    ((IconDropDownButton)i).IconColor = Color.FromArgb(CurrentColorSettings.MenuTopIconColor);
                                    ((IconDropDownButton)i).ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                                    ((IconDropDownButton)i).Font = newFontMenu;
                                }
                                // Icon toolstrip buttons also get their drop-down background set
                                // so the menu opened from them matches.
                                if (i is IconToolStripButton)
                                {
                                    ((IconToolStripButton)i).ImageScaling = ToolStripItemImageScaling.None;
                                    ((IconToolStripButton)i).IconSize = CurrentColorSettings.MenuTopIconSize;
                                    ((IconToolStripButton)i).IconColor = Color.FromArgb(CurrentColorSettings.MenuTopIconColor);
                                    ((IconToolStripButton)i).BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                                    ((IconToolStripButton)i).DropDown.BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                                    ((IconToolStripButton)i).ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                                    ((IconToolStripButton)i).Font = newFontMenu;

                                    // Second level: only IconDropDownButton and
                                    // IconToolStripButton entries are styled; other drop-down
                                    // items keep their colors.
                                    foreach (var j in ((IconToolStripButton)i).DropDownItems)
                                    {
                                        if (j is IconDropDownButton)
                                        {
                                            ((IconDropDownButton)j).ImageScaling = ToolStripItemImageScaling.None;
                                            ((IconDropDownButton)j).IconSize = CurrentColorSettings.MenuTopIconSize;
                                            ((IconDropDownButton)j).IconColor = Color.FromArgb(CurrentColorSettings.MenuTopIconColor);
                                            ((IconDropDownButton)j).BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                                            ((IconDropDownButton)j).ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                                            ((IconDropDownButton)j).Font = newFontMenu;
                                        }
                                        // A second-level IconToolStripButton gets its own
                                        // drop-down items walked as the third and last level.
                                        if (j is IconToolStripButton)
                                        {
                                            ((IconToolStripButton)j).ImageScaling = ToolStripItemImageScaling.None;
                                            ((IconToolStripButton)j).IconSize = CurrentColorSettings.MenuTopIconSize;
                                            ((IconToolStripButton)j).IconColor = Color.FromArgb(CurrentColorSettings.MenuTopIconColor);
                                            ((IconToolStripButton)j).BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                                            ((IconToolStripButton)j).ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                                            ((IconToolStripButton)j).Font = newFontMenu;
                                            ////Naprednooo
                                            foreach (var k in ((IconToolStripButton)j).DropDownItems)
                                            {
                                                // Third level: only IconToolStripButton entries are
                                                // styled.
                                                if (k is IconToolStripButton)
                                                {
                                                    ((IconToolStripButton)k).ImageScaling = ToolStripItemImageScaling.None;
                                                    ((IconToolStripButton)k).IconSize = CurrentColorSettings.MenuTopIconSize;
                                                    ((IconToolStripButton)k).IconColor = Color.FromArgb(CurrentColorSettings.MenuTopIconColor);
                                                    ((IconToolStripButton)k).BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                                                    ((IconToolStripButton)k).ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                                                    ((IconToolStripButton)k).Font = newFontMenu;
                                                }
                                            }
                                            //Napredno kraaj
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Styles MenuStrips: assigns a new CustomToolStripMenuRenderer, sets strip colors and
        /// font, then walks the items three levels deep as SetToolStripExs does. First-level
        /// IconToolStripButtons tagged "SeekPanelButton" keep their look and only get an
        /// EnabledChanged hook.
        /// </summary>
        public static void SetTopMenu(List<Control> menustrips)
        {
            foreach (var item in menustrips)
            {
                // Only MenuStrip instances are handled; other controls in the list are ignored.
                if (item is MenuStrip)
                {
                    //Forcing custom renderer
                    ((MenuStrip)item).Renderer = new CustomToolStripMenuRenderer();
                    // Built before the renderer's first paint; the renderer builds its own font
                    // for text from the same settings.
                    Font newFontMenu = new Font(CurrentColorSettings.MenuTopFontFamily, CurrentColorSettings.MenuTopFontSize);
                    item.BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                    item.ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                    item.Font = newFontMenu;
                    //Toolstrips,contextmenustrips into menustrip and macrobuttons
                    if (item is ToolStrip)
                    {
                        item.BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                        item.ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                        item.Font = newFontMenu;
                        // Same walk as SetToolStripExs, so a change to the item rules there may
                        // need the same change here.
                        foreach (var i in ((ToolStrip)item).Items)
                        {
                            // Disk space viewer items and their children are skipped.
                            if (!(i is DiskSpaceStatusViewer) && !(i is ToolStripDiskSpaceStatusViewer))
                            {
                                ((ToolStripItem)i).BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                                ((ToolStripItem)i).ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                                ((ToolStripItem)i).Font = newFontMenu;
                                if (i is ToolStripMenuItem)
                                {
                                    ((ToolStripMenuItem)i).BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                                    ((ToolStripMenuItem)i).ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                                    ((ToolStripMenuItem)i).Font = newFontMenu;
                                }
                                // First-level icon drop-down buttons get icon size, icon color,
                                // foreground and font, but not BackColor, which was set through
                                // ToolStripItem just above.
                                if (i is IconDropDownButton)
                                {
                                    ((IconDropDownButton)i).ImageScaling = ToolStripItemImageScaling.None;
                                    ((IconDropDownButton)i).IconSize = CurrentColorSettings.MenuTopIconSize;
                                    ((IconDropDownButton)i).IconColor = Color.FromArgb(CurrentColorSettings.MenuTopIconColor);
                                    /////IMPORTANT
                                    ((IconDropDownButton)i).ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                                    ((IconDropDownButton)i).Font = newFontMenu;
                                }
                                // Each first-level IconToolStripButton is styled as a top-menu
                                // button unless it is tagged "SeekPanelButton".
                                if (i is IconToolStripButton)
                                {
                                    // Seek panel buttons get their colors only from
                                    // SetIconButtonsDisabledColors when Enabled changes; their
                                    // drop-down items below are still walked and styled.
                                    if (((IconToolStripButton)i).Tag != null && ((IconToolStripButton)i).Tag.ToString() == "SeekPanelButton")
                                    {
                                        //Set enabled event handler
                                        ((IconToolStripButton)i).EnabledChanged += iconControl_EnabledChanged;
                                    }
                                    else
                                    {
                                        ((IconToolStripButton) i).ImageScaling = ToolStripItemImageScaling.None;
                                        ((IconToolStripButton) i).IconSize = CurrentColorSettings.MenuTopIconSize;
                                        ((IconToolStripButton) i).IconColor = Color.FromArgb(CurrentColorSettings.MenuTopIconColor);
                                        ((IconToolStripButton) i).BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                                        ((IconToolStripButton) i).DropDown.BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                                        //IMPORTANT
                                        ((IconToolStripButton) i).ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                                        ((IconToolStripButton) i).Font = newFontMenu;
                                    }

                                    // Second level, with the same rules as in SetToolStripExs.
                                    foreach (var j in ((IconToolStripButton)i).DropDownItems)
                                    {
                                        if (j is IconDropDownButton)
                                        {
                                            ((IconDropDownButton)j).ImageScaling = ToolStripItemImageScaling.None;
                                            ((IconDropDownButton)j).IconSize = CurrentColorSettings.MenuTopIconSize;
                                            ((IconDropDownButton)j).IconColor = Color.FromArgb(CurrentColorSettings.MenuTopIconColor);
                                            ((IconDropDownButton)j).BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                                            ((IconDropDownButton)j).ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                                            ((IconDropDownButton)j).Font = newFontMenu;
                                        }
                                        if (j is IconToolStripButton)
                                        {
                                            ((IconToolStripButton)j).ImageScaling = ToolStripItemImageScaling.None;
                                            ((IconToolStripButton)j).IconSize = CurrentColorSettings.MenuTopIconSize;
                                            ((IconToolStripButton)j).IconColor = Color.FromArgb(CurrentColorSettings.MenuTopIconColor);
                                            ((IconToolStripButton)j).BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                                            ((IconToolStripButton)j).ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                                            ((IconToolStripButton)j).Font = newFontMenu;
                                            ////Naprednooo
                                            foreach (var k in ((IconToolStripButton)j).DropDownItems)
                                            {
                                                if (k is IconToolStripButton)
                                                {
                                                    ((IconToolStripButton)k).ImageScaling = ToolStripItemImageScaling.None;
                                                    ((IconToolStripButton)k).IconSize = CurrentColorSettings.MenuTopIconSize;
                                                    ((IconToolStripButton)k).IconColor = Color.FromArgb(CurrentColorSettings.MenuTopIconColor);
                                                    ((IconToolStripButton)k).BackColor = Color.FromArgb(CurrentColorSettings.ToolStripTopBackColor);
                                                    ((IconToolStripButton)k).ForeColor = Color.FromArgb(CurrentColorSettings.ToolStripTopForeColor);
                                                    ((IconToolStripButton)k).Font = newFontMenu;
                                                }
                                            }
                                            //Napredno kraaj
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets PropertyGrid background, foreground, font and ViewForeColor, the color of the
        /// property text in the grid area.
        /// </summary>
        private static void SetPropertyGrids(List<Control> propertygrids)
        {
            foreach (var item in propertygrids)
            {
                if (item is PropertyGrid)
                {
                    //PropertyGrid property grid 
                    ((PropertyGrid)item).BackColor = Color.FromArgb(CurrentColorSettings.PropertyGridBackColor);
                    ((PropertyGrid)item).ForeColor = Color.FromArgb(CurrentColorSettings.PropertyGridForeColor);
                    // Font family with PropertyGridTextSize as its size, in regular style.
                    var newFont = new Font(CurrentColorSettings.PropertyGridFontFamily, CurrentColorSettings.PropertyGridTextSize);
                    ((PropertyGrid)item).Font = newFont;
                    ((PropertyGrid)item).ViewForeColor = Color.FromArgb(CurrentColorSettings.PropertyGridForeColor);
                }
            }
        }
        /// <summary>
        /// Sets ListBox colors and a regular font built from the list box settings.
        /// </summary>
        private static void SetListBoxes(List<Control> listboxlist)
        {
            foreach (var item in listboxlist)
            {
                if (item is ListBox)
                {
                    //Listbox property grid
                    ((ListBox)item).BackColor = Color.FromArgb(CurrentColorSettings.ListBoxBackColor);
                    ((ListBox)item).ForeColor = Color.FromArgb(CurrentColorSettings.ListBoxForeColor);
                    var newFont = new Font(CurrentColorSettings.ListBoxFontFamily, CurrentColorSettings.ListBoxTextSize);
                    ((ListBox)item).Font = newFont;
                }
            }
        }
        /// <summary>
        /// Sets ListView colors and a regular font built from the list view settings; the parameter
        /// name says listboxlist, but the filter is ListView.
        /// </summary>
        private static void SetListViews(List<Control> listboxlist)
        {
            foreach (var item in listboxlist)
            {
                if (item is ListView)
                {
                    ((ListView)item).BackColor = Color.FromArgb(CurrentColorSettings.ListViewBackColor);
                    ((ListView)item).ForeColor = Color.FromArgb(CurrentColorSettings.ListViewForeColor);
                    var newFont = new Font(CurrentColorSettings.ListViewFontFamily, CurrentColorSettings.ListViewTextSize);
                    ((ListView)item).Font = newFont;
                }
            }
        }
        /// <summary>
        /// Untagged TextBoxes lose their border and get a minimum height, and keep the default
        /// colors from SetControlsDefaultColors; tagged TextBoxes other than "ResultTextBox" get
        /// the text box colors. Both get the text box font.
        /// </summary>
        private static void SetTextBoxes(List<Control> textboxes)
        {
            foreach (var item in textboxes)
            {
                // Any exception is shown in a message box and the loop goes on with the next
                // control.
                try
                {
                    // Multiline is on only while MinimumSize is set and is turned off again after
                    // the font change.
                    if (item is TextBox && ((TextBox)item).Tag == null)
                    {
                        ((TextBox)item).BorderStyle = BorderStyle.None;
                        ((TextBox)item).Multiline = true;
                        // Measures with the font the box has before the change below; for empty
                        // text MeasureText gives Size.Empty, so the minimum height becomes 1.
                        var size = TextRenderer.MeasureText(((TextBox)item).Text, ((TextBox)item).Font, Size.Empty, TextFormatFlags.TextBoxControl);
                        ((TextBox)item).MinimumSize = new Size(0, size.Height + 1);
                        // The new font can be taller or shorter than the one measured above.
                        var newFont = new Font(CurrentColorSettings.TextBoxFontFamily, CurrentColorSettings.TextBoxTextSize);
                        ((TextBox)item).Font = newFont;
                        ((TextBox)item).Multiline = false;
                    }
                    else if (item.Tag.ToString() != "ResultTextBox")
                    {
                        ((TextBox)item).BackColor = Color.FromArgb(CurrentColorSettings.TextBoxBackColor);
                        ((TextBox)item).ForeColor = Color.FromArgb(CurrentColorSettings.TextBoxForeColor);
                        var newFont = new Font(CurrentColorSettings.TextBoxFontFamily, CurrentColorSettings.TextBoxTextSize);
                        ((TextBox)item).Font = newFont;
                    }
                }
                catch (Exception ex)
                {
                    // Shows the full exception text, stack trace included, to the user.
                    MessageBox.Show(ex.ToString());
                }
            }
        }
        /// <summary>
        /// Styles only RichTextBoxes whose Tag is null; tagged ones are left unchanged here and
        /// keep the default colors.
        /// </summary>
        private static void SetRichTextBoxes(List<Control> textboxes)
        {
            foreach (var item in textboxes)
            {
                try
                {
                    // The Tag null test is what selects the box; this method has no branch for
                    // tagged boxes.
                    if (item is RichTextBox && ((RichTextBox)item).Tag == null)
                    {
                        ((RichTextBox)item).BorderStyle = BorderStyle.None;
                        ((RichTextBox)item).Multiline = true;
                        // Measured with the font in place before the change, as for TextBoxes;
                        // empty text gives a minimum height of 1.
                        var size = TextRenderer.MeasureText(((RichTextBox)item).Text, ((RichTextBox)item).Font, Size.Empty, TextFormatFlags.TextBoxControl);
                        ((RichTextBox)item).MinimumSize = new Size(0, size.Height + 1);
                        ((RichTextBox)item).Multiline = false;
                        ((RichTextBox)item).BackColor = Color.FromArgb(CurrentColorSettings.TextBoxBackColor);
                        ((RichTextBox)item).ForeColor = Color.FromArgb(CurrentColorSettings.TextBoxForeColor);
                        // Uses the label font family with the text box size.
                        var newFont = new Font(CurrentColorSettings.LabelFontFamily, CurrentColorSettings.TextBoxTextSize);
                        ((RichTextBox)item).Font = newFont;
                    }
                }
                catch (Exception ex)
                {
                    // Errors are shown and the loop goes on with the next control.
                    MessageBox.Show(ex.ToString());
                }
            }
        }
        /// <summary>
        /// Sets the back and fore colors of the row template's default cell style; no other part of
        /// the grid is themed here.
        /// </summary>
        private static void SetDataGrids(List<Control> datagrids)
        {
            foreach (var item in datagrids)
            {
                if (item is DataGridView)
                {
                    // RowTemplate returns the grid's template row, so changing its style changes
                    // the template itself.
                    var rowTemplate = ((DataGridView)item).RowTemplate;
                    rowTemplate.DefaultCellStyle.BackColor = Color.FromArgb(CurrentColorSettings.DataGridCellBackColor);
                    rowTemplate.DefaultCellStyle.ForeColor = Color.FromArgb(CurrentColorSettings.DataGridCellForeColor);
                }
            }
        }
        /// <summary>
        /// Runs the whole form styling in a fixed order. Default colors go on every control first,
        /// then each block filters ControlList by type or Tag, styles the matches and removes them.
        /// A control matching several filters is styled only by the first block that removes it, so
        /// moving a block changes which styling a control gets.
        /// </summary>
        public static void UpdateFormColorSettingParameters(Form form)
        {
            // GetAllControls adds nested controls more than once, so duplicates are removed before
            // any pass runs.
            ControlList = ControlList.Distinct().ToList();
            // Reads the form's Handle, which creates the window handle if it does not exist yet.
            if (CurrentColorSettings.UseDarkTitleBar)
            {
                DarkTitleBarClass.UseImmersiveDarkMode(form.Handle, true);
            }
            else
            {
                DarkTitleBarClass.UseImmersiveDarkMode(form.Handle, false);
            }
            // Every control gets the default colors before the type passes, so a type with no pass
            // keeps them.
            SetControlsDefaultColors(ControlList, CurrentColorSettings);
            {
                // Group boxes are styled first and get the border Paint handler.
                var groupboxes = ControlList.Where(c => c is GroupBox).ToList();
                SetGroupBoxes(groupboxes);
                RemoveFromControllist(groupboxes);
            }
            {
                // Tagged means a non-null Tag whose text is not empty; these buttons run before
                // the untagged pass and are removed, so that pass never sees them.
                var iconbuttons = ControlList.Where(c => c is IconButton && ((IconButton)c).Tag != null
                                                                          && !string.IsNullOrEmpty((((IconButton)c).Tag).ToString())).ToList();
                SetIconButtonsTagged(iconbuttons);
                RemoveFromControllist(iconbuttons); ;
            }
            {
                // Matches IconButtons with no Tag and also any control whose Tag prints as an
                // empty string; SetIconButtonsUntagged styles only the IconButtons with a null
                // Tag.
                var iconbuttons = ControlList.Where(c => (c is IconButton && c.Tag == null) || (c.Tag != null && c.Tag.ToString() == string.Empty)).ToList();
                SetIconButtonsUntagged(iconbuttons);
                RemoveFromControllist(iconbuttons);
            }
            {
                // Both checkbox types with a non-empty Tag go to the tagged checkbox pass.
                var checkboxes = ControlList.Where(c => (c is IconCheckBox || c is IconStandardCheckBox) && c.Tag != null
                                                                          && !string.IsNullOrEmpty(c.Tag.ToString())).ToList();
                SetIconCheckBoxesTagged(checkboxes);
                RemoveFromControllist(checkboxes);
            }
            {
                // Untagged checkboxes of both types, plus any control with an empty-text Tag, are
                // passed on and removed.
                var iconbuttons = ControlList.Where(c => ((c is IconCheckBox || c is IconStandardCheckBox) && c.Tag == null) || (c.Tag != null && c.Tag.ToString() == string.Empty)).ToList();
                SetIconCheckBoxesUntagged(iconbuttons);
                RemoveFromControllist(iconbuttons);
            }
            {
                // Collapsible side-menu groups are styled and removed.
                var collpasiblegroups = ControlList.Where(c => (c is CollapsibleGroupControl)).ToList();
                SetSideMenuMain(collpasiblegroups);
                RemoveFromControllist(collpasiblegroups);
            }
            {
                // Only SplitContainers whose Name contains "main" in any letter case get the side
                // menu width.
                var mainsplittcontainers = ControlList.Where(c => c is SplitContainer && c.Name.ToLower().Contains("main")).ToList();
                SetSideMenuWidth(mainsplittcontainers);
                RemoveFromControllist(mainsplittcontainers);
            }
            {
                // Tab controls are only repainted and not removed, so they stay in ControlList
                // after the passes.
                var tabcontrols = ControlList.Where(c => (c is EnhancedTabControl)).ToList();
                SetTabControls(tabcontrols);
            }
            {
                // Tree views are styled node by node and removed.
                var treeviews = ControlList.Where(c => c is TreeView).ToList();
                SetTreeViews(treeviews);
                RemoveFromControllist(treeviews);
            }
            {
                var listboxlist = ControlList.Where(c => c is ListBox).ToList();
                SetListBoxes(listboxlist);
                RemoveFromControllist(listboxlist);
            }

            {
                var listboxlist = ControlList.Where(c => c is PropertyGrid).ToList();
                SetPropertyGrids(listboxlist);
                RemoveFromControllist(listboxlist);
            }
            {
                var listviewlist = ControlList.Where(c => c is ListView).ToList();
                SetListViews(listviewlist);
                RemoveFromControllist(listviewlist);
            }
            {
                // Menu strips get the custom renderer; they are removed before the ToolStripEx
                // pass runs.
                var listboxlist = ControlList.Where(c => c is MenuStrip).ToList();
                SetTopMenu(listboxlist);
                RemoveFromControllist(listboxlist);
            }
            {
                // ToolStripEx strips still left in the list are styled next.
                var toolstrips = ControlList.Where(c => c is ToolStripEx).ToList();
                SetToolStripExs(toolstrips);
                RemoveFromControllist(toolstrips);
            }
            {
                // TextBoxes run before RichTextBoxes; each pass filters on its own type.
                var textboxes = ControlList.Where(c => c is TextBox).ToList();
                SetTextBoxes(textboxes);
                RemoveFromControllist(textboxes);
            }
            {
                var textboxes = ControlList.Where(c => c is RichTextBox).ToList();
                SetRichTextBoxes(textboxes);
                RemoveFromControllist(textboxes);
            }
            {
                var combos = ControlList.Where(c => c is ComboBox).ToList();
                SetComboBoxes(combos);
                RemoveFromControllist(combos);
            }
            {
                var nuds = ControlList.Where(c => c is NumericUpDown).ToList();
                SetNumericUpDowns(nuds);
                RemoveFromControllist(nuds);
            }
            {
                var puds = ControlList.Where(c => c is NumericPairUpDown).ToList();
                SetNumericPairUpDowns(puds);
                RemoveFromControllist(puds);
            }
            {
                var datagrids = ControlList.Where(c => c is DataGridView).ToList();
                SetDataGrids(datagrids);
                RemoveFromControllist(datagrids);
            }
            {
                // Labels get the label settings late in the order, after the input controls.
                var labels = ControlList.Where(c => c is Label).ToList();
                SetLabels(labels);
                RemoveFromControllist(labels);
            }
            {
                var labels = ControlList.Where(c => c is StatusStrip).ToList();
                SetStatusLabels(labels);
                RemoveFromControllist(labels);
            }
            {
                // SetCheckBoxes skips IconCheckBox, so only other CheckBox controls still in the
                // list are restyled.
                var checkboxes = ControlList.Where(c => c is CheckBox).ToList();
                SetCheckBoxes(checkboxes);
                RemoveFromControllist(checkboxes);
            }
            {
                var splitters = ControlList.Where(c => c is Splitter).ToList();
                SetSplitters(splitters);
                RemoveFromControllist(splitters);
            }
            {
                // Radio buttons form the last pass; whatever is left in ControlList afterwards
                // keeps only the default colors.
                var radios = ControlList.Where(c => c is RadioButton).ToList();
                SetRadioButtons(radios);
                RemoveFromControllist(radios);
            }
        }
        /// <summary>
        /// Redraws each tab control so its painting picks up the current settings; nothing else is
        /// changed.
        /// </summary>
        private static void SetTabControls(List<Control> tabcontrols)
        {
            foreach (var item in tabcontrols)
            {
                // Refresh already invalidates and updates, so together these force a synchronous
                // repaint of the control and its children.
                item.Invalidate();
                item.Update();
                item.Refresh();      
            }
        }
        /// <summary>
        /// NumericPairUpDown controls get the numeric up-down colors and font, the same values as
        /// NumericUpDown.
        /// </summary>
        private static void SetNumericPairUpDowns(List<Control> puds)
        {
            foreach (var item in puds)
            {
                if (item is NumericPairUpDown)
                {
                    var newFont1 = new Font(CurrentColorSettings.NumericUpDownFontFamily, CurrentColorSettings.NumericUpDownFontSize);
                    item.BackColor = Color.FromArgb(CurrentColorSettings.NumericUpDownBackColor);
                    item.ForeColor = Color.FromArgb(CurrentColorSettings.NumericUpDownForeColor);
                    item.Font = newFont1;
                }
            }
        }
        /// <summary>
        /// Sets NumericUpDown colors and a regular font from the numeric settings.
        /// </summary>
        private static void SetNumericUpDowns(List<Control> nuds)
        {
            foreach (var item in nuds)
            {
                if (item is NumericUpDown)
                {
                    var newFont1 = new Font(CurrentColorSettings.NumericUpDownFontFamily, CurrentColorSettings.NumericUpDownFontSize);
                    ((NumericUpDown)item).BackColor = Color.FromArgb(CurrentColorSettings.NumericUpDownBackColor);
                    ((NumericUpDown)item).ForeColor = Color.FromArgb(CurrentColorSettings.NumericUpDownForeColor);
                    ((NumericUpDown)item).Font = newFont1;
                }
            }
        }
        /// <summary>
        /// Group boxes get colors and font and the border-drawing Paint handler, attached once
        /// through the remove-then-add pair.
        /// </summary>
        private static void SetGroupBoxes(List<Control> groupboxes)
        {
            foreach (var item in groupboxes)
            {
                if (item is GroupBox)
                {
                    var newFont1 = new Font(CurrentColorSettings.GroupBoxFontFamily, CurrentColorSettings.GroupBoxTextSize);
                    item.BackColor = Color.FromArgb(CurrentColorSettings.GroupBoxBackColor);
                    item.ForeColor = Color.FromArgb(CurrentColorSettings.GroupBoxForeColor);
                    item.Font = newFont1;
                    // Removing before adding keeps a single OnGroupBoxPaint handler across
                    // repeated theme applications.
                    item.Paint -= OnGroupBoxPaint;
                    item.Paint += OnGroupBoxPaint;
                }
            }
        }
        /// <summary>
        /// Splitters get the splitter color, a height of 1 pixel and zero padding and margin.
        /// </summary>
        private static void SetSplitters(List<Control> splitters)
        {
            foreach (var item in splitters)
            {
                if (item is Splitter)
                {
                    var newpadding = new Padding(0, 0, 0, 0);
                    item.BackColor = Color.FromArgb(CurrentColorSettings.SplitterColor);
                    // Only the height is forced; the width is left to the splitter's own layout.
                    item.Height = 1;
                    item.Padding = newpadding;
                    item.Margin = newpadding;
                }
            }
        }
        /// <summary>
        /// Draws a one-pixel border around the group box's display rectangle in the group box
        /// border color, or in gray when no theme is set.
        /// </summary>
        private static void OnGroupBoxPaint(object sender, PaintEventArgs e)
        {
            // The null check lets the handler keep drawing if CurrentColorSettings becomes null
            // after the handler was attached.
            Pen borderPen = new Pen(new SolidBrush(CurrentColorSettings != null ? Color.FromArgb(CurrentColorSettings.GroupBoxBorderColor) : Color.Gray));
            borderPen.Width = 1;
            borderPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            // The sender must be a GroupBox; this handler is attached only in SetGroupBoxes.
            var borderRect = (sender as GroupBox).DisplayRectangle;
            // DrawRectangle covers width plus one pixels, so shrinking by 2 keeps the right and
            // bottom edges inside the area; a 200x100 rectangle becomes 198x98.
            borderRect.Height -= 2;
            borderRect.Width -= 2;
            e.Graphics.DrawRectangle(borderPen, borderRect);
        }
        /// <summary>
        /// Sets colors and font on plain CheckBox controls; IconCheckBox is excluded because its
        /// own passes style it.
        /// </summary>
        private static void SetCheckBoxes(List<Control> checkboxes)
        {
            foreach (var item in checkboxes)
            {
                // IconStandardCheckBox is not excluded by this test.
                if (item is CheckBox && !(item is IconCheckBox))
                {
                    var newFont1 = new Font(CurrentColorSettings.CheckBoxFontFamily, CurrentColorSettings.CheckBoxTextSize);
                    item.BackColor = Color.FromArgb(CurrentColorSettings.CheckBoxBackColor);
                    item.ForeColor = Color.FromArgb(CurrentColorSettings.CheckBoxForeColor);
                    item.Font = newFont1;
                }
            }
        }
        /// <summary>
        /// Sets label colors and a regular font from the label settings on every Label in the list.
        /// </summary>
        private static void SetLabels(List<Control> labels)
        {
            foreach (var item in labels)
            {
                if (item is Label)
                {
                    var newFont1 = new Font(CurrentColorSettings.LabelFontFamily, CurrentColorSettings.LabelTextSize);
                    item.BackColor = Color.FromArgb(CurrentColorSettings.LabelBackColor);
                    item.ForeColor = Color.FromArgb(CurrentColorSettings.LabelForeColor);
                    item.Font = newFont1;
                }
            }
        }
        /// <summary>
        /// Sets RadioButton colors and font from the radio button settings.
        /// </summary>
        private static void SetRadioButtons(List<Control> radios)
        {
            foreach (var item in radios)
            {
                if (item is RadioButton)
                {
                    var newFont1 = new Font(CurrentColorSettings.RadioButtonFontFamily, CurrentColorSettings.RadioButtonTextSize);
                    item.BackColor = Color.FromArgb(CurrentColorSettings.RadioButtonBackColor);
                    item.ForeColor = Color.FromArgb(CurrentColorSettings.RadioButtonForeColor);
                    item.Font = newFont1;
                }
            }
        }
        /// <summary>
        /// Sets ComboBox colors and font from the combo box settings.
        /// </summary>
        private static void SetComboBoxes(List<Control> combos)
        {
            foreach (var item in combos)
            {
                if (item is ComboBox)
                {
                    var newFont1 = new Font(CurrentColorSettings.ComboBoxFontFamily, CurrentColorSettings.ComboBoxTextSize);
                    item.BackColor = Color.FromArgb(CurrentColorSettings.ComboBoxBackColor);
                    item.ForeColor = Color.FromArgb(CurrentColorSettings.ComboBoxForeColor);
                    item.Font = newFont1;
                }
            }
        }
        /// <summary>
        /// Status strips use the label settings for their colors and font.
        /// </summary>
        private static void SetStatusLabels(List<Control> labels)
        {
            foreach (var item in labels)
            {
                if (item is StatusStrip)
                {
                    var newFont1 = new Font(CurrentColorSettings.LabelFontFamily, CurrentColorSettings.LabelTextSize);
                    item.BackColor = Color.FromArgb(CurrentColorSettings.LabelBackColor);
                    item.ForeColor = Color.FromArgb(CurrentColorSettings.LabelForeColor);
                    item.Font = newFont1;
                }
            }
        }

        /// <summary>
        /// Restyles a single control and the controls in ControlList without removing anything from
        /// it. It runs both the untagged and the tagged icon passes over the same list, since each
        /// pass filters inside, and has fewer passes than the form method: no group boxes, tab
        /// controls, combo boxes, numeric controls, checkboxes, splitters, radio buttons or status
        /// strips, and no title bar change.
        /// </summary>
        public static void UpdateControlColorSettingParameters(Control control)
        {
            // The control itself gets default colors directly, because SetControlColorSettings
            // builds ControlList from its children only.
            control.BackColor = Color.FromArgb(CurrentColorSettings.ControlDefaultBackground);
            control.ForeColor = Color.FromArgb(CurrentColorSettings.ControlDefaultForeground);
            // Default colors first; the type passes below then override them.
            SetControlsDefaultColors(ControlList, CurrentColorSettings);
            //ICONBUTTONS MAIN FORM
            {
                // All IconButtons go to both passes; the untagged pass takes those with a null Tag
                // and the tagged pass the rest.
                var iconbuttons = ControlList.Where(c => c is IconButton).ToList();
                SetIconButtonsUntagged(iconbuttons);
                SetIconButtonsTagged(iconbuttons);
            }
            {
                // Both checkbox types go to both checkbox passes, which pick their own subsets.
                var iconbuttons = ControlList.Where(c => c is IconCheckBox||c is IconStandardCheckBox).ToList();
                SetIconCheckBoxesUntagged(iconbuttons);
                SetIconCheckBoxesTagged(iconbuttons);
            }
            {
                var collpasiblegroups = ControlList.Where(c => (c is CollapsibleGroupControl)).ToList();
                SetSideMenuMain(collpasiblegroups);
            }
            {
                var mainsplittcontainers = ControlList.Where(c => c is SplitContainer && c.Name.ToLower().Contains("main")).ToList();
                SetSideMenuWidth(mainsplittcontainers);
            }
            {
                var treeviews = ControlList.Where(c => c is TreeView).ToList();
                SetTreeViews(treeviews);
            }
            {
                var listboxlist = ControlList.Where(c => c is ListBox).ToList();
                SetListBoxes(listboxlist);
            }
            {
                var listboxlist = ControlList.Where(c => c is PropertyGrid).ToList();
                SetPropertyGrids(listboxlist);
            }
            {
                var listboxlist = ControlList.Where(c => c is ListView).ToList();
                SetListViews(listboxlist);
            }
            {
                var listboxlist = ControlList.Where(c => c is MenuStrip).ToList();
                SetTopMenu(listboxlist);
            }
            {
                var toolstrips = ControlList.Where(c => c is ToolStripEx).ToList();
                SetToolStripExs(toolstrips);
            }
            {
                var textboxes = ControlList.Where(c => c is TextBox).ToList();
                SetTextBoxes(textboxes);
            }
            {
                var textboxes = ControlList.Where(c => c is RichTextBox).ToList();
                SetRichTextBoxes(textboxes);
            }
            {
                var datagrids = ControlList.Where(c => c is DataGridView).ToList();
                SetDataGrids(datagrids);
            }
            {
                var labels = ControlList.Where(c => c is Label).ToList();
                SetLabels(labels);
            }
        }
        /// <summary>
        /// Set form color Factory settings to form
        /// </summary>
        public static void SetFormColorSettings(Form form)
        {
            // InvokeIfRequired wraps the work so all control access happens through that call,
            // whichever thread calls this method.
            form.InvokeIfRequired(() =>
            {
                // Starts a new ControlList, so controls from a previously styled form are not
                // carried over.
                ControlList = new List<Control>();
                if (form.Controls.Count > 0)
                {
                    for (int i = 0; i < form.Controls.Count; i++)
                    {
                        // Each top-level control and everything below it is added to the same
                        // list.
                        ControlList = GetAllControls(form.Controls[i], ControlList);
                    }
                }
                // Removes the duplicates GetAllControls produces before the list is used.
                ControlList = ControlList.Distinct().ToList();
                // For a ColorSetupForm, or when the locator holds no settings, the existing theme
                // list is kept.
                if (!(form is ColorSetupForm) && SettingsLocator.Instance._current.Count > 0)
                {
                    CurrentColorSettingsList = SettingsLocator.Instance.GetSettings<EvraRen.Domain.DataTypes.Settings.SystemSettings>().ColorSettingsParametersList;
                }
                // Built-in themes are added only when no themes are known; three assembly titles
                // are checked in order and the first one found decides which three themes are
                // added. If none of them is loaded, the list stays empty.
                if (CurrentColorSettingsList.Count == 0)
                {
                    // IsLibraryUsed only finds assemblies already loaded into the AppDomain at
                    // this point.
                    if (IsLibraryUsed("Licensing.EvraRen"))
                    {
                        CurrentColorSettingsList.Add(EvraRen.Domain.DataTypes.Settings.Themes.MercuryColorThemeLight.GetSettings());
                        CurrentColorSettingsList.Add(EvraRen.Domain.DataTypes.Settings.Themes.MercuryColorThemeDark.GetSettings());
                        CurrentColorSettingsList.Add(EvraRen.Domain.DataTypes.Settings.Themes.MercuryColorThemeCustom.GetSettings());
                    }
                    else if (IsLibraryUsed("Licensing.TELREZA"))
                    {
                        CurrentColorSettingsList.Add(EvraRen.Domain.DataTypes.Settings.Themes.TelrezaColorThemeLight.GetSettings());
                        CurrentColorSettingsList.Add(EvraRen.Domain.DataTypes.Settings.Themes.MercuryColorThemeDark.GetSettings());
                        CurrentColorSettingsList.Add(EvraRen.Domain.DataTypes.Settings.Themes.MercuryColorThemeCustom.GetSettings());
                    }
                    else if (IsLibraryUsed("Licensing.Elnetec"))
                    {
                        CurrentColorSettingsList.Add(EvraRen.Domain.DataTypes.Settings.Themes.MercuryColorThemeLight.GetSettings());
                        CurrentColorSettingsList.Add(EvraRen.Domain.DataTypes.Settings.Themes.MercuryColorThemeDark.GetSettings());
                        CurrentColorSettingsList.Add(EvraRen.Domain.DataTypes.Settings.Themes.MercuryColorThemeCustom.GetSettings());
                    }
                }
                // SingleOrDefault throws InvalidOperationException if more than one theme has
                // IsDefaultTheme set; with [Light (default), Dark] it returns Light.
                CurrentColorSettings = CurrentColorSettingsList.Where(c => c.IsDefaultTheme == true).SingleOrDefault();
                // With no default theme the first theme is used; an empty list gives null.
                if (CurrentColorSettings == null)
                {
                    CurrentColorSettings = CurrentColorSettingsList.FirstOrDefault();
                }
                // When no theme could be chosen, the form is left as it is.
                if (CurrentColorSettings != null)
                {
                    UpdateFormColorSettingParameters(form);
                }
            });
        }
        /// <summary>
        /// Restyles one control's subtree with the theme already chosen; it refreshes the theme
        /// list but does not pick a theme again, so nothing happens before SetFormColorSettings has
        /// set one.
        /// </summary>
        public static void SetControlColorSettings(Control control)
        {
            control.InvokeIfRequired(() =>
            {
                // Replaces ControlList with this control's descendants, so a form styled earlier
                // is no longer in the list.
                ControlList = new List<Control>();
                if (control.Controls.Count > 0)
                {
                    for (int i = 0; i < control.Controls.Count; i++)
                    {
                        ControlList = GetAllControls(control.Controls[i], ControlList);
                    }
                }
                ControlList = ControlList.Distinct().ToList();
                // Only refreshes the list; CurrentColorSettings stays the object chosen earlier.
                if (SettingsLocator.Instance._current.Count > 0)
                {
                    CurrentColorSettingsList = SettingsLocator.Instance.GetSettings<EvraRen.Domain.DataTypes.Settings.SystemSettings>().ColorSettingsParametersList;
                }
                // With no theme chosen yet, the control is not touched.
                if (CurrentColorSettings != null)
                {
                    UpdateControlColorSettingParameters(control);
                }
            });
        }
        /// <summary>
        /// Returns true when any loaded assembly has an AssemblyTitle attribute exactly equal to
        /// the given text, using ordinal, case-sensitive comparison.
        /// </summary>
        public static bool IsLibraryUsed(string assemblyTitle)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Assemblies without a title attribute give null and are skipped.
                var attr = asm.GetCustomAttribute<System.Reflection.AssemblyTitleAttribute>();
                if (attr != null && attr.Title == assemblyTitle)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Sets the flat border width only on IconButton; other controls are ignored.
        /// </summary>
        public static void SetIconButtonBorderSize(Control con, int borderSize)
        {
            if (con is IconButton)
            {
                ((IconButton)con).FlatAppearance.BorderSize = borderSize;
            }
        }
        /// <summary>
        /// Adds the container and, recursively, all its descendants to controlList and returns the
        /// same list. Each child is added once inside its recursive call and once again after it,
        /// so a panel holding one button gives [panel, button, button] and callers must remove
        /// duplicates.
        /// </summary>
        public static List<Control> GetAllControls(Control container, List<Control> controlList)
        {
            // The container itself is added, so the top-level controls passed in by the callers
            // are in the list too.
            controlList.Add(container);
            foreach (Control item in container.Controls)
            {
                ColorSetupFactory.GetAllControls(item, controlList);
                // The second Add of the same child, which makes the callers' Distinct necessary.
                controlList.Add(item);
            }
            return controlList;
        }
        /// <summary>
        /// Sets an icon control's colors for its current Enabled state, chosen by control type and
        /// Tag. Tags not named below keep their colors, "PlayerButton" is always skipped, and
        /// IconToolStripButtons are handled only when tagged "SeekPanelButton".
        /// </summary>
        private static void SetIconButtonsDisabledColors(object sender)
        {
            if (sender is IconButton)
            {
                if (!((IconButton)sender).Enabled)
                {
                    // A Tag of "PlayerButton" skips every tagged branch, so player buttons keep
                    // their colors in both states.
                    if (((IconButton)sender).Tag != null && ((IconButton)sender).Tag.ToString() != "PlayerButton")
                    {
                        if (((IconButton)sender).Tag.ToString() == "CanvasButton")
                        {
                            ((IconButton)sender).BackColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonBackgroundColorDisabled);
                            ((IconButton)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColorDisabled);
                        }
                        if (((IconButton)sender).Tag.ToString() == "GraphButton")
                        {
                            ((IconButton)sender).BackColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonBackgroundColorDisabled);
                            ((IconButton)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColorDisabled);
                        }
                        if (((IconButton)sender).Tag.ToString() == "SideSubMenu")
                        {
                            ((IconButton)sender).BackColor = Color.FromArgb(CurrentColorSettings.MenuSideSubBackColorDisabled);
                            ((IconButton)sender).IconColor = Color.FromArgb(CurrentColorSettings.MenuSideSubForeColorDisabled);
                            ((IconButton)sender).ForeColor = Color.FromArgb(CurrentColorSettings.MenuSideSubForeColorDisabled);
                        }
                        if (((IconButton)sender).Tag.ToString() == "MeasurementPanelButton")
                        {
                            ((IconButton)sender).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColorDisabled);
                            ((IconButton)sender).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorDisabled);
                            ((IconButton)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColorDisabled);
                        }

                    }
                    // Untagged buttons switch between the general disabled and normal icon button
                    // colors.
                    if (((IconButton)sender).Tag == null)
                    {
                        ((IconButton)sender).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColorDisabled);
                        ((IconButton)sender).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorDisabled);
                        ((IconButton)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColorDisabled);
                    }
                }
                else
                {
                    if (((IconButton)sender).Tag != null && ((IconButton)sender).Tag.ToString() != "PlayerButton")
                    {
                        if (((IconButton)sender).Tag.ToString() == "CanvasButton")
                        {
                            ((IconButton)sender).BackColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonBackgroundColor);
                            ((IconButton)sender).IconColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonIconColor);
                        }
                        if (((IconButton)sender).Tag.ToString() == "GraphButton")
                        {
                            ((IconButton)sender).BackColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonBackgroundColor);
                            ((IconButton)sender).IconColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonIconColor);
                        }
                        if (((IconButton)sender).Tag.ToString() == "SideSubMenu")
                        {
                            ((IconButton)sender).BackColor = Color.FromArgb(CurrentColorSettings.MenuSideSubBackColor);
                            ((IconButton)sender).IconColor = Color.FromArgb(CurrentColorSettings.MenuSideSubIconColor);
                        }
                        if (((IconButton)sender).Tag.ToString() == "MeasurementPanelButton")
                        {
                            ((IconButton)sender).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor);
                            ((IconButton)sender).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                            ((IconButton)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColor);
                        }
                    }
                    if (((IconButton)sender).Tag == null)
                    {
                        ((IconButton)sender).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor);
                        ((IconButton)sender).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                        ((IconButton)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColor);
                    }
                }
            }
            // IconCheckBox follows the same pattern, but "MeasurementPanelButton" is also skipped,
            // and side submenu checkboxes get DisabledTextColor as well when disabled.
            if (sender is IconCheckBox)
            {
                if (!((IconCheckBox)sender).Enabled)
                {
                    // The Tag checks do not short-circuit between roles, but each Tag can match
                    // only one role string.
                    if (((IconCheckBox)sender).Tag != null && ((IconCheckBox)sender).Tag.ToString() != "MeasurementPanelButton" && ((IconCheckBox)sender).Tag.ToString() != "PlayerButton")
                    {
                        if (((IconCheckBox)sender).Tag.ToString() == "CanvasButton")
                        {
                            ((IconCheckBox)sender).BackColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonBackgroundColorDisabled);
                            ((IconCheckBox)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColorDisabled);
                        }
                        if (((IconCheckBox)sender).Tag.ToString() == "GraphButton")
                        {
                            ((IconCheckBox)sender).BackColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonBackgroundColorDisabled);
                            ((IconCheckBox)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColorDisabled);
                        }
                        // DisabledTextColor is set along with ForeColor, so the disabled text
                        // color follows the theme.
                        if (((IconCheckBox)sender).Tag.ToString() == "SideSubMenu")
                        {
                            ((IconCheckBox)sender).DisabledTextColor = Color.FromArgb(CurrentColorSettings.MenuSideSubForeColorDisabled);
                            ((IconCheckBox)sender).ForeColor = Color.FromArgb(CurrentColorSettings.MenuSideSubForeColorDisabled);
                            ((IconCheckBox)sender).BackColor = Color.FromArgb(CurrentColorSettings.MenuSideSubBackColorDisabled);
                            ((IconCheckBox)sender).IconColor = Color.FromArgb(CurrentColorSettings.MenuSideSubForeColorDisabled);
                        }

                    }
                    if (((IconCheckBox)sender).Tag == null)
                    {
                        ((IconCheckBox)sender).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColorDisabled);
                        ((IconCheckBox)sender).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorDisabled);
                        ((IconCheckBox)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColorDisabled);
                    }
                }
                else
                {
                    if (((IconCheckBox)sender).Tag != null && ((IconCheckBox)sender).Tag.ToString() != "MeasurementPanelButton" && ((IconCheckBox)sender).Tag.ToString() != "PlayerButton")
                    {
                        if (((IconCheckBox)sender).Tag.ToString() == "CanvasButton")
                        {
                            ((IconCheckBox)sender).BackColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonBackgroundColor);
                            ((IconCheckBox)sender).IconColor = Color.FromArgb(CurrentColorSettings.CanvasIconButtonIconColor);
                        }
                        if (((IconCheckBox)sender).Tag.ToString() == "GraphButton")
                        {
                            ((IconCheckBox)sender).BackColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonBackgroundColor);
                            ((IconCheckBox)sender).IconColor = Color.FromArgb(CurrentColorSettings.GraphIconButtonIconColor);
                        }
                        if (((IconCheckBox)sender).Tag.ToString() == "SideSubMenu")
                        {
                            ((IconCheckBox)sender).ForeColor = Color.FromArgb(CurrentColorSettings.MenuSideSubForeColor);
                            ((IconCheckBox)sender).BackColor = Color.FromArgb(CurrentColorSettings.MenuSideSubBackColor);
                            ((IconCheckBox)sender).IconColor = Color.FromArgb(CurrentColorSettings.MenuSideSubIconColor);
                        }
                    }
                    if (((IconCheckBox)sender).Tag == null)
                    {
                        ((IconCheckBox)sender).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor);
                        ((IconCheckBox)sender).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                        ((IconCheckBox)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColor);
                    }
                }
            }
            // Standard checkboxes use the general icon button palette for any Tag except the two
            // skipped ones, and for no Tag.
            if (sender is IconStandardCheckBox)
            {
                if (!((IconStandardCheckBox)sender).Enabled)
                {
                    if (((IconStandardCheckBox)sender).Tag != null && ((IconStandardCheckBox)sender).Tag.ToString() != "MeasurementPanelButton" && ((IconStandardCheckBox)sender).Tag.ToString() != "PlayerButton")
                    {
                        ((IconStandardCheckBox)sender).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColorDisabled);
                        ((IconStandardCheckBox)sender).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorDisabled);
                        ((IconStandardCheckBox)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColorDisabled);
                    }
                    if (((IconStandardCheckBox)sender).Tag == null)
                    {
                        ((IconStandardCheckBox)sender).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColorDisabled);
                        ((IconStandardCheckBox)sender).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorDisabled);
                        ((IconStandardCheckBox)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColorDisabled);
                    }
                }
                else
                {
                    if (((IconStandardCheckBox)sender).Tag != null && ((IconStandardCheckBox)sender).Tag.ToString() != "MeasurementPanelButton" && ((IconStandardCheckBox)sender).Tag.ToString() != "PlayerButton")
                    {
                        ((IconStandardCheckBox)sender).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor);
                        ((IconStandardCheckBox)sender).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                        ((IconStandardCheckBox)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColor);
                    }
                    if (((IconStandardCheckBox)sender).Tag == null)
                    {
                        ((IconStandardCheckBox)sender).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor);
                        ((IconStandardCheckBox)sender).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                        ((IconStandardCheckBox)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColor);
                    }
                }
            }
            // Only toolstrip buttons tagged "SeekPanelButton" change here; other
            // IconToolStripButtons pass through unchanged.
            if (sender is IconToolStripButton)//Only for MEASURE TOOLBAR SEEK
            {
                if (!((IconToolStripButton)sender).Enabled)
                {
                    if (((IconToolStripButton)sender).Tag != null && ((IconToolStripButton)sender).Tag.ToString() == "SeekPanelButton")
                    {
                        ((IconToolStripButton)sender).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColorDisabled);
                        ((IconToolStripButton)sender).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColorDisabled);
                        ((IconToolStripButton)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColorDisabled);
                    }
                }
                else
                {
                    if (((IconToolStripButton)sender).Tag != null && ((IconToolStripButton)sender).Tag.ToString() == "SeekPanelButton")
                    {
                        ((IconToolStripButton)sender).ForeColor = Color.FromArgb(CurrentColorSettings.IconButtonForegroundLabelColor);
                        ((IconToolStripButton)sender).BackColor = Color.FromArgb(CurrentColorSettings.IconButtonBackgroundColor);
                        ((IconToolStripButton)sender).IconColor = Color.FromArgb(CurrentColorSettings.IconButtonIconColor);
                    }
                }
            }
        }
        /// <summary>
        /// Reapplies the palette whenever Enabled changes, reading CurrentColorSettings at that
        /// moment, so toggles after a theme switch use the new theme.
        /// </summary>
        private static void iconControl_EnabledChanged(object sender, EventArgs e)
        {
            // The sender is the control whose Enabled changed, so it is passed straight to the
            // palette method, which tests its type.
            SetIconButtonsDisabledColors(sender);
        }
    }
}
