/*
 * Holds the settings for writing a video file: path, frame range, step, frame rate, a
 * computed-frames-only flag and the format. One constructor reads these from the open project and
 * the presentation settings. The other takes them explicitly and can reverse the direction.
 * GetVideoFormat passes the stored choice through ToVideoFormat to get the writer's VideoFormat.
 */
using System;
using DigitalImageCorrelation.IO;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Base.DataTypes
{
    public struct SaveVideoInfo
    {
        public readonly string VideoFilePath;

        public readonly int RangeStart;

        public readonly int RangeEnd;

        public readonly int FrameStep;

        public readonly double Fps;

        public readonly bool OnlyComputedFrames;

        private readonly SaveVideoFormat _format;

        /// <summary>
        /// The range runs from the project's reference frame to its end frame. The step is 1 when
        /// the reference comes first and -1 otherwise, including when both are equal. The format is
        /// fixed to Motion JPEG here.
        /// </summary>
        public SaveVideoInfo(string videoFilePath, ProjectStorage projectStorage)
        {
            if (projectStorage == null)
            {
                throw new InvalidOperationException("Cannot save video files when the project is closed.");
            }

            RecordedDataPlaybackParameters playbackParameters = SettingsLocator.Instance.GetSettings<PresentationSettings>().RecordedDataPlaybackParameters;
            VideoFilePath = videoFilePath;
            RangeStart = projectStorage.ReferenceFrameIndexOrNegative;
            RangeEnd = projectStorage.EndFrameIndexOrNegative;
            Fps = playbackParameters.Fps;
            FrameStep = projectStorage.ReferenceFrameIndexOrNegative < projectStorage.EndFrameIndexOrNegative ? 1 : -1;
            OnlyComputedFrames = playbackParameters.PlayOnlyComputedFrames;
            _format = SaveVideoFormat.MotionJpeg;
        }

        /// <summary>
        /// With recordBackwards the bounds swap and the step is negated, so start 10, end 50, step
        /// 2 becomes start 50, end 10, step -2.
        /// </summary>
        public SaveVideoInfo(string videoFilePath, int rangeStart, int rangeEnd, double fps, int frameStep, bool onlyComputedFrames, bool recordBackwards, SaveVideoFormat format)
        {
            VideoFilePath = videoFilePath;
            Fps = fps;
            OnlyComputedFrames = onlyComputedFrames;
            if (recordBackwards)
            {
                RangeStart = rangeEnd;
                RangeEnd = rangeStart;
                FrameStep = -frameStep;
            }
            else
            {
                RangeStart = rangeStart;
                RangeEnd = rangeEnd;
                FrameStep = frameStep;
            }

            _format = format;
        }

        public VideoFormat GetVideoFormat()
        {
            return ToVideoFormat(_format);
        }

        /// <summary>
        /// Maps Yuv420 to a custom FourCC code and MotionJpeg to the built-in format. Any other
        /// value, such as an integer cast to the enum, throws NotSupportedException.
        /// </summary>
        public static VideoFormat ToVideoFormat(SaveVideoFormat videoFormat)
        {
            switch (videoFormat)
            {
                case SaveVideoFormat.Yuv420:
                    return VideoFormat.CustomFourCcCode((sbyte) 'I', (sbyte) 'Y', (sbyte) 'U', (sbyte) 'V');

                case SaveVideoFormat.MotionJpeg:
                    return VideoFormat.MotionJpeg();

                default:
                    throw new NotSupportedException();
            }
        }
    }
}
