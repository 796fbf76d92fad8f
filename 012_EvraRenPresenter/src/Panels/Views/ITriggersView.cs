using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Triggers;
using EvraRen.Presenter.Base;
using System.Collections.Generic;

namespace EvraRen.Presenter.Panels.Views;

/// <summary>
/// View contract for editing triggers.
/// </summary>
public interface ITriggersView : IPanelView
{
    /// <summary>
    /// Initializes the trigger panel.
    /// </summary>
    /// <param name="graphDataSeries">Instance used to initialize the source property of LtValStreaming.</param>
    /// <param name="sceneFps">Frame rate settings of the current scene.</param>
    /// <param name="triggers">Trigger parameters list to be initialized.</param>
    /// <param name="loopTriggers">Value used to display/hide loop times.</param>
    void InitializeDomainValues(GraphDataSeriesIdentifier[] graphDataSeries, DecimalValueAndRange[] sceneFps, IList<TriggerParameters> triggers, bool loopTriggers);
}
