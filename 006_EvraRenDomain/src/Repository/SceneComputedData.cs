/*
 * Pairs per-image tracked data with scene-level tracked data as one result object, rejecting null
 * for either part at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.Repository
{
    /// <summary>
    /// Immutability comes from get-only properties assigned once; the image list is stored as
    /// passed, not copied.
    /// </summary>
    [ImmutableObject(true)]
    public class SceneComputedData
    {
        public SceneComputedData(IReadOnlyList<ImageTrackedData> imageData, RealTrackedData sceneData)
        {
            ImageData = imageData ?? throw new ArgumentNullException(nameof(imageData));
            SceneData = sceneData ?? throw new ArgumentNullException(nameof(sceneData));
        }

        public IReadOnlyList<ImageTrackedData> ImageData { get; }

        public RealTrackedData SceneData { get; }
    }
}
