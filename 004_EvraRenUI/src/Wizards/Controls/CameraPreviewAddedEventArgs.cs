/*
 * Carries the CameraPreview that a CamerasUnit has just added, for its CameraPreviewAdded event.
 */
using System;

namespace EvraRen.UI.Wizards.Controls
{
    internal class CameraPreviewAddedEventArgs : EventArgs
    {
        public CameraPreviewAddedEventArgs(CameraPreview preview)
        {
            CameraPreview = preview;
        }

        public CameraPreview CameraPreview { get; }
    }
}
