/*
 * Shows project notes text, with a flag saying whether it is RTF-formatted.
 */
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

public interface IProjectNotesView : IPanelView
{
    void SetProjectNotes(string notes, bool rtfFormatted);
}
