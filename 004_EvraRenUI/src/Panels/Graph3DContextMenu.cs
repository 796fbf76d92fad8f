/*
 * Builds the right-click menu of a 3D graph view from enum-keyed menu items and combo boxes,
 * grouped by separators: rotation pivot and axis alignment, image and video export, display
 * toggles, then the color-map and displayed-value controls. The displayed-value combo box is
 * filled separately by UpdateDisplayedValueItems. A small extension converts double-precision
 * points to single-precision 3D points.
 */
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvasBase;

namespace EvraRen.UI.Panels {
    internal class Graph3DContextMenu : AggregatedEnumMenuBase {
        public Graph3DContextMenu() : base(false, null) {
            AddNewLabeledComboBox(Graph3DContextMenuComboBoxType.ViewRotationPivot, false, false);
            AddNewMenuItem(Graph3DContextMenuActionType.LockRotationPivot);
            AddNewMenuItem(Graph3DContextMenuActionType.AlignRotationToXAxis);
            AddNewMenuItem(Graph3DContextMenuActionType.AlignRotationToYAxis);
            AddNewMenuItem(Graph3DContextMenuActionType.AlignRotationToZAxis);
            AddNewSeparator();

            AddNewMenuItem(Graph3DContextMenuActionType.CopyGraphToClipboard);
            AddNewMenuItem(Graph3DContextMenuActionType.SaveGraphAs);
            AddNewMenuItem(Graph3DContextMenuActionType.SaveVideoSequence);
            // Added hidden, and the constructor never shows it, so it appears only if other code
            // sets Visible.
            AddNewMenuItem(Graph3DContextMenuActionType.StopVideoSequence).Visible = false;
            AddNewSeparator();

            AddNewMenuItem(Graph3DContextMenuActionType.OrthographicProjection);
            AddNewMenuItem(Graph3DContextMenuActionType.InvertColors);
            AddNewMenuItem(Graph3DContextMenuActionType.HideLabels);
            AddNewMenuItem(Graph3DContextMenuActionType.HideTextures);
            AddNewSeparator();

            // These color-map controls and the surfaces item below start disabled and are not
            // enabled in this class.
            AddNewMenuItem(Graph3DContextMenuActionType.HideColorMap).Enabled = false;
            AddNewMenuItem(Graph3DContextMenuActionType.HideColorScale).Enabled = false;

            AddNewLabeledComboBox(Graph3DContextMenuComboBoxType.DisplayedValue, false, false).Enabled = false;
            AddNewSeparator();

            AddNewMenuItem(Graph3DContextMenuActionType.ViewSurfacesSlashAreas).Enabled = false;
        }
        /// <summary>
        /// Reads the value types from the area's global ranges. It drops those returned by
        /// GetNotSupportedTensorTypes(false) and also TemperatureToTime, then hands the rest and
        /// the area's current DisplayedDataType to the base method to refill the DisplayedValue
        /// combo box.
        /// </summary>
        public void UpdateDisplayedValueItems(ReferencePolygonalArea referenceInfo) {
            GraphDataValueType[] valueTypes = referenceInfo.GlobalRanges.GetValueTypes();
            IEnumerable<GraphDataValueType> notSupportedValueTypes = GetNotSupportedTensorTypes(false);
            // Except yields distinct elements, so a repeated value type appears only once.
            GraphDataValueType[] supportedValueTypes = valueTypes.Except(notSupportedValueTypes).Except(new[] {GraphDataValueType.TemperatureToTime}).ToArray();
            base.UpdateDisplayedValueItems(supportedValueTypes, referenceInfo.DisplayedDataType, Graph3DContextMenuComboBoxType.DisplayedValue);
        }
    }
    internal static class DoublePointExtensions {
        /// <summary>
        /// The double-to-float casts round each coordinate, and a value beyond float range becomes
        /// infinity.
        /// </summary>
        internal static PointF3D ToPointF3D(this DoublePoint pt) { return new PointF3D((float) pt.X, (float) pt.Y, (float) pt.Z); }
    }
}
