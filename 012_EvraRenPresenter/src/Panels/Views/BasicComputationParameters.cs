/*
 * Groups four computation settings into a mutable value type: template width and height,
 * correlation speed, and the correlated parameters used as the transformation type. Because it is
 * a struct, assignment copies it, so changing a copy leaves the source unchanged.
 */
using EvraRen.Domain.Computation.Trackers;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using System.Drawing;
using Sobriety.Geometry;
using Color = Sobriety.Geometry.Color;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Presenter.Panels.Views
{
    public struct BasicComputationParameters
    {
        public int TemplateWidth;
        public int TemplateHeight;
        public CorrelationSpeed CorrelationSpeed;
        public CorrelatedParameters TransformationType;
    }
}
