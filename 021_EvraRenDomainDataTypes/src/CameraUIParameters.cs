namespace EvraRen.Domain.DataTypes
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Describes various UI properties/parameters, which should be captured/remembered during the test run and be used in the result.
    /// </summary>
    [DataContract(Name = "CameraUIParameters")]
    public struct CameraUiParameters
    {
        /// <summary>
        /// Gets a value that describes whether the camera view is flipped horizontally or not.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool FlippedH;

        /// <summary>
        /// Gets a value that describes whether the camera view is flipped vertically or not.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool FlippedV;

        /// <summary>
        /// Gets a value that describes whether the camera view is rotated to the left or not.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool RotatedL;

        /// <summary>
        /// Gets a value that describes whether the camera view is rotated to the right or not.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool RotatedR;

        /// <summary>
        /// Gets a value that describes whether the labels are hidden or not.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool LabelsHidden;

        /// <summary>
        /// Gets a value that describes whether the measurement helper is visible or not.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool TargeterVisible;

        /// <summary>
        /// Gets or sets the x coordinate of the measurement helper's first vertical line in mm.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public float? TargeterFirstVerticalLine;

        /// <summary>
        /// Gets or sets the x coordinate of the measurement helper's second vertical line in mm.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public float? TargeterSecondVerticalLine;

        /// <summary>
        /// Gets or sets the y coordinate of the measurement helper's first horizontal line in mm.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public float? TargeterFirstHorizontalLine;

        /// <summary>
        /// Gets or sets the y coordinate of the measurement helper's second horizontal line in mm.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public float? TargeterSecondHorizontalLine;

        /// <summary>
        /// Changes the <see cref="CameraUiParameters"/> to flip the camera view horizontally or not.
        /// </summary>
        /// <param name="isFlipped">If passed <see langword="true"/>, the view will be flipped, otherwise will not.</param>
        /// <returns>The new object with the changed property.</returns>
        public CameraUiParameters FlipH(bool isFlipped)
        {
            // The struct is treated as immutable: each With-style method copies every field and
            // changes one. A field added to the struct must be copied here and in every sibling
            // method, or it silently resets to its default.
            return new CameraUiParameters
            {
                FlippedH = isFlipped,
                FlippedV = FlippedV,
                RotatedL = RotatedL,
                RotatedR = RotatedR,
                LabelsHidden = LabelsHidden,
                TargeterVisible = TargeterVisible,
                TargeterFirstVerticalLine = TargeterFirstVerticalLine,
                TargeterSecondVerticalLine = TargeterSecondVerticalLine,
                TargeterFirstHorizontalLine = TargeterFirstHorizontalLine,
                TargeterSecondHorizontalLine = TargeterSecondHorizontalLine,
            };
        }

        /// <summary>
        /// Changes the <see cref="CameraUiParameters"/> to flip the camera view vertically or not.
        /// </summary>
        /// <param name="isFlipped">If passed <see langword="true"/>, the view will be flipped, otherwise will not.</param>
        /// <returns>The new object with the changed property.</returns>
        public CameraUiParameters FlipV(bool isFlipped)
        {
            // Copies all fields and replaces only FlippedV; keep the field list in step with
            // FlipH.
            return new CameraUiParameters
            {
                FlippedH = FlippedH,
                FlippedV = isFlipped,
                RotatedL = RotatedL,
                RotatedR = RotatedR,
                LabelsHidden = LabelsHidden,
                TargeterVisible = TargeterVisible,
                TargeterFirstVerticalLine = TargeterFirstVerticalLine,
                TargeterSecondVerticalLine = TargeterSecondVerticalLine,
                TargeterFirstHorizontalLine = TargeterFirstHorizontalLine,
                TargeterSecondHorizontalLine = TargeterSecondHorizontalLine,
            };
        }

        /// <summary>
        /// Changes the <see cref="CameraUiParameters"/> to rotate the camera view to the left or not.
        /// </summary>
        /// <param name="isRotated">If passed <see langword="true"/>, the view will be rotated, otherwise will not.</param>
        /// <returns>The new object with the changed property.</returns>
        public CameraUiParameters RotateL(bool isRotated)
        {
            // RotatedL and RotatedR are set independently, so nothing here stops both being true
            // at once; callers decide how that combination is shown.
            return new CameraUiParameters
            {
                FlippedH = FlippedH,
                FlippedV = FlippedV,
                RotatedL = isRotated,
                RotatedR = RotatedR,
                LabelsHidden = LabelsHidden,
                TargeterVisible = TargeterVisible,
                TargeterFirstVerticalLine = TargeterFirstVerticalLine,
                TargeterSecondVerticalLine = TargeterSecondVerticalLine,
                TargeterFirstHorizontalLine = TargeterFirstHorizontalLine,
                TargeterSecondHorizontalLine = TargeterSecondHorizontalLine,

            };
        }

        /// <summary>
        /// Changes the <see cref="CameraUiParameters"/> to rotate the camera view to the right or not.
        /// </summary>
        /// <param name="isRotated">If passed <see langword="true"/>, the view will be rotated, otherwise will not.</param>
        /// <returns>The new object with the changed property.</returns>
        public CameraUiParameters RotateR(bool isRotated)
        {
            // Replaces only RotatedR; the opposite rotation flag is left as it was.
            return new CameraUiParameters
            {
                FlippedH = FlippedH,
                FlippedV = FlippedV,
                RotatedL = RotatedL,
                RotatedR = isRotated,
                LabelsHidden = LabelsHidden,
                TargeterVisible = TargeterVisible,
                TargeterFirstVerticalLine = TargeterFirstVerticalLine,
                TargeterSecondVerticalLine = TargeterSecondVerticalLine,
                TargeterFirstHorizontalLine = TargeterFirstHorizontalLine,
                TargeterSecondHorizontalLine = TargeterSecondHorizontalLine,
            };
        }

        /// <summary>
        /// Changes the <see cref="CameraUiParameters"/> to hide or show the labels.
        /// </summary>
        /// <param name="areHidden">If passed <see langword="true"/>, the labels will be hidden, otherwise will be shown.</param>
        /// <returns>The new object with the changed property.</returns>
        public CameraUiParameters ShowOrHideLabels(bool areHidden)
        {
            // The argument means "hidden", so true hides the labels and false shows them.
            return new CameraUiParameters
            {
                FlippedH = FlippedH,
                FlippedV = FlippedV,
                RotatedL = RotatedL,
                RotatedR = RotatedR,
                LabelsHidden = areHidden,
                TargeterVisible = TargeterVisible,
                TargeterFirstVerticalLine = TargeterFirstVerticalLine,
                TargeterSecondVerticalLine = TargeterSecondVerticalLine,
                TargeterFirstHorizontalLine = TargeterFirstHorizontalLine,
                TargeterSecondHorizontalLine = TargeterSecondHorizontalLine,
            };
        }

        /// <summary>
        /// Changes the <see cref="CameraUiParameters"/> to show or hide the targeter.
        /// </summary>
        /// <param name="isVisible">If passed <see langword="true"/>, the targeter will be visible, otherwise will be hidden.</param>
        /// <returns>The new object with the changed property.</returns>
        public CameraUiParameters ShowOrHideTargeter(bool isVisible)
        {
            // The argument means "visible", the opposite sense from ShowOrHideLabels.
            return new CameraUiParameters
            {
                FlippedH = FlippedH,
                FlippedV = FlippedV,
                RotatedL = RotatedL,
                RotatedR = RotatedR,
                LabelsHidden = LabelsHidden,
                TargeterVisible = isVisible,
                TargeterFirstVerticalLine = TargeterFirstVerticalLine,
                TargeterSecondVerticalLine = TargeterSecondVerticalLine,
                TargeterFirstHorizontalLine = TargeterFirstHorizontalLine,
                TargeterSecondHorizontalLine = TargeterSecondHorizontalLine,
            };
        }

        /// <summary>
        /// Changes the <see cref="CameraUiParameters"/> to reset the targeter to the initial state.
        /// </summary>
        /// <returns>The new object with the targeter reset.</returns>
        public CameraUiParameters ResetTargeter()
        {
            // Null line positions mean "not placed yet"; with EmitDefaultValue = false they are
            // left out of the serialized data. Visibility is kept, so a visible targeter stays
            // visible after the reset.
            return new CameraUiParameters
            {
                FlippedH = FlippedH,
                FlippedV = FlippedV,
                RotatedL = RotatedL,
                RotatedR = RotatedR,
                LabelsHidden = LabelsHidden,
                TargeterVisible = TargeterVisible,
                TargeterFirstVerticalLine = null,
                TargeterSecondVerticalLine = null,
                TargeterFirstHorizontalLine = null,
                TargeterSecondHorizontalLine = null,
            };
        }

        /// <summary>
        /// Changes the <see cref="CameraUiParameters"/> to move the targeter's lines to the new locations.
        /// <para>No check are performed on the input parameters.</para>
        /// </summary>
        /// <param name="firstVerticalLine">The x coordinate of the first vertical line in mm.</param>
        /// <param name="secondVerticalLine">The x coordinate of the second vertical line in mm.</param>
        /// <param name="firstHorizontalLine">The y coordinate of the first horizontal line in mm.</param>
        /// <param name="secondHorizontalLine">The y coordinate of the second horizontal line in mm.</param>
        /// <returns>The new object with the targeter's lines moved.</returns>
        public CameraUiParameters MoveTargeter(
            float firstVerticalLine,
            float secondVerticalLine,
            float firstHorizontalLine,
            float secondHorizontalLine)
        {
            // Values are stored as given: no ordering between first and second lines and no range
            // check, so a second line may lie before the first.
            return new CameraUiParameters
            {
                FlippedH = FlippedH,
                FlippedV = FlippedV,
                RotatedL = RotatedL,
                RotatedR = RotatedR,
                LabelsHidden = LabelsHidden,
                TargeterVisible = TargeterVisible,
                TargeterFirstVerticalLine = firstVerticalLine,
                TargeterSecondVerticalLine = secondVerticalLine,
                TargeterFirstHorizontalLine = firstHorizontalLine,
                TargeterSecondHorizontalLine = secondHorizontalLine,
            };
        }
    }
}
