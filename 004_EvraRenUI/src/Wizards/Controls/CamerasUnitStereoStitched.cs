/*
 * Holds three or more previews for a stitched stereo group, refusing thermal cameras, duplicates
 * and image-count mismatches with warnings.
 */
using System.Collections.Generic;
using EvraRen.Domain.DataTypes;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Wizards.Controls
{
    internal class CamerasUnitStereoStitched : CamerasUnit
    {
        /// <summary>
        /// At least three previews, with no upper bound.
        /// </summary>
        private const int MinCameraPreviewsCount = 3;
        private const int MaxCameraPreviewsCount = int.MaxValue;

        public CamerasUnitStereoStitched()
            : base(MinCameraPreviewsCount, MaxCameraPreviewsCount)
        {
        }

        public override SceneGroupConfigType Type => SceneGroupConfigType.StitchedStereo;

        public override IReadOnlyList<string> ValidateCameraUnit()
        {
            var messages = new List<string>();
            if (!IsFinished)
            {
                messages.Add(UiStrings.camerasUnitStereoStitchedNotFinished);
            }

            return messages;
        }

        protected override bool ValidateDroppedCameraPreview(CameraPreview preview)
        {
            // Every thermal camera is refused, whereas the stitched mono unit allows one.
            if (preview.DeviceCameraInfo?.ThermalCameraInfo != null)
            {
                MessageReporter.ReportWarning(UiStrings.camerasUnitInfraMonoOnly, null);
                return false;
            }

            // Duplicates and mismatched image counts are then refused, in the same order as in the
            // stitched mono unit.
            if (Contains(preview))
            {
                MessageReporter.ReportWarning(UiStrings.camerasUnitStereoStitchedNotUnique, null);
                return false;
            }

            if (!ImportedImagesCountMatch(preview.GetImageCount()))
            {
                MessageReporter.ReportWarning(UiStrings.camerasUnitStitchedImportedImageCntMismatch, null);
                return false;
            }

            return true;
        }
    }
}
