/*
 * Holds two or more previews for a stitched mono group. A drop is refused with a warning if it
 * would be a second thermal camera, a duplicate, or an image-count mismatch.
 */
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Wizards.Controls
{
    internal class CamerasUnitMonoStitched : CamerasUnit
    {
        private const int MinCameraPreviewsCount = 2;
        /// <summary>
        /// There is no upper limit, so the add icon is never hidden for being full.
        /// </summary>
        private const int MaxCameraPreviewsCount = int.MaxValue;

        public CamerasUnitMonoStitched()
            : base(MinCameraPreviewsCount, MaxCameraPreviewsCount)
        {
        }

        public override SceneGroupConfigType Type => SceneGroupConfigType.StitchedMono;

        public override IReadOnlyList<string> ValidateCameraUnit()
        {
            var messages = new List<string>();
            if (!IsFinished)
            {
                messages.Add(UiStrings.camerasUnitMonoStitchedNotFinished);
            }

            return messages;
        }

        protected override bool ValidateDroppedCameraPreview(CameraPreview preview)
        {
            var previews = GetCameraPreviews();

            // At most one thermal camera is allowed per group; a second one is refused.
            if (preview.DeviceCameraInfo?.ThermalCameraInfo != null)
            {
                if (previews.Any(item => item.DeviceCameraInfo?.ThermalCameraInfo != null))
                {
                    MessageReporter.ReportWarning(UiStrings.camerasUnitInfraOneOnly, null);
                    return false;
                }
            }

            // Duplicates and then mismatched image counts are refused, each with its own warning,
            // checked in that order.
            if (Contains(preview))
            {
                MessageReporter.ReportWarning(UiStrings.camerasUnitMonoStitchedNotUnique, null);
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
