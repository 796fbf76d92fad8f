/*
 * Variant of the single-camera sequence correlator in which every correlated frame immediately
 * becomes the new reference. After the base class stores the positions for a frame, the correlator
 * is rebuilt on that frame, while the reference points stay the ones given at construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.Computation.Computers
{
    internal class PivPointSequenceCorrelator : MonoSequenceCorrelator
    {
        public PivPointSequenceCorrelator(CountedRef<CameraFrameData> refFrameData, DoublePoint[] refPoints, Size? customTemplateSize, DoublePoint[][] includedTemplateBoundaries = null, DoublePoint[][] excludedTemplateBoundaries = null) 
            : base(refFrameData, refPoints, customTemplateSize, includedTemplateBoundaries, excludedTemplateBoundaries) { }

        public override void Correlate(IList<CountedRef<CameraFrameData>> frames)
        {
            // Results are read against the old reference before it is replaced.
            base.Correlate(frames);

            ChangeReferenceFrame(frames);
        }

        public void ChangeReferenceFrame(IList<CountedRef<CameraFrameData>> frames)
        {
            if (frames == null) throw new ArgumentNullException(nameof(frames));
            // Same one-frame rule as the base Correlate.
            LegacyContract.Requires<ArgumentException>(frames.Count == 1);

            ReInitCorrelator(frames[0]);
        }
    }
}
