/*
 * Common view contract on top of IDisposable: enabled state, cursor control, window identity, UI
 * link, close veto, reinitialization from a presenter factory, and resource release.
 */
using System;
using System.ComponentModel;

namespace EvraRen.Presenter.Base
{
    public interface IView : IDisposable
    {
        bool Enabled { get; set; }

        ICursorManager CursorManager { get; }

        /// <summary>
        /// These attributes keep Id, Link and VetoWindowClose out of the designer's property grid
        /// and its generated code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        WindowId Id { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        IUserInterfaceLink Link { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool VetoWindowClose { get; set; }

        void Reinitialize(IPresenterFactory factory);

        void ReleaseResources();
    }
}
