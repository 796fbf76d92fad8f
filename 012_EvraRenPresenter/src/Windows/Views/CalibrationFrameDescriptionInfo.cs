/*
 * Holds display data for one calibration frame: the id given at construction, a local creation
 * time, and a description, file path and spacing that start empty or at -1.
 */
using System;

namespace EvraRen.Presenter.Windows.Views
{
    public class CalibrationFrameDescriptionInfo
    {
        public CalibrationFrameDescriptionInfo(int frameId)
        {
            FrameId = frameId;
            Description = "";
            Time = DateTime.Now;
            FilePath = "";
            ErrorPx = -1;
            SpacingMm = -1;
        }

        public int FrameId { get; }
        public string Description { get; set; }
        public DateTime Time { get; }
        public string FilePath { get; set; }
        public double ErrorPx { get; }
        public double SpacingMm { get; set; }
    }
}
