/*
 * On project open, applies the graph parameters from the presentation settings, fills the view's
 * series selector with the identifiers of every enabled reference graph data unit, and then
 * selects the first series. ShowGraphData walks every stored frame and builds two parallel arrays,
 * frame-relative time and measured value, for one series and passes them to the view.
 * CheckReferenceIndexInRange asks the user to confirm when the project's reference frame lies
 * outside a chosen frame range.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using log4net;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Windows
{
	public class MeasuredDataImportToolPresenter :
		MasterViewProjectLifetimeAwarePresenter<IMeasuredDataImportToolView>
	{
		#region Constructors

		protected MeasuredDataImportToolPresenter(EvraRenApplicationUiServices appServices,
			IMeasuredDataImportToolView view)
			: base(appServices, view)
		{
		}

		#endregion

		#region Methods

		protected override void OnProjectOpened()
		{
			InitMeasuredGraphSeriesSelector();

			// Runs after the selector has been filled, so index 0 refers to the first enabled
			// series.
			MasterView.SetActiveSeriesIndex(0);
		}

		protected override void OnProjectClosing()
		{
		}

		private void InitMeasuredGraphSeriesSelector()
		{
			var presentationSettings =
				SettingsLocator.Instance.GetSettings<PresentationSettings>();
			MasterView.SetGraphParameters(presentationSettings.GraphParameters);
			//set items (series)
			var seriesItems = ProjectStorageOrNull.GetReferenceGraphData(ExternalDataBackstopType.None)
				.GetAllEnabledGraphDataUnits()
				.Select(item => item.SeriesIdentifier).ToArray();
			MasterView.SetMeasuredGraphSeriesSelectorItems(seriesItems);
		}

		/// <summary>
		/// Collects the measured values of the given series for all frames
		/// and shows them in the graph.
		/// </summary>
		public void ShowGraphData(GraphDataSeriesIdentifier outputValue)
		{
			List<double> frameRelativeTimeData = new List<double>();
			List<double> dataValues = new List<double>();
			for (int i = 0; i < ProjectStorageOrNull.FrameStorage.Count; i++)
			{
				var dataUnit =
					ProjectStorageOrNull.GetGraphData(i, ExternalDataBackstopType.None)
						.GetEnabledGraphDataUnit(outputValue.ToString());
				frameRelativeTimeData.Add(ProjectStorageOrNull.FrameStorage.GetMeasuredData(i).FrameRelativeTimeSeconds);
				// A frame without this enabled series yields NaN, so both arrays keep one entry
				// per frame and stay aligned; e.g. if frame 2 lacks the series, its time is still
				// added and the value at index 2 is NaN.
				dataValues.Add(dataUnit?.DataValue ?? double.NaN);
			}

			MasterView.AddMeasuredData(outputValue.ToString(), frameRelativeTimeData.ToArray(), dataValues.ToArray());
		}

		public bool CheckReferenceIndexInRange(int rangeStart, int rangeEnd)
		{
			int refFrameIndex = ProjectStorageOrNull.ReferenceFrameIndexOrNegative;
			// Both bounds are inclusive, so reference 10 with range 0..10 passes; a negative index
			// falls below any non-negative rangeStart and also triggers the question.
			if (refFrameIndex < rangeStart || refFrameIndex > rangeEnd)
			{
				var question = PresenterStrings.referenceOutsideRange;
				// Only an explicit No rejects the range; any other answer returns true.
				if (MessageReporter.AskYesNoQuestion(question, false).Result == EnhancedDialogResult.No)
				{
					return false;
				}
			}

			return true;
		}

		#endregion
	}
}
