/*
 * Bit flags for the 3D graph context menu, covering rotation pivot and axis alignment, copying and
 * saving images or video sequences, projection, colors and the hiding of labels, textures, color
 * map and scale. Each of the fifteen non-zero members uses its own bit from 0x01 to 0x4000, so any
 * combination fits in an int.
 */
using System;

namespace EvraRen.UI.Panels {
    [Flags]
    internal enum Graph3DContextMenuActionType {
                                                               None                     = 0x00,
        [LocalizedDescription("lockRotationPivot"     )] LockRotationPivot        = 0x01,
        [LocalizedDescription("copyGraph"             )] CopyGraphToClipboard     = 0x02,
        [LocalizedDescription("saveGraphAs"           )] SaveGraphAs              = 0x04,
        [LocalizedDescription("saveVideoSequence"     )] SaveVideoSequence        = 0x08,
        [LocalizedDescription("stopVideoSequence"     )] StopVideoSequence        = 0x10,
        [LocalizedDescription("orthographicProjection")] OrthographicProjection   = 0x20,
        [LocalizedDescription("invertColors"          )] InvertColors             = 0x40,
        [LocalizedDescription("hideLabels"            )] HideLabels               = 0x80,
        [LocalizedDescription("hideTextures"          )] HideTextures             = 0x100,
        [LocalizedDescription("hideColorMap"          )] HideColorMap             = 0x200,
        [LocalizedDescription("hideColorScale"        )] HideColorScale           = 0x400,
        /// <summary>
        /// One alignment flag per axis, X, Y and Z, each on its own bit.
        /// </summary>
        [LocalizedDescription("alignRotationToXAxis"  )] AlignRotationToXAxis     = 0x800,
        [LocalizedDescription("alignRotationToYAxis"  )] AlignRotationToYAxis     = 0x1000,
        [LocalizedDescription("alignRotationToZAxis"  )] AlignRotationToZAxis     = 0x2000,
        [LocalizedDescription("viewSurfacesSlashAreas"   )] ViewSurfacesSlashAreas      = 0x4000
    }
}
