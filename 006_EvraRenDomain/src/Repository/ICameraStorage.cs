/*
 * Contract for one camera's stored data: a read-only list of computed image data, reference and
 * image measuring data, frame resolution and a settable displayed bitmap. Through
 * IUiParametersStorage it also carries read-write UI parameters.
 */
namespace EvraRen.Domain.Repository
{
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using System.Drawing;
    using DataTypes;
    using DataTypes.TrackedData;
    using Computation.Computers;
    using Cameras;
    using DataTypes.Primitives;
    using log4net;
    using Utilities;
    using TrackerType = Computation.Trackers.TrackerType;

    public interface ICameraStorage : IUiParametersStorage
    {
        IReadOnlyList<ImageTrackedData> ComputedImageData { get; }

        ReferenceTrackedData ReferenceData { get; }

        [DataMember]
        ReferenceTrackedData ImageMeasuringData { get; }

        Size FrameResolution { get; }

        Bitmap DisplayedImage { get; set; }
    }
}
