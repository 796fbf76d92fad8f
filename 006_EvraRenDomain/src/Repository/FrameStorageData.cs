/*
 * Pairs the metadata for a measured data set with the paths of its frame images, and stores both
 * as a data contract.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes;

namespace EvraRen.Domain.Repository
{
    [ImmutableObject(true)]
    [DataContract]
    public class FrameStorageData
    {
        // Paths to individual images.
        [DataMember(Name = nameof(FramePaths))]
        private readonly string[] _framePaths;

        /// <summary>
        /// Only measuredData is checked for null. framePaths is stored as given, so FramePaths can
        /// be null.
        /// </summary>
        public FrameStorageData(MeasuredData measuredData, string[] framePaths)
        {
            MeasuredData = measuredData ?? throw new ArgumentNullException(nameof(measuredData));
            _framePaths = framePaths;
        }

        /// <summary>
        /// Meta-data for the measured data.
        /// Cannot be null.
        /// </summary>
        [DataMember]
        public MeasuredData MeasuredData { get; private set; }

        /// <summary>
        /// Returns the backing array itself, not a copy. It is serialized under the name FramePaths
        /// through the field's DataMember.
        /// </summary>
        public IReadOnlyList<string> FramePaths => _framePaths;
    }
}
