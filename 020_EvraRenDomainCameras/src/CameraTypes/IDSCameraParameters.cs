using System;
using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Ids camera parameters.
    /// </summary>
    public class IDSCameraParameters : MemberwiseEqualityAndClonableObject
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="IDSCameraParameters"/> class.
        /// </summary>
        public IDSCameraParameters()
        {
            // Every default is assigned through its checking setter, so each one must lie inside
            // the accepted range or the constructor throws.
            MaximumFPSLimitPercent = 98;
            SynchronizationFpsLimitPercent = 100;
            UseOptimalPixelClock = true;
            PixelClockTestingPeriodMs = 5000;
            FallbackPixelClockMHz = 384;
        }
        #endregion
        #region Public Methods
        private double _maximumFpsLimitPercent;
        /// <summary>
        /// Gets or sets FPS Limit in percent. The value 100% means that no decrease of the input frame rate is done.
        /// </summary>
        /// <value>Maximum fps limit in percent (0% - 100%).</value>
        /// <exception cref="ArgumentOutOfRangeException">value</exception>
        [LocalizedDisplayName("maximumFPSLimit"),
        LocalizedDescription("maximumFPSLimitDesc")]
        public double MaximumFPSLimitPercent
        {
            get { return _maximumFpsLimitPercent; }
            set
            {
                // The range (0, 100] is half open: zero is rejected here, unlike the sync limit,
                // which accepts it.
                if (value <= 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                _maximumFpsLimitPercent = value;
            }
        }

        private double _synchronizationFpsLimitPercent;
        /// <summary>
        /// Gets or sets FPS Limit in percent during Sync test.
        /// The value 100% means that no decrease of the input frame rate is done.
        /// A value of 0% will send no sync pulses at all.
        /// </summary>
        /// <value>Maximum fps limit in percent (0% - 100%).</value>
        /// <exception cref="ArgumentOutOfRangeException">value</exception>
        [LocalizedDisplayName("synchronizationFpsLimit"),
        LocalizedDescription("synchronizationFpsLimitDesc")]
        public double SynchronizationFpsLimitPercent
        {
            get { return _synchronizationFpsLimitPercent; }
            set
            {
                // Zero is allowed here and means no sync pulses are sent at all.
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                _synchronizationFpsLimitPercent = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether SurferCAM should use optimum pixel clock.
        /// </summary>
        /// <value>Use optimal pixel clock.</value>
        [LocalizedDisplayName("useOptimalPixelClock"),
        LocalizedDescription("useOptimalPixelClockDesc"),
        TypeConverter(typeof(YesNoBooleanConverter))]
        public bool UseOptimalPixelClock { get; set; }

        private int _pixelClockTestingPeriodMs;
        /// <summary>
        /// If <see cref="UseOptimalPixelClock"/> is used this parameter defines the duration of testing period.
        /// </summary>
        /// <value>Pixel clock test period in milliseconds (between 4 to 20) seconds.</value>
        /// <exception cref="ArgumentOutOfRangeException">value is not from [4000 ... 20000]</exception>
        [LocalizedDisplayName("pixelClockTestingPeriod"),
        LocalizedDescription("pixelClockTestingPeriodDesc")]
        public int PixelClockTestingPeriodMs
        {
            get { return _pixelClockTestingPeriodMs; }
            set
            {
                // The period must lie between 4000 and 20000 milliseconds inclusive, that is 4 to
                // 20 seconds; the default of 5000 is inside it.
                if (value < 4000 || value > 20000)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                _pixelClockTestingPeriodMs = value;
            }
        }

        private int _fallbackPixelClockMHz;
        /// <summary>
        /// If <see cref="UseOptimalPixelClock"/> is not used this parameter directly defines the pixel clock to be set.
        /// </summary>
        /// <value>Fall back pixel clock in MHz.</value>
        /// <exception cref="ArgumentOutOfRangeException">value is not positive</exception>
        [LocalizedDisplayName("fallbackPixelClockMHz"),
        LocalizedDescription("fallbackPixelClockMHzDesc")]
        public int FallbackPixelClockMHz
        {
            get { return _fallbackPixelClockMHz; }
            set
            {
                // Only strictly positive clock values are accepted.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                _fallbackPixelClockMHz = value;
            }
        }
        #endregion
    }
}
