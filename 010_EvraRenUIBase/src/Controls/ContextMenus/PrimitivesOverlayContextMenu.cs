/*
 * Builds and shows the right-click menu for an overlay primitive. The constructor decides once
 * which controls exist, in a fixed order: graph-data items with their bulk actions, the
 * custom-probe selector, then the vector, crack-method and tensor combos, the value combos, and
 * finally the action items. Restricted UI access, licensed features and
 * PrimitivesOverlayContextMenuFlags trim what is built. Show runs on each use: it binds the menu
 * to a primitive index, sets the title, and enables controls from the given masks. It then
 * overrides some controls for decorators, applies checked actions and opens the menu at a
 * location.
 */
using EvraRen.LicenseManager;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;

using OpenGLCanvas2DLib;


using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace EvraRen.UI.Base.Controls.ContextMenus
{
    public class PrimitivesOverlayContextMenu : PrimitivesOverlayMenuBase
    {
        /// <summary>
        /// Kept past construction because Show needs the decorator flag; the other flags matter
        /// only while building.
        /// </summary>
        readonly PrimitivesOverlayContextMenuFlags _flags;

        public PrimitivesOverlayContextMenu(PrimitiveType primitiveType, OpenGLCanvas2D glCanvas, ReferenceTrackedData referenceDataPx, IList<GraphDataValueType> graphDataTypes, ContextMenuValueType valueTypes, ContextMenuActionType actionTypes, PrimitivesOverlayContextMenuFlags flags) : base(primitiveType, glCanvas, referenceDataPx)
        {
            _flags = flags;

            // Restricted mode applies only when registration reports restricted UI access and
            // ShowAllPrimitivesInRestrictedMode is off; with that setting on, the full menu is
            // built.
            bool isUiAccessRestricted = RegistrationManager.Instance.IsUiAccessRestricted &&
                                        !Base.Properties.Settings.Default.SystemParameters.RestrictedAccessParameters.ShowAllPrimitivesInRestrictedMode;

            // Intersect keeps the order of graphDataTypes and drops duplicates as well as any type
            // outside NonRestrictedGraphDataTypes.
            var availableGraphValueTypes = isUiAccessRestricted
                ? graphDataTypes.Intersect(ContextMenuTypeExtensions.NonRestrictedGraphDataTypes).ToArray()
                : graphDataTypes;
            // The separator and bulk graph-data actions are added only when at least one
            // graph-data item was created; an empty list leaves out the whole section.
            if (AddNewGraphDataMenuItems(availableGraphValueTypes).Length > 0)
            {
                // ReSharper disable once VirtualMemberCallInConstructor
                AddNewSeparator();
                if (!isUiAccessRestricted)
                {
                    // Starts from every graph-data action and clears only the one that does not
                    // apply.
                    var actionType = FlagEnumHelpers.AllEnums<ContextMenuGraphDataActionType>();
                    var isAdvancedReportingEnabled = RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.AdvancedReporting);
                    //'Set for all Probes of type' are disabled for singleton samples
                    if (flags.HasFlag(PrimitivesOverlayContextMenuFlags.IsSingleton) || !isAdvancedReportingEnabled)
                    {
                        actionType &= ~ContextMenuGraphDataActionType.SetForAllProbesOfType;
                    }
                    AddNewMenuItems(actionType);
                    AddNewSeparator();
                }
            }

            if (flags.HasFlag(PrimitivesOverlayContextMenuFlags.HasValueSelection))
            {
                AddNewMenuItems(GraphDataSelectorType.CustomProbe);
                AddNewSeparator();
            }

            if (flags.HasFlag(PrimitivesOverlayContextMenuFlags.HasVectorSelection))
            {
                var vectorTypes = (ContextMenuVectorType[])Enum.GetValues(typeof(ContextMenuVectorType));
                var cmbBox = AddNewLabeledComboBox(ContextMenuValueType.DisplayedVector, false, false);
                cmbBox.Items.Clear();
                // Clear first so the list holds exactly one description per vector type, in
                // Enum.GetValues order.
                cmbBox.Items.AddRange(vectorTypes.Select(item => item.GetDescription()).Cast<object>().ToArray());
            }

            var licenceMapper = RegistrationManager.Instance.CurrentMapper;
            // The crack-method combo depends on the primitive type and the CrackGrowth license,
            // not on the flags.
            if (primitiveType == PrimitiveType.CrackProbe && licenceMapper.GetFeatureBool(LicensedFeature.CrackGrowth))
            {
                var methodTypes = (CrackDetectionMethod[])Enum.GetValues(typeof(CrackDetectionMethod));
                var cmbBox = AddNewLabeledComboBox(ContextMenuValueType.CrackDetectionMethod, false, false);
                cmbBox.Items.Clear();
                cmbBox.Items.AddRange(methodTypes.Select(item => item.GetDescription()).Cast<object>().ToArray());
                // Widens only the drop-down list, by 100 pixels past its current width; the combo
                // itself keeps its size.
                cmbBox.DropDownWidth = cmbBox.DropDownWidth + 100;
            }

            if (flags.HasFlag(PrimitivesOverlayContextMenuFlags.HasTensorTypeSelection))
            {
                var tensorTypes = (EnhancedTensorType[])Enum.GetValues(typeof(EnhancedTensorType));
                var cmbBox = AddNewLabeledComboBox(ContextMenuValueType.TensorType, false, false);
                cmbBox.Items.Clear();
                cmbBox.Items.AddRange(tensorTypes.Select(item => item.GetDescription()).Cast<object>().ToArray());
                cmbBox.DropDownWidth = cmbBox.DropDownWidth + 100;
            }

            var availableValueTypes = isUiAccessRestricted ? valueTypes & ~ContextMenuValueType.CrossSectionArea : valueTypes;

            // The value mask is split in two. For Length | YoungsModulus, the first call gets
            // Length and the second call gets YoungsModulus.
            var addedComboBoxes = AddNewComboBoxes(availableValueTypes & ~(ContextMenuValueType.YoungsModulus | ContextMenuValueType.PoissonRatio), true, false);
            addedComboBoxes = addedComboBoxes.Concat(AddNewComboBoxes(availableValueTypes & (ContextMenuValueType.YoungsModulus | ContextMenuValueType.PoissonRatio), true, true)).ToArray();


            if (flags.HasFlag(PrimitivesOverlayContextMenuFlags.HasVectorSelection) ||
                flags.HasFlag(PrimitivesOverlayContextMenuFlags.HasTensorTypeSelection) ||
                addedComboBoxes.Length > 0)
            {
                // ReSharper disable once VirtualMemberCallInConstructor
                AddNewSeparator();
            }

            // In restricted mode the RestrictedActionTypes bits are cleared, so those items are
            // never created and Show cannot enable them.
            var availableActionTypes = isUiAccessRestricted ? actionTypes & ~RestrictedActionTypes : actionTypes;
            AddNewMenuItems(availableActionTypes);
        }

        const ContextMenuActionType RestrictedActionTypes = ContextMenuActionType.CrossSectionAreaCalculator |
                                                            ContextMenuActionType.StartPointFixed |
                                                            ContextMenuActionType.EndPointFixed |
                                                            ContextMenuActionType.ConvertToRigid |
                                                            ContextMenuActionType.ConvertToPoint |
                                                            ContextMenuActionType.ConvertToPoints |
                                                            ContextMenuActionType.ConvertToLine |
                                                            ContextMenuActionType.ConvertToChain |
                                                            ContextMenuActionType.ConvertToPolyline |
                                                            ContextMenuActionType.ConvertToNeckGauge |
                                                            ContextMenuActionType.Hide;

        public void Show(int primitiveIndex, string primitiveName, GraphDataValueType[] notSupportedTypes, ContextMenuValueType enabledValueTypes,
            ContextMenuActionType enabledActionTypes, ContextMenuActionType checkedActionTypes, bool is2D, bool isDecorator, PointF imageLocation)
        {
            SetPrimitiveIndex(primitiveIndex);

            // A null or empty name hides the title box, but its text is still assigned.
            EditableTitleTxtBox.Visible = !string.IsNullOrEmpty(primitiveName);
            EditableTitleTxtBox.Text = primitiveName;

            var notSupportedTensorTypes = GetNotSupportedTensorTypes(is2D);
            GetMenuItems(typeof(GraphDataValueType)).ForEach(item =>
            {
                // An item is enabled only if its type is in neither notSupportedTypes nor the
                // tensor types unsupported for the given is2D. The cast expects every such item to
                // carry a GraphDataValueType tag.
                item.Enabled = !notSupportedTypes.Contains((GraphDataValueType)item.Tag) && !notSupportedTensorTypes.Contains((GraphDataValueType)item.Tag);
            });

            GetComboBoxes(typeof(ContextMenuValueType)).ForEach(item =>
            {
                // HasFlag requires every bit of the tag to be in the mask. With enabledValueTypes
                // = Length | Width, the Width combo is enabled and the Height combo is disabled.
                item.Enabled = enabledValueTypes.HasFlag((Enum)item.Tag);
            });

            GetMenuItems(typeof(ContextMenuActionType)).ForEach(item =>
            {
                item.Enabled = enabledActionTypes.HasFlag((Enum)item.Tag);
            });

            // Runs after the general enabling, so for decorators without the support flag these
            // controls end up disabled even when the enabled masks include them.
            if (isDecorator && !_flags.HasFlag(PrimitivesOverlayContextMenuFlags.SupportsConversionsAndDividerManipulationInDecoratorInstances))
            {
                GetComboBoxes(typeof(ContextMenuValueType)).Where(item => ContextMenuValueType.Dividers.HasFlag((Enum)item.Tag)).ForEach(item =>
                {
                    item.Enabled = false;
                });
                GetComboBoxes(typeof(ContextMenuValueType)).Where(item => ContextMenuValueType.Segments.HasFlag((Enum)item.Tag)).ForEach(item =>
                {
                    item.Enabled = false;
                });
                GetMenuItems(typeof(ContextMenuActionType)).Where(item => (ContextMenuActionType.FreeEdit | ContextMenuActionType.ConvertToRigid | ContextMenuActionType.ConvertToPoint | ContextMenuActionType.ConvertToPoints | ContextMenuActionType.ConvertToLine | ContextMenuActionType.ConvertToChain | ContextMenuActionType.ConvertToPolyline | ContextMenuActionType.ConvertToNeckGauge).HasFlag((Enum)item.Tag)).ForEach(item =>
                {
                    item.Enabled = false;
                });
            }

            ExclusiveSetMenuItemsChecked(checkedActionTypes, true);

            // Opens the menu only after the index, title and item states are set for this
            // primitive.
            Show(imageLocation);
        }
    }
}
