/*
 * Supplies the chart image currently shown, returned as a string.
 */
namespace EvraRen.Presenter.Base.DataTypes
{
    public interface IDisplayedChartImageProvider
    {
        string AcquireDisplayedImage();
    }
}
