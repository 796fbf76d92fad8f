/*
 * Cross-section graph panel whose section picks go to a CadFeaValidationPresenter. Reinitialize
 * must run before any selection change, since the presenter field stays null until then.
 */
using System;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Windows;

namespace EvraRen.UI.Panels
{
    public sealed partial class CadFeaCrossSectionGraphPanel :
        AreaCrossSectionGraphPanel,
        ICadFeaCrossSectionGraphView
    {
        #region Fields

        /// <summary>
        /// Lazy, so the presenter is only resolved on first use.
        /// </summary>
        private Lazy<CadFeaValidationPresenter> _presenter;

        #endregion

        #region Methods

        /// <summary>
        /// Asks the presenter to show the chosen section's data in this panel's graph.
        /// </summary>
        protected override void OnSectionSelectionChanged(int sectionIndex)
        {
            _presenter.Value.ShowCrossSectionDataInGraph(sectionIndex);
        }

        /// <summary>
        /// Reuses a presenter the factory already has and creates one only when the factory returns
        /// null.
        /// </summary>
        public override void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.GetPresenter<CadFeaValidationPresenter>() ??
                         factory.CreatePresenter<CadFeaValidationPresenter>();
        }

        #endregion
    }
}
