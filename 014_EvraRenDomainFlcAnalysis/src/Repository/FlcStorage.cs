/*
 * Keeps the FLC settings of one analysis: geometry, crack line, selected paths with one enable
 * flag each, and section parameters, all serialized through data contracts. Setting geometry or
 * crack line raises a change event, and replacing the paths resets every flag to true, so flags
 * match the path count after each set. IReadOnlyFlcStorage sees the same arrays through read-only
 * list views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;

namespace EvraRen.Domain.FlcAnalysis.Repository
{
    [DataContract]
    public class FlcStorage : IFlcPathInfo, IPathInfo, IReadOnlyFlcStorage
    {
        #region Private Variables

        [DataMember(Name = "GeometryMm", EmitDefaultValue = false)]
        private int _geometryMm;

        [DataMember(Name = "CrackLine", EmitDefaultValue = false)]
        private DoubleLine _crackLine;

        [DataMember(Name = "SelectedPaths", EmitDefaultValue = false)]
        private ISelectedPath[] _selectedPaths;

        #endregion

        #region Public Properties

        public event EventHandler GeometryChanged;

        public int GeometryMm
        {
            get { return _geometryMm; }
            set
            {
                // Equal values are ignored, so GeometryChanged fires only on a real change.
                if (_geometryMm == value)
                {
                    return;
                }

                _geometryMm = value;
                GeometryChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Linear shape of the crack estimated to the size of session setup's measurement window.
        /// </summary>
        public DoubleLine CrackLine
        {
            get { return _crackLine; }
            set
            {
                // Unlike GeometryMm, every set raises CrackLineChanged, even with an equal line.
                _crackLine = value;
                CrackLineChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler CrackLineChanged;

        IReadOnlyList<ISelectedPath> IReadOnlyFlcStorage.SelectedPaths => _selectedPaths;

        IReadOnlyList<bool> IReadOnlyFlcStorage.PathFlags => PathFlags;

        public IList<ISelectedPath> SelectedPaths
        {
            get { return _selectedPaths; }
            set
            {
                // A null list clears both paths and flags; a list with null entries throws and
                // leaves the previous state unchanged.
                if (value != null)
                {
                    if (value.Any(a => a == null))
                    {
                        throw new ArgumentException("Value can be null, but array items cannot.");
                    }
                }

                // The paths are copied into a new array, so later changes to the caller's list are
                // not seen here.
                _selectedPaths = value?.ToArray();
                PathFlags = _selectedPaths == null ? null : GetAllFlagsEnabled(_selectedPaths.Length);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public bool[] PathFlags { get; private set; }

        [DataMember]
        public SectionParameters SectionParameters { get; set; } = new SectionParameters();

        #endregion

        #region Private Methods

        /// <summary>
        /// When stored data has paths but no flags, every path is enabled after loading.
        /// </summary>
        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            if (PathFlags == null && SelectedPaths != null)
            {
                PathFlags = GetAllFlagsEnabled(SelectedPaths.Count);
            }
        }

        private static bool[] GetAllFlagsEnabled(int count)
        {
            return Enumerable.Repeat(true, count).ToArray();
        }

        #endregion
    }
}
