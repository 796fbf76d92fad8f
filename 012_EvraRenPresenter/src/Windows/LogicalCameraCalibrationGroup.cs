/*
 * Groups the calibrator for one calibration with the frame descriptions collected for it and the
 * resulting calibration. The parameterless constructor leaves Calibrator null, which Dispose
 * tolerates through the null-conditional call.
 */
using System;
using System.Collections.Generic;

using EvraRen.Domain.Calibrations;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Windows.Views;

namespace EvraRen.Presenter.Windows;

public class LogicalCameraCalibrationGroup : IDisposable
{
	public LogicalCameraCalibrationGroup(CalibrationType calibrationType,
		CalibrationParameters gridPars)
	{
		if (gridPars == null)
			throw new ArgumentNullException();

		Calibrator = new GenericCameraCalibrator(calibrationType, gridPars);
	}


	public LogicalCameraCalibrationGroup()
	{
	}


	public GenericCameraCalibrator Calibrator
	{
		get;
	}


	public List<CalibrationFrameDescriptionInfo> FrameDescriptions
	{
		get;
	} = new List<CalibrationFrameDescriptionInfo>();


	public CameraCalibration Calibration
	{
		get;
		set;
	}



	public void Dispose()
	{
		Calibrator?.Dispose();
	}
}
