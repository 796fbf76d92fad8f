using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FontMercury.Sharp;
using JetBrains.Annotations;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.UI.Base.Controls.ContextMenus
{
    /// <summary>
    /// Base class for context menu strips that serve a number of aggregated enum types.
    /// Aggregated enum types mean a decomposition of an enum with the FlagsAttribute first
    /// (see EvraRen.Utilities.FlagEnumHelpers.EnumerateFlags) and a decomposition
    /// of the enum value with the EnumAddendumAttribute afterwards.
    /// </summary>
    public abstract class AggregatedEnumMenuBase : ContextMenuStrip
    {
        /// <summary>
        /// Groups graph data value types into the submenus used when more than four types are
        /// offered. Each requested type must appear in exactly one array here, otherwise
        /// AddNewGraphDataMenuItems throws. The order within an array is the display order inside
        /// that submenu.
        /// </summary>
        private static readonly Dictionary<ContextMenuGraphDataSubmenuType, GraphDataValueType[]> GraphDataSubmenuMapper = new Dictionary<ContextMenuGraphDataSubmenuType, GraphDataValueType[]>
        {
            {
                ContextMenuGraphDataSubmenuType.PositionAndDisplacement,
                new[]
                {                    
                GraphDataValueType.ReferenceXPosition,
                GraphDataValueType.ReferenceYPosition,
                GraphDataValueType.ReferenceZPosition,
                GraphDataValueType.ReferenceRadialCoordinate,
                GraphDataValueType.ReferenceRadialCoordinateInPolarCoordinates,
                GraphDataValueType.Zone2XPosition,
                GraphDataValueType.Zone2YPosition,
                GraphDataValueType.AverageXDisplacement,
                GraphDataValueType.AverageYDisplacement,
                GraphDataValueType.AverageZDisplacement,
                GraphDataValueType.AverageRadialDisplacement,
                }
            },
            {
                ContextMenuGraphDataSubmenuType.PositionInPolarCoordinates,
                new[]
                {
                GraphDataValueType.PhiAverage,
                GraphDataValueType.PhiMin,
                GraphDataValueType.PhiMax,
                GraphDataValueType.RhoAverage,
                GraphDataValueType.RhoMin,
                GraphDataValueType.RhoMax,
                }
            },
            {
                ContextMenuGraphDataSubmenuType.LengthAndExtension,
                new[]
                {
                GraphDataValueType.ReferenceLength,
                GraphDataValueType.CurrentLength,
                GraphDataValueType.RefToCurrentLengthChange,
                GraphDataValueType.MaxLengthInFrame,
                GraphDataValueType.MinLengthInFrame,
                GraphDataValueType.MaxLengthToDate,
                GraphDataValueType.MinLengthToDate,
                GraphDataValueType.RefToMaxLengthDifference,
                GraphDataValueType.RefToMinLengthDifference,
                }
            },
            {
                ContextMenuGraphDataSubmenuType.LengthInPolarCoordinates,
                new[]
                {
                GraphDataValueType.ReferenceLengthPhiAverage,
                GraphDataValueType.ReferenceLengthPhiMin,
                GraphDataValueType.ReferenceLengthPhiMax,
                GraphDataValueType.CurrentLengthPhiAverage,
                GraphDataValueType.CurrentLengthPhiMin,
                GraphDataValueType.CurrentLengthPhiMax,
                }
            },
            {
                ContextMenuGraphDataSubmenuType.WidthMeasurement,
                new[]
                {
                GraphDataValueType.ReferenceWidth,
                GraphDataValueType.CurrentWidth,
                GraphDataValueType.RefToCurrentWidthChange,
                GraphDataValueType.MaxWidthToDate,
                GraphDataValueType.MinWidthToDate,
                }
            },
            {
                ContextMenuGraphDataSubmenuType.WidthInPolarCoordinates,
                new[]
                {
                GraphDataValueType.ReferenceWidthPhiAverage,
                GraphDataValueType.CurrentWidthPhiAverage,
                GraphDataValueType.RefToCurrentWidthPhiAverageChange,
                }
            },
            {
                ContextMenuGraphDataSubmenuType.StrainsAndDeformations,
                new[]
                {
                GraphDataValueType.XStrain,
                GraphDataValueType.YStrain,
                GraphDataValueType.XStrainMin,
                GraphDataValueType.XStrainMax,
                GraphDataValueType.YStrainMin,
                GraphDataValueType.YStrainMax,
                GraphDataValueType.AverageXYStrainMin,
                GraphDataValueType.AverageXYStrainMax,
                GraphDataValueType.ReferenceToCurrentInPlaneShear,
                GraphDataValueType.MaxInPlaneShear,
                GraphDataValueType.MainX,
                GraphDataValueType.MainY,
                }
            },
            {
                ContextMenuGraphDataSubmenuType.StrainsRates,
                new[]
                {
                GraphDataValueType.XStrainRate,
                GraphDataValueType.YStrainRate,
                GraphDataValueType.XStrainRateMax,
                GraphDataValueType.YStrainRateMax,
                GraphDataValueType.AverageXYStrainRateMax,
                }
            }, 
            {
                ContextMenuGraphDataSubmenuType.StressComputation,
                new[]
                {
                GraphDataValueType.XStress,
                GraphDataValueType.YStress,
                GraphDataValueType.InPlaneShearStress,
                GraphDataValueType.MaxInPlaneShearStress,
                GraphDataValueType.VonMisesStress,
                GraphDataValueType.XPlaneStressOffset,
                GraphDataValueType.YPlaneStressOffset,
                GraphDataValueType.ZStress,
                }
            },
            {
                ContextMenuGraphDataSubmenuType.AngleMeasurement,
                new[]
                {
                GraphDataValueType.ReferenceTheta,
                GraphDataValueType.CurrentTheta,
                GraphDataValueType.Alpha,
                GraphDataValueType.RefToCurrentAlphaChange,
                GraphDataValueType.MaxAlphaToDate,
                GraphDataValueType.MinAlphaToDate,
                GraphDataValueType.Alpha1Min,
                GraphDataValueType.Alpha1Max,
                GraphDataValueType.Alpha2Min,
                GraphDataValueType.Alpha2Max,
                }
            },
            {
                ContextMenuGraphDataSubmenuType.AngularDerivatives,
                new[]
                {
                GraphDataValueType.DThetaDx,
                GraphDataValueType.DThetaDy,
                GraphDataValueType.DThetaDxPi,
                GraphDataValueType.DThetaDyPi,
                }
            },
            {
                ContextMenuGraphDataSubmenuType.DerivativesByTime,
                new[]
                {
                GraphDataValueType.XDisplVelocity,
                GraphDataValueType.YDisplVelocity,
                GraphDataValueType.XDisplVelocityByReference,
                GraphDataValueType.YDisplVelocityByReference,
                GraphDataValueType.LengthVelocity,
                GraphDataValueType.WidthVelocity,
                GraphDataValueType.Acceleration,
                GraphDataValueType.AccelerationByReference
                }
            },
            {
                ContextMenuGraphDataSubmenuType.DerivativesInPolarCoordinates,
                new[]
                {
                GraphDataValueType.PhiAverageVelocity,
                GraphDataValueType.PhiAverageVelocityByReference,
                GraphDataValueType.PhiMaxVelocity,
                GraphDataValueType.PhiMaxVelocityByReference,
                GraphDataValueType.PhiMinVelocity,
                GraphDataValueType.PhiMinVelocityByReference,
                }
            }, 
            {
                ContextMenuGraphDataSubmenuType.TensileTesting,
                new[]
                {
                GraphDataValueType.Force1,
                GraphDataValueType.Force2,
                GraphDataValueType.Force12,
                GraphDataValueType.MachineDisplacement,
                GraphDataValueType.EngineeringStress1,
                GraphDataValueType.EngineeringStress2,
                GraphDataValueType.EngineeringStress12,
                }
            },
            {
                ContextMenuGraphDataSubmenuType.Thicknesses,
                new[]
                {
                GraphDataValueType.ReferenceThickness,
                GraphDataValueType.CurrentThickness,
                GraphDataValueType.ThicknessReductionRatio,
                }
            },
            {
                ContextMenuGraphDataSubmenuType.ThermalData,
                new[]
                {
                GraphDataValueType.TemperatureCelsius,
                GraphDataValueType.MinScaleTemperature,
                GraphDataValueType.MaxScaleTemperature,
                GraphDataValueType.TotalHeatEvolution,
                }
            },
            {
                ContextMenuGraphDataSubmenuType.Other,
                new[]
                {
                GraphDataValueType.CrossReferenceXDistance,
                GraphDataValueType.CrossReferenceYDistance,
                GraphDataValueType.CrossReferenceClippingDistance,
                GraphDataValueType.CrossReferenceNew3DX,
                GraphDataValueType.CrossReferenceNew3DY,
                GraphDataValueType.CrossReferenceNew3DZ,
                }
            },
            {
                ContextMenuGraphDataSubmenuType.Twist,
                new[]
                {
                GraphDataValueType.XShiftCenterComponent,
                GraphDataValueType.YShiftCenterComponent,
                GraphDataValueType.TwistAngle,
                GraphDataValueType.XShiftOuterFarPointComponent,
                GraphDataValueType.YShiftOuterFarPointComponent,
                GraphDataValueType.ShiftMagnitude
                }
            }
        };

        /// <summary>
        /// Construct an aggregated enum context menu.
        /// </summary>
        /// <param name="containsEditableTitle">
        /// Flag if the menu contains title captions/editable lines (Usualy when the contextMenu contains collection of data bundles that user may opt-in or out)
        /// </param>
        /// <param name="titleLabelType">
        /// Optional enum with description
        /// </param>
        protected AggregatedEnumMenuBase(bool containsEditableTitle, Enum titleLabelType = null)
        {
            ShowCheckMargin = true;
            ShowImageMargin = false;
            ShowItemToolTips = false;

            // The title box and the hidden description label are created first, so they are always
            // the top entries of the strip. They come before the optional caption and the
            // separator.
            if (containsEditableTitle)
            {
                this.EditableTitleTxtBox = AddNewTextBox();
                this.TitleDescriptionLabel = AddNewLabel(string.Empty); //Description of Title for current GraphView
                //Title description will be skipped if GraphView is not Editable.
                this.TitleDescriptionLabel.Visible = false;

                if (titleLabelType != null)
                {
                    // An untagged label, so GetLabelOrNull cannot find it.
                    AddNewLabel("(" + titleLabelType.GetDescription() + ")"); //Title for contextMenu                
                }
                AddNewSeparator();
            }

            this.Renderer = new ColorSetupFactory.CustomContextMenuRenderer();
        }

        /// <summary>
        /// Gets the editable title textbox if one was created (and null otherwise).
        /// </summary>
        protected ToolStripTextBox EditableTitleTxtBox { get; }

        protected ToolStripLabel TitleDescriptionLabel { get; }

        /// <summary>
        /// Returns a label with the specified value as the Tag property or null if there is no such label.
        /// </summary>
        [CanBeNull]
        public ToolStripLabel GetLabelOrNull([NotNull] Enum enumTagValue)
        {
            return GetItemOrNull<ToolStripLabel>(enumTagValue);
        }

        /// <summary>
        /// Returns a menu item with the specified value as the Tag property or null if there is no such menu item.
        /// </summary>
        [CanBeNull]
        public ToolStripMenuItem GetMenuItemOrNull([NotNull] Enum enumTagValue)
        {
            return GetItemOrNull<ToolStripMenuItem>(enumTagValue);
        }

        /// <summary>
        /// Returns a combo box with the specified value as the Tag property or null if there is no such box.
        /// </summary>
        [CanBeNull]
        public ToolStripComboBox GetComboBoxOrNull([NotNull] Enum enumTagValue)
        {
            return GetItemOrNull<ToolStripComboBox>(enumTagValue);
        }

        /// <summary>
        /// Returns all menu items of the specified type.
        /// </summary>
        protected IEnumerable<ToolStripMenuItem> GetMenuItems([NotNull] Type enumType)
        {
            return GetItems<ToolStripMenuItem>(enumType);
        }

        /// <summary>
        /// Returns all combo boxes of the specified type.
        /// </summary>
        protected IEnumerable<ToolStripComboBox> GetComboBoxes([NotNull] Type enumType)
        {
            return GetItems<ToolStripComboBox>(enumType);
        }

        /// <summary>
        /// Constructs a new separator and adds it at the end of the context menu.
        /// </summary>
        protected void AddNewSeparator()
        {
            var separator = CreateSeparator();
            this.Items.Add(separator);
        }

        /// <summary>
        /// Constructs a new editable textbox and adds it at the end of the context menu.
        /// </summary>
        protected ToolStripTextBox AddNewTextBox()
        {
            var textBox = CreateTextBox();
            RegisterInteractivityEvents(textBox);

            this.Items.Add(textBox);
            return textBox;
        }

        /// <summary>
        /// Constructs a new label with the specified text and adds it at the end of the context menu.
        /// This label will not have a specific tag.
        /// </summary>
        [NotNull]
        protected ToolStripLabel AddNewLabel(string text)
        {
            return AddNewLabel(null, text);
        }

        /// <summary>
        /// Constructs a new label and adds it at the end of the context menu.
        /// The specified label type will serve as the label's Tag.
        /// </summary>
        [NotNull]
        protected ToolStripLabel AddNewLabel([CanBeNull] Enum labelType, string text)
        {
            var result = CreateLabel(labelType, text);
            this.Items.Add(result);
            return result;
        }

        /// <summary>
        /// Constructs a new menu item and adds it at the end of the context menu.
        /// The menu text will be created based on the enum type's description, while
        /// the enum item value will serve as the Tag.
        /// </summary>
        [NotNull]
        protected ToolStripMenuItem AddNewMenuItem([NotNull] Enum itemType)
        {
            return AddNewMenuItem(itemType, "");
        }

        /// <summary>
        /// Constructs a new menu item and adds it at the end of the context menu.
        /// The menu text will be created based on the enum type's description
        /// and the specified suffix, while the enum item value will serve as the Tag.
        /// </summary>
        [NotNull]
        protected ToolStripMenuItem AddNewMenuItem([NotNull] Enum itemType, string suffix)
        {
            return AddNewMenuItem(itemType, suffix, Items);
        }

        /// <summary>
        /// Constructs a new menu item and adds it at the end of the specified toolstrip item collection.
        /// The menu text will be created based on the enum type's description
        /// and the specified suffix, while the enum item value will serve as the Tag.
        /// </summary>
        [NotNull]
        protected ToolStripMenuItem AddNewMenuItem([NotNull] Enum itemType, string suffix,
            [NotNull] ToolStripItemCollection destinationMenu)
        {
            var menuItem = CreateMenuItem(itemType, suffix);
            // Clicks on a submenu's drop-down items are forwarded to this strip's OnItemClicked.
            // This way, handlers of ItemClicked also see items that sit inside submenus.
            menuItem.DropDownItemClicked += (s, e) => { OnItemClicked(e); };

            destinationMenu.Add(menuItem);
            return menuItem;
        }

        /// <summary>
        /// Constructs a new combo box to serve a specific itemType and adds it at the end of the context menu.
        /// </summary>
        [NotNull]
        protected ToolStripComboBox AddNewLabeledComboBox(Enum boxType, bool usedForValueInput, bool zeroOnly = false)
        {
            AddNewLabel(boxType, boxType.GetDescription() + ":");
            var comboBox = CreateComboBox(boxType, usedForValueInput, zeroOnly);
            if (usedForValueInput)
            {
                RegisterInteractivityEvents(comboBox);                
            }
            else
            {
                // For selection-only boxes, a change commits through a click. Visible guards
                // against clicks fired while the menu is hidden, such as when items are filled or
                // preselected before showing.
                comboBox.SelectedIndexChanged += (s, e) => 
                { 
                    if(Visible)
                    {
                        comboBox.PerformClick();
                    }
                };
            }

            this.Items.Add(comboBox);
            return comboBox;
        }

        /// <summary>
        /// Used for text and value-input boxes. Leaving the box raises a click so handlers can read
        /// the edited value. Return only closes the menu, and that close causes the focus loss that
        /// commits the value.
        /// </summary>
        private void RegisterInteractivityEvents(ToolStripControlHost item)
        {            
            item.LostFocus += (s, e) => { 
                item.PerformClick(); 
            };
            item.KeyDown += (s, e) => 
            {
                if (e.KeyCode == Keys.Return)                
                {
                    this.Close();
                }
            };
        }

        /// <summary>
        /// Constructs a new set of menu items corresponding to all passed enum items flags (except for enumItemValue == 0)
        /// and adds them at the end of the context menu.
        /// If the FlagsAttribute is not defined on the enum, a single menu item is constructed.
        /// </summary>
        [NotNull, ItemNotNull]
        protected ToolStripMenuItem[] AddNewMenuItems([NotNull] Enum itemTypes)
        {
            // EnumerateFlags with true is the decomposition that skips the zero value, per the
            // summary.
            return itemTypes.EnumerateFlags(true).Select(AddNewMenuItem).ToArray();
        }

        /// <summary>
        /// Constructs a new set of menu items corresponding to list of selected graph data value types.
        /// If the number of lements is greater than 4, submenus are created.
        /// </summary>
        [NotNull, ItemNotNull]
        protected ToolStripMenuItem[] AddNewGraphDataMenuItems([NotNull, ItemNotNull] IList<GraphDataValueType> itemTypes)
        {
            // No submenus needed
            if (itemTypes.Count <= 4)
            {
                return AddNewGraphDataMenuItems(itemTypes, Items);
            }
            
            var menuItems = new List<ToolStripMenuItem>();
            // Try add items to existing submenu
            foreach (ContextMenuGraphDataSubmenuType submenuType in Enum.GetValues(typeof(ContextMenuGraphDataSubmenuType)))
            {
                // The indexer throws KeyNotFoundException if a ContextMenuGraphDataSubmenuType
                // value has no entry in GraphDataSubmenuMapper. Every enum value added to that
                // type therefore needs a mapper entry, even an empty array.
                var acceptedValueTypes = GraphDataSubmenuMapper[submenuType];
                // Intersect keeps the order of the mapper's array, not the caller's order, so
                // items inside a submenu follow the mapper. Submenus themselves appear in enum
                // declaration order.
                var submenuValueTypes = acceptedValueTypes.Intersect(itemTypes).ToArray();
                if (submenuValueTypes.Length == 0) // No item from the map in the itemTypes
                {
                    continue; // Try another submenu
                }

                // A group that matches one type gets that type as a plain top-level item rather
                // than a one-entry submenu. The returned array still contains it, which keeps the
                // count check balanced.
                if (submenuValueTypes.Length == 1) // No need for a submenu when one item
                {
                    var singleItem = AddNewGraphDataMenuItems(submenuValueTypes, Items);
                    menuItems.AddRange(singleItem);
                    continue;
                }
                
                var submenu = AddNewMenuItem(submenuType);

                // When a menu item with submenu is clicked then submenu is closed.
                // So the submenu was open first to have many items clickable
                // and now opened submenu cannot be accessed anymore
                // After clicking on submenu is closed, so everything is clickable
                submenu.DropDownOpened += (s , e) =>
                {
                    AutoClose = false;
                };

                submenu.DropDownClosed += (s, e) =>
                {
                    AutoClose = true;
                };

                submenu.DropDown.MouseEnter += (s, e) =>
                {
                    submenu.DropDown.AutoClose = false;
                };

                submenu.DropDown.MouseLeave += (s, e) =>
                {
                    submenu.DropDown.AutoClose = true;
                };

                var subMenuItems = AddNewGraphDataMenuItems(submenuValueTypes, submenu.DropDownItems);
                menuItems.AddRange(subMenuItems);
            }

            // Every requested type must end up in exactly one place, either as a single top-level
            // item or inside a submenu. A type that no submenu in the mapper lists is silently
            // skipped by the loop above, so the count check is what surfaces it. If a type is
            // listed under two submenu entries, it is added twice. The count then exceeds the
            // input and this also throws. Duplicate entries in itemTypes distort the count the
            // same way, because Intersect yields each value only once.
            if (itemTypes.Count != menuItems.Count)
            {
                throw new InvalidOperationException("Not all value types were added to the menu!" +
                    " Some of them are likely missing in GraphDataSubmenuMapper.");
            }

            return menuItems.ToArray();
        }

        /// <summary>
        /// Constructs a new set of menu items corresponding to list of selected graph data value types.
        /// </summary>
        [NotNull, ItemNotNull]
        protected ToolStripMenuItem[] AddNewGraphDataMenuItems([NotNull, ItemNotNull] IList<GraphDataValueType> itemTypes,
            [NotNull] ToolStripItemCollection destinationMenu)
        {
            var menuItems = new List<ToolStripMenuItem>();
            foreach (var item in itemTypes)
            {
                // The quantity description is appended after a space, so labels read as the type
                // description followed by its quantity.
                var menuItem = AddNewMenuItem(item, " " + item.GetValueQuantityDescription(), destinationMenu);
                menuItems.Add(menuItem);
            }

            return menuItems.ToArray();
        }

        /// <summary>
        /// Constructs a new set of menu items corresponding to all possible values of the passed enum and adds them
        /// at the end of the context menu. The TEnum type parameter must be an enumerated type, otherwise, an exception is thrown.
        /// </summary>
        [NotNull, ItemNotNull]
        protected ToolStripMenuItem[] AddNewMenuItems<TEnum>() where TEnum : struct, IConvertible
        {
            return AddNewMenuItems<TEnum>(this.Items);
        }

        /// <summary>
        /// Constructs a new set of menu items corresponding to all possible values of the passed enum and adds them
        /// at the end of the specified menu item. The TEnum type parameter must be an enumerated type, otherwise, an exception is thrown.
        /// </summary>
        [NotNull, ItemNotNull]
        protected ToolStripMenuItem[] AddNewMenuItems<TEnum>([NotNull] ToolStripItemCollection destinationMenu) where TEnum : struct, IConvertible
        {
            var t = typeof(TEnum);
            if (!t.IsEnum)
            {
                throw new ArgumentException("EnumT must be an enumerated type.");
            }

            var menuItems = new List<ToolStripMenuItem>();            
            foreach (Enum value in Enum.GetValues(t))
            {                
                // Zero-valued members, usually a None value, get no menu item.
                if (Convert.ToInt64(value) != 0)
                {
                    var menuItem = AddNewMenuItem(value, "", destinationMenu);
                    menuItems.Add(menuItem);
                }
                
            }
            
            return menuItems.ToArray();
        }

        /// <summary>
        /// Constructs a new set of combo boxes corresponding to all passed enum items flags (except for enumItemValue == 0)
        /// and adds them at the end of the context menu.
        /// If the FlagsAttribute is not defined on the enum, a single combo box is constructed.
        /// </summary>
        [NotNull, ItemNotNull]
        protected ToolStripComboBox[] AddNewComboBoxes(Enum boxTypes, bool usedForValueInput, bool zeroOnly = false)
        {
            return boxTypes.EnumerateFlags(true)
                .Select(boxType => AddNewLabeledComboBox(boxType, usedForValueInput, zeroOnly)).ToArray();
        }

        /// <summary>
        /// Gets a newly created separator item.
        /// </summary>
        private static ToolStripSeparator CreateSeparator()
        {
            return new ToolStripSeparator
            {
                BackColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ToolStripTopBackColor),
            };
        }

        /// <summary>
        /// Gets a newly created editable text box. No events are registered! E.g. the PerformClick is used only on item click even handle.
        /// </summary>
        private static ToolStripTextBox CreateTextBox()
        {
            // Titles are limited to 24 characters.
            return new ToolStripTextBox
            {
                MaxLength = 24,
                BorderStyle = BorderStyle.FixedSingle,
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft,                
            };
        }

        /// <summary>
        /// Gets a newly created label with the specified tag type and text. No events are registered.
        /// </summary>
        [NotNull]
        private static ToolStripLabel CreateLabel([CanBeNull] Enum labelType, [NotNull] string text)
        {
            return new ToolStripLabel(text) { Tag = labelType};
        }

        /// <summary>
        /// Gets a newly created menu item with the specified item type. No events are registered! E.g. the PerformClick is used only on item click even handle.
        /// </summary>
        [NotNull]
        private static ToolStripMenuItem CreateMenuItem([NotNull] Enum itemType, [NotNull] string suffix)
        {
            // IconToolStripButton is used as the ToolStripMenuItem here.
            return new IconToolStripButton { Text = itemType.GetDescription() + suffix, Tag = itemType };
        }

        /// <summary>
        /// Gets a newly created combo box with the specified combo box item type. No events are registered.
        /// </summary>
        [NotNull]
        private static ToolStripComboBox CreateComboBox([NotNull] Enum boxType, bool usedForValueInput, bool zeroOnly)
        {
            var comboBox = new ToolStripComboBox
            {
                Tag = boxType,
                DropDownStyle = usedForValueInput ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList,
            };
            if (usedForValueInput)
            {
                // Preset values only; because the style is DropDown, any other number can still be
                // typed.
                if (zeroOnly) { comboBox.Items.Add("0"); } else
                {
                    comboBox.Items.Add("1");
                    comboBox.Items.Add("2");
                    comboBox.Items.Add("5");
                    comboBox.Items.Add("10");
                    comboBox.Items.Add("20");
                    comboBox.Items.Add("30");
                    comboBox.Items.Add("50");
                    comboBox.Items.Add("100");
                    comboBox.Items.Add("200");
                    comboBox.Items.Add("500");
                    comboBox.Items.Add("1000");
                }
            }
            return comboBox;
        }

        /// <summary>
        /// Gets a control of the specified type that corresponds to the unique control in this context menu with the specified tag or null.
        /// If there is more than one control of this type with the specified tag, throws an ArgumentException.
        /// </summary>
        [CanBeNull]
        private TControl GetItemOrNull<TControl>([NotNull] object tagValue) where TControl : ToolStripItem
        {
            if (tagValue == null)
            {
                throw new ArgumentNullException("tagValue");
            }

            // Searches the whole tree, including submenu items. Tag matching uses Equals on the
            // boxed enum, so values of different enum types never match even when their numbers
            // are equal.
            var items = GetItemsOfType<TControl>().Where(item => item.Tag != null && item.Tag.Equals(tagValue)).ToArray();
            // Two controls of the same kind sharing a tag make every lookup for that tag throw.
            // Tags must stay unique per control type.
            if (items.Length > 1)
            {
                throw new ArgumentException("Unique control with the specified type and tag has not been found.");
            }

            return items.Length == 0 ? null : items[0];
        }

        /// <summary>
        /// Gets all controls of the specified type with a tag of a specific type. 
        /// </summary>
        [NotNull, ItemNotNull]
        private IEnumerable<TControl> GetItems<TControl>([NotNull] Type tagType) where TControl : ToolStripItem
        {
            if (tagType == null)
            {
                throw new ArgumentNullException("tagType");
            }

            // The exact runtime type is compared, so only tags of precisely that enum type are
            // returned. Labels and items with a null tag are excluded.
            return GetItemsOfType<TControl>().Where(item => item.Tag != null && item.Tag.GetType() == tagType);
        }

        /// <summary>
        /// Gets all controls of the specified control type for this menu context.
        /// </summary>        
        [NotNull, ItemNotNull]
        private IEnumerable<TControl> GetItemsOfType<TControl>() where TControl : ToolStripItem
        {
            return GetAllCollectionItems(Items).OfType<TControl>();
        }

        /// <summary>
        /// Gets all items contained in this toolstrip item collection and recursively all items in subcollections (i.e. in drop down menu items).
        /// </summary>
        [NotNull, ItemNotNull]
        private static IEnumerable<ToolStripItem> GetAllCollectionItems([NotNull] ToolStripItemCollection collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // Recursion goes only into ToolStripMenuItem drop-downs. Items in any other drop-down
            // kind are not found by the getters.
            foreach (ToolStripItem item in collection)
            {
                if (item == null)
                {
                    throw new InvalidOperationException("item cannot be null");
                }

                yield return item;

                if (item is ToolStripMenuItem menuItem)
                {
                    foreach (var childItem in GetAllCollectionItems(menuItem.DropDownItems))
                    {
                        yield return childItem;
                    }
                }
            }
        }

        /// <summary>
        /// Sets checked state of the menu items of checkedItems type.
        /// </summary>
        public void ExclusiveSetMenuItemsChecked([NotNull] Enum checkedItems, bool hasFlags)
        {
            var menuItems = GetMenuItems(checkedItems.GetType());
            if (hasFlags)
            {
                // With flags, an item is checked when all of its tag's bits are set in
                // checkedItems. A tag with value zero would always be checked.
                menuItems.ForEach(item => item.Checked = checkedItems.HasFlag((Enum)item.Tag));
            }
            else
            {
                menuItems.ForEach(item => item.Checked = checkedItems.Equals((Enum)item.Tag));
            }
        }

        /// <summary>
        /// Sets checked state of the menu items of GraphDataValueType types.
        /// </summary>
        protected void ExclusiveSetGraphDataItemsChecked([NotNull] IEnumerable<GraphDataValueType> valueTypes)
        {
            var menuItems = GetMenuItems(typeof(GraphDataValueType));
            // Every GraphDataValueType item is set, so items not in valueTypes are unchecked.
            // valueTypes is searched once per item; a lazy sequence is re-enumerated each time.
            menuItems.ForEach(item => item.Checked = valueTypes.Contains((GraphDataValueType)item.Tag));
        }

        [CanBeNull]
        protected static double? GetComboBoxValue([NotNull] ToolStripComboBox comboBox)
        {
            if (comboBox == null)
            {
                throw new ArgumentNullException("comboBox");
            }
            // comboBox.SelectedItem returns NULL until comboBox is selected...right click causes SelectedIndexChanged
            var text = comboBox.SelectedItem as string ?? comboBox.Text;
            return StringConversions.ConvertToNullable<double>(text);
        }

        /// <summary>
        /// Returns the result types that cannot be shown for the current 3D tensor method, so
        /// callers can hide them. 2D mode and NoTensorComputation hide nothing. An unrecognised
        /// method throws rather than hiding nothing.
        /// </summary>
        protected static IEnumerable<GraphDataValueType> GetNotSupportedTensorTypes(bool is2D)
        {
            if (is2D)
            {
                return new GraphDataValueType[0];
            }

            switch (SettingsLocator.Instance.GetSettings<ComputationSettings>().
                FullFieldMeasurementParameters.Tensor3DComputationMethod)
            {
                case Tensor3DComputationMethod.NoTensorComputation:
                    return new GraphDataValueType[0];

                // This list is shorter than the PhiOmegaTheta list. XStrainMax,
                // AverageXYStrainMin, YStrainMin and the three shear and von Mises stress types
                // stay available here.
                case Tensor3DComputationMethod.PhiComputationOnly:
                    return new[]
                    {                
                        GraphDataValueType.XStrainMin,
                        GraphDataValueType.AverageXYStrainMax,
                        GraphDataValueType.ReferenceToCurrentInPlaneShear,
                        GraphDataValueType.YStrainMax,
                        GraphDataValueType.MaxInPlaneShear,
                        GraphDataValueType.MainX,
                        GraphDataValueType.ReferenceThickness,
                        GraphDataValueType.CurrentThickness,
                        GraphDataValueType.ThicknessReductionRatio,
                        GraphDataValueType.MainY,
                        GraphDataValueType.ZStress,
                        GraphDataValueType.XStrainRateMax,
                        GraphDataValueType.YStrainRateMax,
                        GraphDataValueType.AverageXYStrainRateMax,
                    };

                case Tensor3DComputationMethod.PhiOmegaThetaComputation:
                    return new[]
                    {
                        GraphDataValueType.XStrainMin,
                        GraphDataValueType.XStrainMax,
                        GraphDataValueType.AverageXYStrainMin,
                        GraphDataValueType.AverageXYStrainMax,
                        GraphDataValueType.YStrainMin,
                        GraphDataValueType.ReferenceToCurrentInPlaneShear,
                        GraphDataValueType.YStrainMax,
                        GraphDataValueType.InPlaneShearStress,
                        GraphDataValueType.MaxInPlaneShearStress,
                        GraphDataValueType.VonMisesStress,
                        GraphDataValueType.MaxInPlaneShear,
                        GraphDataValueType.MainX,
                        GraphDataValueType.ReferenceThickness,
                        GraphDataValueType.CurrentThickness,
                        GraphDataValueType.ThicknessReductionRatio,
                        GraphDataValueType.MainY,
                        GraphDataValueType.ZStress,
                        GraphDataValueType.XStrainRateMax,
                        GraphDataValueType.YStrainRateMax,
                        GraphDataValueType.AverageXYStrainRateMax,
                    };

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }



        /// <summary>
        /// Gets the list of displayed values shown in combo box
        /// </summary>
        [NotNull, ItemNotNull]
        public GraphDataValueType[] DisplayedValueItems { get; private set; }

        protected void UpdateDisplayedValueItems([NotNull, ItemNotNull] GraphDataValueType[] visibleTypes, GraphDataValueType selectedType,
            Enum menuItemType)
        {
            DisplayedValueItems = visibleTypes;

            // The combo box must already exist for menuItemType; a missing one gives null and the
            // next line throws.
            var comboBox = GetComboBoxOrNull(menuItemType);
            comboBox.Items.Clear();
            comboBox.Items.AddRange(DisplayedValueItems.Select(item => item.GetDescription()).Cast<object>().ToArray());

            // Selection is by description text, so selectedType must be in visibleTypes or nothing
            // is selected.
            comboBox.SelectedItem = selectedType.GetDescription();
            
        }
    }
}
