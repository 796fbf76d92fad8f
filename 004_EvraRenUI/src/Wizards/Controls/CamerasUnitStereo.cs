/*
 * Holds a pair of exactly two previews and is finished only when both are present. Drops of
 * duplicate cameras or of sources with a different image count are refused with a warning.
 */
using System.Collections.Generic;
using EvraRen.Domain.DataTypes;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Wizards.Controls
{
    internal class CamerasUnitStereo : CamerasUnit
    {
        private const int MinCameraPreviewsCount = 2;
        private const int MaxCameraPreviewsCount = 2;

        public CamerasUnitStereo()
            : base(MinCameraPreviewsCount, MaxCameraPreviewsCount)
        {
        }

        public override SceneGroupConfigType Type => SceneGroupConfigType.Stereo;

        public override IReadOnlyList<string> ValidateCameraUnit()
        {
            var messages = new List<string>();
            if (!IsFinished)
            {
                messages.Add(UiStrings.camerasUnitStereoNotFinished);
            }

            return messages;
        }

        /// <summary>
        /// Unlike the stitched units, thermal cameras are not checked here; only duplicates and
        /// mismatched image counts are refused.
        /// </summary>
        protected override bool ValidateDroppedCameraPreview(CameraPreview preview)
        {
            if (Contains(preview))
            {
                MessageReporter.ReportWarning(UiStrings.camerasUnitCamerasInPairIsNotUnique, null);
                return false;
            }

            if (!ImportedImagesCountMatch(preview.GetImageCount()))
            {
                MessageReporter.ReportWarning(UiStrings.camerasUnitStereoImportedImageCntMismatch, null);
                return false;
            }

            return true;
        }
    }
}
