/*
 * Holds one complete set of UI appearance values (theme choice, colors, sizes, font families and
 * style flags), grouped by control kind, plus two helpers that read and write any public property
 * by its name through reflection. Every setting is a public property over its own private field
 * with no validation or coupling, so a new instance starts with ints at 0, bools false, strings
 * null and the theme at Light until callers fill it in. The string key taken by the reflection
 * helpers is the exact property name, so renaming a property changes the key callers must pass.
 * Settings can be addressed directly or looked up by name.
 */
using EvraRen.Utilities;
using System;
using System.Reflection;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// Runtime serialization that honors this attribute records the private backing fields rather
    /// than the properties, so renaming or retyping a field changes what such serialization reads
    /// and writes, even when the public property keeps its name.
    /// </summary>
    [Serializable]
    public class ColorSettingsParameters : MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// Writes a value into the public property named propertyName on target and returns that
        /// same target, so calls can be chained. It does not use this instance's state, so it works
        /// on any object, including another settings instance. For example,
        /// SetPropertyValueByName(s, "TabControlFontSize", 12) runs the ordinary setter and stores
        /// 12 in _tabControlFontSize.
        /// </summary>
        public object SetPropertyValueByName(object target, string propertyName, object propertyValue)
        {
            // GetType() gives the runtime type, so properties declared on a derived type are found
            // too. The default GetProperty lookup is case-sensitive and covers only public
            // properties, so "tabControlFontSize" or a field name such as "_tabControlFontSize"
            // yields null and the chained SetValue throws NullReferenceException. A null target
            // throws the same way. A value of the wrong type, such as the string "12" for an int
            // property, is not converted, and SetValue throws ArgumentException.
            target.GetType().GetProperty(propertyName).SetValue(target, propertyValue, null);
            // The same reference that was passed in is returned. Nothing is copied, so the
            // caller's object is the one that changed.
            return target;
        }

        /// <summary>
        /// Reads the public property named propName from src by reflection and returns it as
        /// object. Value-type results come back boxed, so GetPropertyValueByName(s,
        /// "TabControlFontSize") must be cast back to int, and reading CurrentTheme gives a boxed
        /// ColorSettingsTheme. Like the setter, it ignores this instance's state.
        /// </summary>
        public object GetPropertyValueByName(object src, string propName)
        {
            // The failure cases match SetPropertyValueByName: an unknown, misspelled or wrongly
            // cased name makes GetProperty return null and throw NullReferenceException. A null
            // src throws as well. No default value is returned in place of an exception.
            return src.GetType().GetProperty(propName).GetValue(src, null);
        }

        //possible themes:
        public enum ColorSettingsTheme
        {
            /// <summary>
            /// Light is the first member and so has the underlying value 0. An uninitialized
            /// _currentTheme therefore reads as Light, not Custom.
            /// </summary>
            Light,
            Dark,
            Custom
        }

        /// <summary>
        /// There is no initializer or constructor, so a new instance reports Light until a caller
        /// assigns another theme. Nothing in this class changes the color values when the theme
        /// changes.
        /// </summary>
        ColorSettingsTheme _currentTheme;
        /// <summary>
        /// This is a plain get/set. Setting Dark or Custom only records the choice and does not
        /// load or alter any of the values below.
        /// </summary>
        public ColorSettingsTheme CurrentTheme
        {
            get { return _currentTheme; }
            set { _currentTheme = value; }
        }

        /// <summary>
        /// The members take the implicit values Enabled = 0, Disabled = 1 and MouseHover = 2.
        /// Because the enum is nested, other code refers to it as
        /// ColorSettingsParameters.MercuryUsedControlEventType. No member of this class uses it.
        /// </summary>
        public enum MercuryUsedControlEventType
        {
            Enabled,
            Disabled,
            MouseHover
        }

        //-----------
        //app styles

        //control defaults:
        int _controlDefaultBackground;
        /// <summary>
        /// These control-wide background and foreground values start at 0 like every other int
        /// here. This class does not apply them as a fallback for the per-control settings further
        /// down.
        /// </summary>
        public int ControlDefaultBackground
        {
            get { return _controlDefaultBackground; }
            set { _controlDefaultBackground = value; }
        }
        int _controlDefaultForeground;
        public int ControlDefaultForeground
        {
            get { return _controlDefaultForeground; }
            set { _controlDefaultForeground = value; }
        }


        //-----------
        string _iconButtonForegroundFontFamily;
        /// <summary>
        /// The font family is a string that stays null until assigned. Nothing here checks that it
        /// names an installed font.
        /// </summary>
        public string IconButtonForegroundFontFamily
        {
            get { return _iconButtonForegroundFontFamily; }
            set { _iconButtonForegroundFontFamily = value; }
        }
        int _iconButtonForegroundFontSize;
        /// <summary>
        /// Font sizes in this class are ints, so only whole sizes can be stored and a fractional
        /// size cannot be represented. A fresh instance reports 0.
        /// </summary>
        public int IconButtonForegroundFontSize
        {
            get { return _iconButtonForegroundFontSize; }
            set { _iconButtonForegroundFontSize = value; }
        }
        int _iconButtonForegroundLabelColor;
        /// <summary>
        /// Enabled and disabled label colors are two independent ints. Setting one does not derive
        /// or update the other.
        /// </summary>
        public int IconButtonForegroundLabelColor
        {
            get { return _iconButtonForegroundLabelColor; }
            set { _iconButtonForegroundLabelColor = value; }
        }
        int _iconButtonForegroundLabelColorDisabled;
        public int IconButtonForegroundLabelColorDisabled
        {
            get { return _iconButtonForegroundLabelColorDisabled; }
            set { _iconButtonForegroundLabelColorDisabled = value; }
        }
        bool _iconButtonForegroundIsBold;
        /// <summary>
        /// The bold, italic, underline and strikeout flags are four separate bools that all default
        /// to false. Any combination can be set, and nothing here merges them into one style value.
        /// </summary>
        public bool IconButtonForegroundIsBold
        {
            get { return _iconButtonForegroundIsBold; }
            set { _iconButtonForegroundIsBold = value; }
        }
        bool _iconButtonForegroundIsItalic;
        public bool IconButtonForegroundIsItalic
        {
            get { return _iconButtonForegroundIsItalic; }
            set { _iconButtonForegroundIsItalic = value; }
        }
        bool _iconButtonForegroundIsUnderline;
        public bool IconButtonForegroundIsUnderline
        {
            get { return _iconButtonForegroundIsUnderline; }
            set { _iconButtonForegroundIsUnderline = value; }
        }
        bool _iconButtonForegroundIsStrikeout;
        public bool IconButtonForegroundIsStrikeout
        {
            get { return _iconButtonForegroundIsStrikeout; }
            set { _iconButtonForegroundIsStrikeout = value; }
        }


        //icon button icon color:-------
        int _iconButtonIconColor;
        /// <summary>
        /// The icon color is stored apart from the label colors above, so icon and text can differ.
        /// Its disabled variant is IconButtonIconColorDisabled, declared further down.
        /// </summary>
        public int IconButtonIconColor
        {
            get { return _iconButtonIconColor; }
            set { _iconButtonIconColor = value; }
        }

        //icon button icon size:-------
        int _iconButtonIconSize;
        /// <summary>
        /// Icon size is a whole-number int, 0 until set. This class places no limit on its range,
        /// and negative values are accepted.
        /// </summary>
        public int IconButtonIconSize
        {
            get { return _iconButtonIconSize; }
            set { _iconButtonIconSize = value; }
        }

        //MenuIconButton:-------
        int _iconButtonBackgroundColor;
        /// <summary>
        /// The background has four state variants: normal, disabled, checked and mouse-over. Each
        /// is its own property with no fallback between them, so a caller who sets only the normal
        /// color leaves the other three at 0.
        /// </summary>
        public int IconButtonBackgroundColor
        {
            get { return _iconButtonBackgroundColor; }
            set { _iconButtonBackgroundColor = value; }
        }
 
        int _iconButtonBackgroundColorDisabled;
        public int IconButtonBackgroundColorDisabled
        {
            get { return _iconButtonBackgroundColorDisabled; }
            set { _iconButtonBackgroundColorDisabled = value; }
        }
        int _iconButtonBackgroundColorChecked;
        public int IconButtonBackgroundColorChecked
        {
            get { return _iconButtonBackgroundColorChecked; }
            set { _iconButtonBackgroundColorChecked = value; }
        }
        int _iconButtonBackgroundColorMouseOver;
        public int IconButtonBackgroundColorMouseOver
        {
            get { return _iconButtonBackgroundColorMouseOver; }
            set { _iconButtonBackgroundColorMouseOver = value; }
        }

        int _iconButtonForegroundBorderSize;
        /// <summary>
        /// Although named as a foreground setting, this is a size held as an int. Like every setter
        /// here, it accepts any value, including 0 or a negative number.
        /// </summary>
        public int IconButtonForegroundBorderSize
        {
            get { return _iconButtonForegroundBorderSize; }
            set { _iconButtonForegroundBorderSize = value; }
        }
        int _iconButtonIconColorDisabled;
        /// <summary>
        /// This disabled icon color is the counterpart of IconButtonIconColor. It is declared after
        /// the border size rather than next to its enabled partner.
        /// </summary>
        public int IconButtonIconColorDisabled
        {
            get { return _iconButtonIconColorDisabled; }
            set { _iconButtonIconColorDisabled = value; }
        }



        //tab control: ---------------------------
        int _tabControlBackground;
        /// <summary>
        /// The tab control settings begin here: a background, a border color, size and edge flag,
        /// and a set of brush colors for individual tab parts.
        /// </summary>
        public int TabControlBackground
        {
            get { return _tabControlBackground; }
            set { _tabControlBackground = value; }
        }
        int _tabControlBorderColor;
        public int TabControlBorderColor
        {
            get { return _tabControlBorderColor; }
            set { _tabControlBorderColor = value; }
        }
        bool _tabControlBorderEdges;
        /// <summary>
        /// This is a bool, so unlike the other border settings it holds on/off and not a color or
        /// size. Its default is false.
        /// </summary>
        public bool TabControlBorderEdges
        {
            get { return _tabControlBorderEdges; }
            set { _tabControlBorderEdges = value; }
        }
        int _tabControlBorderSize;
        public int TabControlBorderSize
        {
            get { return _tabControlBorderSize; }
            set { _tabControlBorderSize = value; }
        }
        int _tabControlBrushBackgroundTab;
        /// <summary>
        /// Each "Brush" setting is stored as an int color value. Active and inactive variants come
        /// as separate pairs for the tab, its indicator and its text.
        /// </summary>
        public int TabControlBrushBackgroundTab
        {
            get { return _tabControlBrushBackgroundTab; }
            set { _tabControlBrushBackgroundTab = value; }
        }
        int _tabControlBrushDivider;
        public int TabControlBrushDivider
        {
            get { return _tabControlBrushDivider; }
            set { _tabControlBrushDivider = value; }
        }
        int _tabControlBrushActive;
        /// <summary>
        /// TabControlBrushActive and TabControlBrushInActive are separate ints. Nothing keeps them
        /// different from each other.
        /// </summary>
        public int TabControlBrushActive
        {
            get { return _tabControlBrushActive; }
            set { _tabControlBrushActive = value; }
        }
        int _tabControlBrushInActive;
        public int TabControlBrushInActive
        {
            get { return _tabControlBrushInActive; }
            set { _tabControlBrushInActive = value; }
        }
        int _tabControlBrushAlternative;
        public int TabControlBrushAlternative
        {
            get { return _tabControlBrushAlternative; }
            set { _tabControlBrushAlternative = value; }
        }
        int _tabControlBrushActiveIndicator;
        public int TabControlBrushActiveIndicator
        {
            get { return _tabControlBrushActiveIndicator; }
            set { _tabControlBrushActiveIndicator = value; }
        }
        int _tabControlBrushInActiveIndicator;
        public int TabControlBrushInActiveIndicator
        {
            get { return _tabControlBrushInActiveIndicator; }
            set { _tabControlBrushInActiveIndicator = value; }
        }
        int _tabControlBrushActiveText;
        public int TabControlBrushActiveText
        {
            get { return _tabControlBrushActiveText; }
            set { _tabControlBrushActiveText = value; }
        }
        int _tabControlBrushInActiveText;
        public int TabControlBrushInActiveText
        {
            get { return _tabControlBrushInActiveText; }
            set { _tabControlBrushInActiveText = value; }
        }
        int _tabControlBrushDrag;
        /// <summary>
        /// The drag color is one more independent int. Like the others, it stays 0 on a fresh
        /// instance.
        /// </summary>
        public int TabControlBrushDrag
        {
            get { return _tabControlBrushDrag; }
            set { _tabControlBrushDrag = value; }
        }

        //tab control font:
        //---------------------------
        string _tabControlFontFamily;
        /// <summary>
        /// The tab control's own font family and size are kept apart from the label and other
        /// control fonts. Changing LabelFontFamily, for example, leaves this null or whatever was
        /// assigned.
        /// </summary>
        public string TabControlFontFamily
        {
            get { return _tabControlFontFamily; }
            set { _tabControlFontFamily = value; }
        }
        int _tabControlFontSize;
        public int TabControlFontSize
        {
            get { return _tabControlFontSize; }
            set { _tabControlFontSize = value; }
        }



        //title bar:------------
        int _titleBarIconColor;
        /// <summary>
        /// The title bar group holds an icon color and size, a label size and color, and a font
        /// family. It has no background color; the only other title-bar setting is the
        /// UseDarkTitleBar flag at the end of the class.
        /// </summary>
        public int TitleBarIconColor
        {
            get { return _titleBarIconColor; }
            set { _titleBarIconColor = value; }
        }
        int _titleBarIconSize;
        public int TitleBarIconSize
        {
            get { return _titleBarIconSize; }
            set { _titleBarIconSize = value; }
        }
        int _titleBarLabelSize;
        public int TitleBarLabelSize
        {
            get { return _titleBarLabelSize; }
            set { _titleBarLabelSize = value; }
        }
        int _titleBarLabelColor;
        public int TitleBarLabelColor
        {
            get { return _titleBarLabelColor; }
            set { _titleBarLabelColor = value; }
        }
        string _titleBarFontFamily;
        public string TitleBarFontFamily
        {
            get { return _titleBarFontFamily; }
            set { _titleBarFontFamily = value; }
        }




        //tree view:--------------
        int _treeViewNodesBackColor;
        /// <summary>
        /// The tree view keeps separate colors for normal nodes and for the selected node. A caller
        /// must set all four, since the selected colors are not derived from the node colors.
        /// </summary>
        public int TreeViewNodesBackColor
        {
            get { return _treeViewNodesBackColor; }
            set { _treeViewNodesBackColor = value; }
        }
        int _treeViewNodesForeColor;
        public int TreeViewNodesForeColor
        {
            get { return _treeViewNodesForeColor; }
            set { _treeViewNodesForeColor = value; }
        }
        int _treeViewSelectedNodeBackground;
        public int TreeViewSelectedNodeBackground
        {
            get { return _treeViewSelectedNodeBackground; }
            set { _treeViewSelectedNodeBackground = value; }
        }
        int _treeViewSelectedNodeForeground;
        public int TreeViewSelectedNodeForeground
        {
            get { return _treeViewSelectedNodeForeground; }
            set { _treeViewSelectedNodeForeground = value; }
        }

        string _treeViewFontFamily;
        /// <summary>
        /// The tree view font family and size follow the same pattern as the other controls: a
        /// nullable string and an int that starts at 0.
        /// </summary>
        public string TreeViewFontFamily
        {
            get { return _treeViewFontFamily; }
            set { _treeViewFontFamily = value; }
        }
        int _treeViewFontSize;
        public int TreeViewFontSize
        {
            get { return _treeViewFontSize; }
            set { _treeViewFontSize = value; }
        }


        //top menu strip:---
        int _menuTopForeColor;
        /// <summary>
        /// The top menu group has one foreground color for normal items, plus separate disabled
        /// back and fore colors and a selected back color. There is no normal back color for the
        /// top menu in this class.
        /// </summary>
        public int MenuTopForeColor
        {
            get { return _menuTopForeColor; }
            set { _menuTopForeColor = value; }
        }
        int _menuTopIconSize;
        public int MenuTopIconSize
        {
            get { return _menuTopIconSize; }
            set { _menuTopIconSize = value; }
        }
        int _menuTopIconColor;
        public int MenuTopIconColor
        {
            get { return _menuTopIconColor; }
            set { _menuTopIconColor = value; }
        }
        string _menuTopFontFamily;
        public string MenuTopFontFamily
        {
            get { return _menuTopFontFamily; }
            set { _menuTopFontFamily = value; }
        }
        int _menuTopFontSize;
        public int MenuTopFontSize
        {
            get { return _menuTopFontSize; }
            set { _menuTopFontSize = value; }
        }
        int _menuTopBackColorDisabled;
        /// <summary>
        /// The disabled and selected menu colors are independent values. Setting MenuTopForeColor
        /// leaves MenuTopForeColorDisabled unchanged.
        /// </summary>
        public int MenuTopBackColorDisabled
        {
            get { return _menuTopBackColorDisabled; }
            set { _menuTopBackColorDisabled = value; }
        }
        int _menuTopForeColorDisabled;
        public int MenuTopForeColorDisabled
        {
            get { return _menuTopForeColorDisabled; }
            set { _menuTopForeColorDisabled = value; }
        }
        int _menuTopBackColorSelected;
        public int MenuTopBackColorSelected
        {
            get { return _menuTopBackColorSelected; }
            set { _menuTopBackColorSelected = value; }
        }


        //tool strip:----
        int _toolStripTopBackColor;
        /// <summary>
        /// The tool strip has only a back and a fore color. It holds no font or size settings of
        /// its own.
        /// </summary>
        public int ToolStripTopBackColor
        {
            get { return _toolStripTopBackColor; }
            set { _toolStripTopBackColor = value; }
        }
        int _toolStripTopForeColor;
        public int ToolStripTopForeColor
        {
            get { return _toolStripTopForeColor; }
            set { _toolStripTopForeColor = value; }
        }

        //canvas icon button:
        int _canvasIconButtonIconColor;
        /// <summary>
        /// The canvas icon buttons have their own icon color and size and three background states:
        /// normal, disabled and checked. Unlike the main icon buttons, they have no mouse-over
        /// state.
        /// </summary>
        public int CanvasIconButtonIconColor
        {
            get { return _canvasIconButtonIconColor; }
            set { _canvasIconButtonIconColor = value; }
        }
        int _canvasIconButtonIconSize;
        public int CanvasIconButtonIconSize
        {
            get { return _canvasIconButtonIconSize; }
            set { _canvasIconButtonIconSize = value; }
        }
        int _canvasIconButtonBackgroundColor;
        public int CanvasIconButtonBackgroundColor
        {
            get { return _canvasIconButtonBackgroundColor; }
            set { _canvasIconButtonBackgroundColor = value; }
        }
        int _canvasIconButtonBackgroundColorDisabled;
        public int CanvasIconButtonBackgroundColorDisabled
        {
            get { return _canvasIconButtonBackgroundColorDisabled; }
            set { _canvasIconButtonBackgroundColorDisabled = value; }
        }

        int _canvasIconButtonBackgroundColorChecked;
        public int CanvasIconButtonBackgroundColorChecked
        {
            get { return _canvasIconButtonBackgroundColorChecked; }
            set { _canvasIconButtonBackgroundColorChecked = value; }
        }

        //graph icon button:
        int _graphIconButtonIconColor;
        /// <summary>
        /// The graph icon buttons mirror the canvas set property for property, but the values are
        /// stored separately. Changing a canvas value leaves the matching graph value untouched.
        /// </summary>
        public int GraphIconButtonIconColor
        {
            get { return _graphIconButtonIconColor; }
            set { _graphIconButtonIconColor = value; }
        }
        int _graphIconButtonIconSize;
        public int GraphIconButtonIconSize
        {
            get { return _graphIconButtonIconSize; }
            set { _graphIconButtonIconSize = value; }
        }
        int _graphIconButtonBackgroundColor;
        public int GraphIconButtonBackgroundColor
        {
            get { return _graphIconButtonBackgroundColor; }
            set { _graphIconButtonBackgroundColor = value; }
        }
        int _graphIconButtonBackgroundColorDisabled;
        public int GraphIconButtonBackgroundColorDisabled
        {
            get { return _graphIconButtonBackgroundColorDisabled; }
            set { _graphIconButtonBackgroundColorDisabled = value; }
        }
        int _graphIconButtonBackgroundColorChecked;
        public int GraphIconButtonBackgroundColorChecked
        {
            get { return _graphIconButtonBackgroundColorChecked; }
            set { _graphIconButtonBackgroundColorChecked = value; }
        }


        //context menu:
        int _contextMenuBackColor;
        /// <summary>
        /// The context menu settings cover normal, selected, pressed and disabled backgrounds and
        /// normal and disabled foregrounds. Each state is a separate int.
        /// </summary>
        public int ContextMenuBackColor
        {
            get { return _contextMenuBackColor; }
            set { _contextMenuBackColor = value; }
        }
        int _contextMenuForeColor;
        public int ContextMenuForeColor
        {
            get { return _contextMenuForeColor; }
            set { _contextMenuForeColor = value; }
        }
        int _contextMenuBackColorSelected;
        public int ContextMenuBackColorSelected
        {
            get { return _contextMenuBackColorSelected; }
            set { _contextMenuBackColorSelected = value; }
        }
        int _contextMenuBackColorPressed;
        public int ContextMenuBackColorPressed
        {
            get { return _contextMenuBackColorPressed; }
            set { _contextMenuBackColorPressed = value; }
        }
        int _contextMenuBackColorDisabled;
        public int ContextMenuBackColorDisabled
        {
            get { return _contextMenuBackColorDisabled; }
            set { _contextMenuBackColorDisabled = value; }
        }
        int _contextMenuForeColorDisabled;
        public int ContextMenuForeColorDisabled
        {
            get { return _contextMenuForeColorDisabled; }
            set { _contextMenuForeColorDisabled = value; }
        }

        //side menu:

        int _menuSideBackColor;
        /// <summary>
        /// The side menu settings begin here. Top-level entries and sub-entries ("Sub" properties
        /// below) each have their own colors, icon size and color, and font, so styling one level
        /// does not style the other.
        /// </summary>
        public int MenuSideBackColor
        {
            get { return _menuSideBackColor; }
            set { _menuSideBackColor = value; }
        }
        int _menuSideForeColor;
        public int MenuSideForeColor
        {
            get { return _menuSideForeColor; }
            set { _menuSideForeColor = value; }
        }
        int _menuSideIconSize;
        public int MenuSideIconSize
        {
            get { return _menuSideIconSize; }
            set { _menuSideIconSize = value; }
        }
        int _menuSideIconColor;
        public int MenuSideIconColor
        {
            get { return _menuSideIconColor; }
            set { _menuSideIconColor = value; }
        }
        string _menuSideFontFamily;
        public string MenuSideFontFamily
        {
            get { return _menuSideFontFamily; }
            set { _menuSideFontFamily = value; }
        }
        int _menuSideFontSize;
        public int MenuSideFontSize
        {
            get { return _menuSideFontSize; }
            set { _menuSideFontSize = value; }
        }
        int _menuSideWidth;
        /// <summary>
        /// MenuSideWidth is the one width setting in the class. It is a plain int, 0 on a fresh
        /// instance, and this class imposes no minimum.
        /// </summary>
        public int MenuSideWidth
        {
            get { return _menuSideWidth; }
            set { _menuSideWidth = value; }
        }
        int _menuSideBorderColor;
        /// <summary>
        /// The border color applies to the side menu as a whole. There is no separate border color
        /// for sub-entries.
        /// </summary>
        public int MenuSideBorderColor
        {
            get { return _menuSideBorderColor; }
            set { _menuSideBorderColor = value; }
        }
        int _menuSideBackColorDisabled;
        public int MenuSideBackColorDisabled
        {
            get { return _menuSideBackColorDisabled; }
            set { _menuSideBackColorDisabled = value; }
        }
        int _menuSideForeColorDisabled;
        public int MenuSideForeColorDisabled
        {
            get { return _menuSideForeColorDisabled; }
            set { _menuSideForeColorDisabled = value; }
        }
        int _menuSideBackColorChecked;
        public int MenuSideBackColorChecked
        {
            get { return _menuSideBackColorChecked; }
            set { _menuSideBackColorChecked = value; }
        }

        int _menuSideSubBackColorDisabled;
        /// <summary>
        /// The disabled and checked colors for sub-entries are kept apart from
        /// MenuSideBackColorDisabled, MenuSideForeColorDisabled and MenuSideBackColorChecked. Both
        /// levels need to be set for them to match.
        /// </summary>
        public int MenuSideSubBackColorDisabled
        {
            get { return _menuSideSubBackColorDisabled; }
            set { _menuSideSubBackColorDisabled = value; }
        }
        int _menuSideSubForeColorDisabled;
        public int MenuSideSubForeColorDisabled
        {
            get { return _menuSideSubForeColorDisabled; }
            set { _menuSideSubForeColorDisabled = value; }
        }

        int _menuSideSubBackColorChecked;
        public int MenuSideSubBackColorChecked
        {
            get { return _menuSideSubBackColorChecked; }
            set { _menuSideSubBackColorChecked = value; }
        }
        int _menuSideSubBackColor;
        public int MenuSideSubBackColor
        {
            get { return _menuSideSubBackColor; }
            set { _menuSideSubBackColor = value; }
        }
        int _menuSideSubForeColor;
        public int MenuSideSubForeColor
        {
            get { return _menuSideSubForeColor; }
            set { _menuSideSubForeColor = value; }
        }
        int _menuSideSubIconSize;
        public int MenuSideSubIconSize
        {
            get { return _menuSideSubIconSize; }
            set { _menuSideSubIconSize = value; }
        }
        int _menuSideSubIconColor;
        public int MenuSideSubIconColor
        {
            get { return _menuSideSubIconColor; }
            set { _menuSideSubIconColor = value; }
        }
        string _menuSideSubFontFamily;
        /// <summary>
        /// The sub-entry font family is separate from MenuSideFontFamily and stays null unless
        /// assigned.
        /// </summary>
        public string MenuSideSubFontFamily
        {
            get { return _menuSideSubFontFamily; }
            set { _menuSideSubFontFamily = value; }
        }
        int _menuSideSubFontSize;
        public int MenuSideSubFontSize
        {
            get { return _menuSideSubFontSize; }
            set { _menuSideSubFontSize = value; }
        }




        //label:
        int _labelBackColor;
        /// <summary>
        /// Label settings use TextSize rather than FontSize in their names. Callers of the
        /// reflection helpers must use "LabelTextSize"; "LabelFontSize" is not a property here and
        /// would throw.
        /// </summary>
        public int LabelBackColor
        {
            get { return _labelBackColor; }
            set { _labelBackColor = value; }
        }
        int _labelForeColor;
        public int LabelForeColor
        {
            get { return _labelForeColor; }
            set { _labelForeColor = value; }
        }
        int _labelTextSize;
        public int LabelTextSize
        {
            get { return _labelTextSize; }
            set { _labelTextSize = value; }
        }
        string _labelFontFamily;
        public string LabelFontFamily
        {
            get { return _labelFontFamily; }
            set { _labelFontFamily = value; }
        }

        int _textBoxBackColor;
        /// <summary>
        /// The text box group follows the same four-property shape as the label group: back color,
        /// fore color, text size and font family.
        /// </summary>
        public int TextBoxBackColor
        {
            get { return _textBoxBackColor; }
            set { _textBoxBackColor = value; }
        }
        int _textBoxForeColor;
        public int TextBoxForeColor
        {
            get { return _textBoxForeColor; }
            set { _textBoxForeColor = value; }
        }
        int _textBoxTextSize;
        public int TextBoxTextSize
        {
            get { return _textBoxTextSize; }
            set { _textBoxTextSize = value; }
        }
        string _textBoxFontFamily;
        public string TextBoxFontFamily
        {
            get { return _textBoxFontFamily; }
            set { _textBoxFontFamily = value; }
        }

        int _numericUpDownBorderColor;
        /// <summary>
        /// The numeric up-down group names its size NumericUpDownFontSize, unlike the TextSize used
        /// by labels and text boxes. It also has a border color, which those groups lack.
        /// </summary>
        public int NumericUpDownBorderColor
        {
            get { return _numericUpDownBorderColor; }
            set { _numericUpDownBorderColor = value; }
        }

        string _numericUpDownFontFamily;
        public string NumericUpDownFontFamily
        {
            get { return _numericUpDownFontFamily; }
            set { _numericUpDownFontFamily = value; }
        }
        int _numericUpDownFontSize;
        public int NumericUpDownFontSize
        {
            get { return _numericUpDownFontSize; }
            set { _numericUpDownFontSize = value; }
        }

        int _numericUpDownBackColor;
        public int NumericUpDownBackColor
        {
            get { return _numericUpDownBackColor; }
            set { _numericUpDownBackColor = value; }
        }
        int _numericUpDownForeColor;
        public int NumericUpDownForeColor
        {
            get { return _numericUpDownForeColor; }
            set { _numericUpDownForeColor = value; }
        }

        int _progressBarForeColor;
        /// <summary>
        /// The progress bar has only a fore and a back color.
        /// </summary>
        public int ProgressBarForeColor
        {
            get { return _progressBarForeColor; }
            set { _progressBarForeColor = value; }
        }
        int _progressBarBackColor;
        public int ProgressBarBackColor
        {
            get { return _progressBarBackColor; }
            set { _progressBarBackColor = value; }
        }


        int _dataGridCellBordersColor;
        /// <summary>
        /// The data grid settings cover cell borders, cell background and cell text. Header colors
        /// are not stored in this class.
        /// </summary>
        public int DataGridCellBordersColor
        {
            get { return _dataGridCellBordersColor; }
            set { _dataGridCellBordersColor = value; }
        }
        int _dataGridCellBackColor;
        public int DataGridCellBackColor
        {
            get { return _dataGridCellBackColor; }
            set { _dataGridCellBackColor = value; }
        }
        int _dataGridCellForeColor;
        public int DataGridCellForeColor
        {
            get { return _dataGridCellForeColor; }
            set { _dataGridCellForeColor = value; }
        }

        int _diskspaceStatusViewerNotAvailableColor;
        /// <summary>
        /// These four colors are meant for distinct disk-space states. The third name is spelled
        /// DiskspaceStatusViewerWarnmingColor, and that exact spelling is the key
        /// GetPropertyValueByName and SetPropertyValueByName need.
        /// </summary>
        public int DiskspaceStatusViewerNotAvailableColor
        {
            get { return _diskspaceStatusViewerNotAvailableColor; }
            set { _diskspaceStatusViewerNotAvailableColor = value; }
        }
        int _diskspaceStatusViewerSafeColor;
        public int DiskspaceStatusViewerSafeColor
        {
            get { return _diskspaceStatusViewerSafeColor; }
            set { _diskspaceStatusViewerSafeColor = value; }
        }
        int _diskspaceStatusViewerWarnmingColor;
        public int DiskspaceStatusViewerWarnmingColor
        {
            get { return _diskspaceStatusViewerWarnmingColor; }
            set { _diskspaceStatusViewerWarnmingColor = value; }
        }
        int _diskspaceStatusViewerFailColor;
        public int DiskspaceStatusViewerFailColor
        {
            get { return _diskspaceStatusViewerFailColor; }
            set { _diskspaceStatusViewerFailColor = value; }
        }

        //charts:
        int _chartAxislineColor;
        /// <summary>
        /// The chart settings keep axis lines, tick lines, text and plot background as four
        /// independent colors.
        /// </summary>
        public int ChartAxislineColor
        {
            get { return _chartAxislineColor; }
            set { _chartAxislineColor = value; }
        }
        int _chartTicklineColor;
        public int ChartTicklineColor
        {
            get { return _chartTicklineColor; }
            set { _chartTicklineColor = value; }
        }
        int _chartTextColor;
        public int ChartTextColor
        {
            get { return _chartTextColor; }
            set { _chartTextColor = value; }
        }
        int _chartPlotBackColor;
        public int ChartPlotBackColor
        {
            get { return _chartPlotBackColor; }
            set { _chartPlotBackColor = value; }
        }

        int _splitterColor;
        /// <summary>
        /// One splitter color, with no size setting.
        /// </summary>
        public int SplitterColor
        {
            get { return _splitterColor; }
            set { _splitterColor = value; }
        }

        int _comboBoxBackColor;
        /// <summary>
        /// The combo box, check box, radio button, property grid, list view and list box groups
        /// below share the same four-property shape: back color, fore color, an int text size and a
        /// nullable font family.
        /// </summary>
        public int ComboBoxBackColor
        {
            get { return _comboBoxBackColor; }
            set { _comboBoxBackColor = value; }
        }
        int _comboBoxForeColor;
        public int ComboBoxForeColor
        {
            get { return _comboBoxForeColor; }
            set { _comboBoxForeColor = value; }
        }
        int _comboBoxTextSize;
        public int ComboBoxTextSize
        {
            get { return _comboBoxTextSize; }
            set { _comboBoxTextSize = value; }
        }
        string _comboBoxFontFamily;
        public string ComboBoxFontFamily
        {
            get { return _comboBoxFontFamily; }
            set { _comboBoxFontFamily = value; }
        }

        int _checkBoxBackColor;
        public int CheckBoxBackColor
        {
            get { return _checkBoxBackColor; }
            set { _checkBoxBackColor = value; }
        }
        int _checkBoxForeColor;
        public int CheckBoxForeColor
        {
            get { return _checkBoxForeColor; }
            set { _checkBoxForeColor = value; }
        }
        int _checkBoxTextSize;
        public int CheckBoxTextSize
        {
            get { return _checkBoxTextSize; }
            set { _checkBoxTextSize = value; }
        }
        string _checkBoxFontFamily;
        public string CheckBoxFontFamily
        {
            get { return _checkBoxFontFamily; }
            set { _checkBoxFontFamily = value; }
        }
        
        int _groupBoxBackColor;
        /// <summary>
        /// The group box adds a border color to the shared four-property shape. None of the other
        /// groups in this run has one.
        /// </summary>
        public int GroupBoxBackColor
        {
            get { return _groupBoxBackColor; }
            set { _groupBoxBackColor = value; }
        }
        int _groupBoxForeColor;
        public int GroupBoxForeColor
        {
            get { return _groupBoxForeColor; }
            set { _groupBoxForeColor = value; }
        }
        int _groupBoxTextSize;
        public int GroupBoxTextSize
        {
            get { return _groupBoxTextSize; }
            set { _groupBoxTextSize = value; }
        }
        string _groupBoxFontFamily;
        public string GroupBoxFontFamily
        {
            get { return _groupBoxFontFamily; }
            set { _groupBoxFontFamily = value; }
        }
        int _groupBoxBorderColor;
        public int GroupBoxBorderColor
        {
            get { return _groupBoxBorderColor; }
            set { _groupBoxBorderColor = value; }
        }

        int _radioButtonBackColor;
        /// <summary>
        /// The radio button settings are independent of the check box settings even though their
        /// shapes match.
        /// </summary>
        public int RadioButtonBackColor
        {
            get { return _radioButtonBackColor; }
            set { _radioButtonBackColor = value; }
        }
        int _radioButtonForeColor;
        public int RadioButtonForeColor
        {
            get { return _radioButtonForeColor; }
            set { _radioButtonForeColor = value; }
        }
        int _radioButtonTextSize;
        public int RadioButtonTextSize
        {
            get { return _radioButtonTextSize; }
            set { _radioButtonTextSize = value; }
        }
        string _radioButtonFontFamily;
        public string RadioButtonFontFamily
        {
            get { return _radioButtonFontFamily; }
            set { _radioButtonFontFamily = value; }
        }

        int _propertyGridBackColor;
        /// <summary>
        /// The property grid keeps its own text size and font family. They are not tied to
        /// LabelTextSize or LabelFontFamily.
        /// </summary>
        public int PropertyGridBackColor
        {
            get { return _propertyGridBackColor; }
            set { _propertyGridBackColor = value; }
        }
        int _propertyGridForeColor;
        public int PropertyGridForeColor
        {
            get { return _propertyGridForeColor; }
            set { _propertyGridForeColor = value; }
        }
        int _propertyGridTextSize;
        public int PropertyGridTextSize
        {
            get { return _propertyGridTextSize; }
            set { _propertyGridTextSize = value; }
        }
        string _propertyGridFontFamily;
        public string PropertyGridFontFamily
        {
            get { return _propertyGridFontFamily; }
            set { _propertyGridFontFamily = value; }
        }

        int _listViewBackColor;
        /// <summary>
        /// The list view settings are independent of the list box group that follows.
        /// </summary>
        public int ListViewBackColor
        {
            get { return _listViewBackColor; }
            set { _listViewBackColor = value; }
        }
        int _listViewForeColor;
        public int ListViewForeColor
        {
            get { return _listViewForeColor; }
            set { _listViewForeColor = value; }
        }
        int _listViewTextSize;
        public int ListViewTextSize
        {
            get { return _listViewTextSize; }
            set { _listViewTextSize = value; }
        }
        string _listViewFontFamily;
        public string ListViewFontFamily
        {
            get { return _listViewFontFamily; }
            set { _listViewFontFamily = value; }
        }

        int _listBoxBackColor;
        /// <summary>
        /// The list box group is the last of the per-control groups and follows the same shape.
        /// </summary>
        public int ListBoxBackColor
        {
            get { return _listBoxBackColor; }
            set { _listBoxBackColor = value; }
        }
        int _listBoxForeColor;
        public int ListBoxForeColor
        {
            get { return _listBoxForeColor; }
            set { _listBoxForeColor = value; }
        }
        int _listBoxTextSize;
        public int ListBoxTextSize
        {
            get { return _listBoxTextSize; }
            set { _listBoxTextSize = value; }
        }
        string _listBoxFontFamily;
        public string ListBoxFontFamily
        {
            get { return _listBoxFontFamily; }
            set { _listBoxFontFamily = value; }
        }
        

        //Dark Title Bar
        bool _useDarkTitleBar;
        /// <summary>
        /// This bool defaults to false. Nothing in this class sets it from CurrentTheme, so
        /// choosing Dark does not turn it on.
        /// </summary>
        public bool UseDarkTitleBar
        {
            get { return _useDarkTitleBar; }
            set { _useDarkTitleBar = value; }
        }

        //Is the default theme
        bool _isDefaultTheme;
        /// <summary>
        /// IsDefaultTheme is a separate flag from CurrentTheme. Any combination, such as Custom
        /// with true, can be stored, and both the flag and the theme must be set to be consistent.
        /// </summary>
        public bool IsDefaultTheme
        {
            get { return _isDefaultTheme; }
            set { _isDefaultTheme = value; }
        }
    }
}
