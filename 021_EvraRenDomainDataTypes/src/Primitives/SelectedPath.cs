using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Named, ordered path of selected points. The name must be non-empty and the point sequence
    /// non-null.
    /// </summary>
    [DataContract]
    public class SelectedPath : ISelectedPath
    {
        public SelectedPath(IEnumerable<ISelectedPoint> selectedPoints, string name)
        {
            if (selectedPoints == null) throw new ArgumentNullException("selectedPoints");
            LegacyContract.Requires<ArgumentException>(!string.IsNullOrEmpty(name));
            // Copies the points into an array so later changes to the caller's sequence don't
            // reach this path.
            Points = selectedPoints.ToArray();
            Name = name;
        }

        [DataMember(IsRequired = true)]
        public IList<ISelectedPoint> Points { get; private set; }
        [DataMember(IsRequired = true)]
        public string Name { get; private set; }

        [OnDeserialized]
        // ReSharper disable once UnusedParameter.Local
        void CheckInvariants(StreamingContext c)
        {
        }
    }
}
