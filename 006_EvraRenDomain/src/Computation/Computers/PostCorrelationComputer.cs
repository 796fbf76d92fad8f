using System;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.Computation.Computers
{
    /// <summary>
    /// Holds one manager per tracked primitive and passes each step to it by the primitive's
    /// position.
    /// </summary>
    internal class PostCorrelationComputer
    {
        #region attributes
        #region dependent properties
        private readonly IPostCorrelationPrimitiveManager[] _managers;
        #endregion dependent properties

        #region independent properties
        private readonly IMmToPxConverter _mmToPxConverter;
        #endregion independent properties
        #endregion attributes

        #region methods
        #region public
        /// <summary>
        /// Initializes a new instance of the <see cref="PostCorrelationComputer" /> class.
        /// </summary>
        /// <param name="refInfo">ReferenceTrackedData.</param>
        /// <param name="refData">RealTrackedData.</param>
        /// <param name="measuredData">The measured data = DUT measured parameters.</param>
        /// <param name="isStereo">True if stereo computation is running.</param>
        /// <param name="mmToPxConverter">Vector converter from mm to px.</param>
        /// <exception cref="System.ArgumentNullException">
        /// refInfo is null
        /// or refData is null.
        /// </exception>
        public PostCorrelationComputer(ReferenceTrackedData refInfo, RealTrackedData refData, IMeasuredData measuredData, bool isStereo, IMmToPxConverter mmToPxConverter)
        {
            if (refInfo == null)
            {
                throw new ArgumentNullException("refInfo");
            }
            if (refData == null)
            {
                throw new ArgumentNullException("refData");
            }
            // Runs before the managers are built because they are paired with primitives by index,
            // so both lists must line up.
            refData.CheckConsistency(refInfo);

            var refPrimitives = refInfo.AllPrimitives;
            var refDataPrimitives = refData.AllPrimitives;
            // Zip stops at the shorter list, so only pairs present in both lists get a manager.
            // The factory may return null, and every loop below skips null entries.
            _managers = refPrimitives.Zip(refDataPrimitives, (info, data) => PostCorrelationManagerFactory.Create(info, data, measuredData, refInfo.ConstantProvider, isStereo)).ToArray();
            _mmToPxConverter = mmToPxConverter;
        }

        /// <summary>
        /// Recomputes the correlated data in mm.
        /// </summary>
        /// <param name="data">The data to be recomputed.</param>
        /// <param name="measuredData">The measured data.</param>
        /// <exception cref="ArgumentNullException">data is null
        /// or measuredData is null.</exception>
        public void Recompute(RealTrackedData data, MeasuredData measuredData)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (measuredData == null)
            {
                throw new ArgumentNullException("measuredData");
            }

            // The data passed in must keep the primitive order used at construction, since manager
            // i is applied to primitive i.
            for (int i = 0; i < _managers.Length; i++)
            {
                if (_managers[i] != null)
                {
                    _managers[i].Recompute(data.AllPrimitives[i], measuredData);
                }
            }
        }

        /// <summary>
        /// Updates the reference informations about specified data.
        /// </summary>
        /// <param name="info">The reference info.</param>
        /// <exception cref="System.ArgumentNullException">
        /// info is null.
        /// </exception>
        public void UpdateDataInfo(ReferenceTrackedData info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // Same index pairing as in Recompute; primitive i of the reference info must match
            // manager i.
            for (int i = 0; i < _managers.Length; i++)
            {
                if (_managers[i] != null)
                {
                    _managers[i].UpdateReferenceInfo(info.AllPrimitives[i]);
                }
            }
        }

        /// <summary>
        /// Updates the image (deformed) data from already computed data.
        /// </summary>
        /// <param name="data">The data that has primitives in Pxs.</param>
        public void UpdateImageData(ImageTrackedData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // The image data gets the converter given at construction, not one supplied per call.
            for (int i = 0; i < _managers.Length; i++)
            {
                if (_managers[i] != null)
                {
                    _managers[i].UpdateImageData(data.AllPrimitives[i], _mmToPxConverter);
                }
            }
        }

        /// <summary>
        /// Updates the real (in mm) data from already computed data.
        /// </summary>
        /// <param name="data">The data that has primitives in mm.</param>
        public void UpdateRealData(RealTrackedData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            for (int i = 0; i < _managers.Length; i++)
            {
                if (_managers[i] != null)
                {
                    _managers[i].UpdateRealData(data.AllPrimitives[i]);
                }
            }
        }

        #endregion public
        #endregion methods
    }
}
