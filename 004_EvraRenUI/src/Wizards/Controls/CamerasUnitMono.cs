/*
 * Holds exactly one camera preview and accepts any dropped camera. It reports an unfinished
 * message while it is empty.
 */
using System.Collections.Generic;
using EvraRen.Domain.DataTypes;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Wizards.Controls
{
    internal class CamerasUnitMono : CamerasUnit
    {
        private const int MinCameraPreviewsCount = 1;
        private const int MaxCameraPreviewsCount = 1;

        public CamerasUnitMono()
            : base(MinCameraPreviewsCount, MaxCameraPreviewsCount)
        {
        }

        public override SceneGroupConfigType Type => SceneGroupConfigType.Mono;

        public override IReadOnlyList<string> ValidateCameraUnit()
        {
            var messages = new List<string>();
            if (!IsFinished)
            {
                messages.Add(UiStrings.camerasUnitMonoNotFinished);
            }

            return messages;
        }

        /// <summary>
        /// Any drop is accepted; DragEnter already refuses a second preview.
        /// </summary>
        protected override bool ValidateDroppedCameraPreview(CameraPreview preview)
        {
            return true;
        }
    }
}
