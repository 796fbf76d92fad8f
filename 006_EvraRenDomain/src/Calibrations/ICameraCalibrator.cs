/*
 * Calibrator contract: AddImages returns one flag per image, CanCalibrate and Compute take flags
 * that select what to use, and the outcome is read from IsCalibrated and ImageErrors.
 */
namespace EvraRen.Domain.Calibrations
{
    using System;
    using Sobriety.Geometry;

    internal interface ICameraCalibrator : IDisposable
    {
        bool IsCalibrated { get; }

        double[] ImageErrors { get; }

        bool[] AddImages(Matrix<byte>[] images);

        bool CanCalibrate(bool[] flags);

        CameraCalibration Compute(bool[] flags);
    }
}
