/*
 * Wraps a deep-learning crack detector that works on images. The constructor sets it up from the
 * reference frame's image, the crack probe's axis start as the crack-free point, the rigid-plane
 * probe positions and the axis vector. DetectCrack then runs it on each later frame's image, and a
 * null tip becomes DoublePoint.Invalid.
 */
using System.Linq;
using DigitalImageCorrelation;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.Misc;
using EvraRen.Utilities;
using Sobriety.Geometry;

namespace EvraRen.Domain.Computation.Trackers
{
    internal sealed class DcbCrackDetector
    {
        private readonly BaseCrackDetector _detector;

        public DcbCrackDetector(CountedRef<CameraFrameData> refFrame, 
            ReferenceCrackProbe refCrackProbe,
            System.Collections.Generic.IList<ReferenceRigidPlaneProbe> refRigidPlaneProbes)
        {
            var initialImage = refFrame.Value.GetDicImage();
            var noCrackPoint = refCrackProbe.Axis.StartPoint.ToPoint2F();
            var points = refRigidPlaneProbes.Select(item => item.Position.ToPoint2F()).ToArray();
            // Unlike the axis vector in CtCrackDetector, this one is passed without normalizing.
            // The probe's StrictGrowDirection flag is copied into the detector options.
            _detector = DeepLearningCrackDetector.Create(initialImage, noCrackPoint, points, refCrackProbe.Axis.Vector.ToPoint2F(),
                new CrackDetectorOptions()
                {
                    StrictGrowDirection = refCrackProbe.StrictGrowDirection,
                });
        }

        public DoublePoint DetectCrack(CountedRef<CameraFrameData> frame)
        {
            var crackTip = _detector.Detect(frame.Value.GetDicImage());
            return crackTip == null ? DoublePoint.Invalid : new DoublePoint(crackTip.Value);
        }
    }
}
