namespace EvraRen.Domain.DataTypes
{
    using System.Runtime.Serialization;
    using Geometry;
    using EvraRen.Utilities;

    /// <summary>
    /// Stores the transformation values of the FEA model.
    /// </summary>
    [DataContract]
    public struct FeaModelTransformationSettings
    {
        /// <summary>
        /// Translation on localData.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DoublePoint Translation;

        /// <summary>
        /// Rotation on localData.
        /// rotation.X is angle, rotation.Y is rotation axis: x = 0, y = 1, z = 2.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DoublePoint Rotation;

        /// <summary>
        /// Mirroring the DIC data, flipping the direction of the displacements.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool Flipped;

        /// <summary>
        /// Changes the <see cref="FeaModelTransformationSettings"/> to set new <see cref="Translation"/> value.
        /// </summary>
        /// <param name="translation">New translation value.</param>
        /// <returns>The new object with the new translation.</returns>
        public FeaModelTransformationSettings ChangeTranslation(DoublePoint translation)
        {
            // Treated as immutable: every change method copies all three fields, so a new field
            // must be added to each of them.
            return new FeaModelTransformationSettings { Translation = translation, Rotation = Rotation, Flipped = Flipped };
        }

        /// <summary>
        /// Changes the <see cref="FeaModelTransformationSettings"/> to set new <see cref="Rotation"/> value.
        /// </summary>
        /// <param name="rotation">New rotation value.</param>
        /// <returns>The new object with the new rotation.</returns>
        public FeaModelTransformationSettings ChangeRotation(DoublePoint rotation)
        {
            // Rotation packs two values into a point: X is the angle and Y is the axis index, 0, 1
            // or 2 for x, y or z; nothing here checks the axis index.
            return new FeaModelTransformationSettings { Translation = Translation, Rotation = rotation, Flipped = Flipped };
        }

        /// <summary>
        /// Changes the <see cref="FeaModelTransformationSettings"/> to flip data or not.
        /// </summary>
        /// <param name="flipped">Flag to determine if data should be flipped or not.</param>
        /// <returns>The new object with the performed flip.</returns>
        public FeaModelTransformationSettings Flip(bool flipped)
        {
            // Replaces only the flag; translation and rotation are copied unchanged.
            return new FeaModelTransformationSettings { Translation = Translation, Rotation = Rotation, Flipped = flipped };
        }
    }
}
