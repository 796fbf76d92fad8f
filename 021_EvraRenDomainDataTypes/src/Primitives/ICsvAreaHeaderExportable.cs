/*
 * Produces CSV header names, varying with coordinate options, camera count and whether the scene
 * is 3D.
 */
using System.Collections.Generic;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface ICsvAreaHeaderExportable
    {
        IEnumerable<string> ExtractCsvHeaders(bool includeImageCoordinates, int numberOfCameras, bool includeSceneCoordinates, bool sceneIs3D);
    }
}
