using System;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace EvraRen.Domain.Cameras.Devices.HighSpeed
{
	/// <summary>
	/// Communication method / physical interface.
	/// </summary>
	internal enum PdcInterfaceCode
	{
		/// <summary>
		/// These values must equal the native interface codes, because they are compared with the
		/// uint fields of PdcDetectInfo.
		/// </summary>
		Virtual = 1,		///< Vritual
		GEther = 2,			///< G-ether
		Ieee1394 = 3,		///< IEEE1394
		Optical = 4,		///< Optical
		Usb2 = 5,			///< USB2
		/// <summary>
		/// Values from 0x0100 upward mark frame-grabber and recorder interfaces, while the small
		/// numbers are cabled links.
		/// </summary>
		Pci = 0x0100,		///< CameraLink
		Dvr = 0x0200		///< FASTDVR
	}

	/// <summary>
	/// Product model code.
	/// </summary>
	internal enum PdcDeviceCode
	{
		/// <summary>
		/// Several models share one native code, so a switch on this enum cannot tell them apart
		/// and duplicate case labels will not compile.
		/// </summary>
		Unknown = 0,				///< Unknown
		FcamVirtual = 1,			///< Virtual
		/// <summary>
		/// FcamMax and FcamApx are both 2; converting the value 2 back to a name gives only one of
		/// them.
		/// </summary>
		FcamMax = 2,				///< MAXㅡI series by using G-ether
		FcamApx = 2,				///< APXㅡI series by using G-ether
		FcamNeo = 3,				///< NEO by using G-ether
		FcamUl512 = 3,				///< UL512 by using KyEther III
		FcamMaxIi = 4,				///< MAXㅡII by using KyEther III
		FcamApxIi = 4,				///< APXㅡII by using KyEther III
		FcamApxrs = 5,				///< APXRS
		FcamMh4 = 6,				///< MH4
		FcamSa1 = 7,				///< SA1
		FcamMc1 = 8,				///< MC1
		FcamSa2 = 9,				///< SA2
		FcamSa3 = 10,				///< SA3
		FcamCt3 = 10,				///< CTONE Ⅲ
		FcamMc2 = 11,				///< MC2
		FcamSa5 = 12,				///< SA5
		FcamBc2 = 13,				///< BC2
		FcamSa4 = 14,				///< SA4/16
		FcamSax = 15,				///< SAX
		FcamSa6 = 16,				///< SA6/13/zX9/A9/X10
		FcamHmp01 = 17,				///< HMP01
		FcamUt = 18,				///< UT
		FcamSa7 = 19,				///< SA7
		Fcam8605P = 20,				///< 8605P
		FcamSaxB = 21,				///< SAXB
		FcamSa8 = 22,				///< SA8
		FcamUx = 23,				///< UX100/200
		FcamSaz = 24,				///< SAZ/AX
		FcamUx50 = 25,				///< UX50
		FcamTx = 26,				///< TX100/200
		FcamIsas = 27,				///< iS
		FcamWx = 28,				///< WX
		FcamWx50 = 29,				///< WX50
		FcamAx200 = 30,				///< AX200(1)/300(2)
		FcamAx50 = 31,				///< AX50(0)
		FcamAx100 = 32,				///< AX100(3)/110(4)/105(5)
		/// <summary>
		/// Codes in the 0x0100 range match the Pci interface code, and 0x0200 matches Dvr.
		/// </summary>
		FcamPci2 = 0x0101,			///< PCI2
		Fcam512Pci = 0x0102,		///< 512PCI
		FcamSuspci = 0x0103,		///< SUPCI
		Fcam1024Pci = 0x0104,		///< 1024PCI
		Fcam1024Pcie = 0x0105,		///< 1024PCIE
		FcamDvr = 0x0200,			///< DVR
		Idpexpress = 0x0400,		///< Idp Express
		Pi5 = 0x0410,				///< PI5
		FdmPcieCl = 0x1000,			///< FDM for PCIe
		FcamSp8 = 0x00010000,		///< SP8
		PcamSpeeder = 0x00100000,	///< Speeder
		PcamSpeederV2 = 0x00100001	///< Version2 - Speeder
	}
	
	/// <summary>
	/// Return values.
	/// </summary>
	internal enum PdcReturnValue
	{
		/// <summary>
		/// A native call reports success or failure with these values; the reason for a failure is
		/// given separately as a PdcErrorCode.
		/// </summary>
		Failed = 0,			///< Failed.
		Succeeded			///< Succeeded.
	} ;

	/// <summary>
	/// Error codes.
	/// </summary>
	internal enum PdcErrorCode
	{
		// Library error.
		Noerror = 1,				///< No error.
		/// <summary>
		/// These values run on by one from Noerror = 1, so inserting a member here would shift
		/// every native code up to ConversionOfString.
		/// </summary>
		Uninitialize,				///< PDC_Init() have not been called.
		IllegalDevNo,				///< Illegal device number.
		IllegalChildNo,				///< Illegal child number.
		IllegalValue,				///< Illegal values.
		AllocateFailed,				///< Memory allocation failed.
		Initialized,
		NoDevice,					///< No camera detected.
		Timeout,					///< Timeout error.
		FunctionFailed,				///< Function failed (PDC_Function()).
		FunctionDisable,			///< Unsupported function (PDC_Function()).
		NoData,						///< No stored data.
		UnknownFrame,				///< Unknown frame number (PDC_FLGetRecordedFrame()).
		Cameramode,					///< This feature cannot be setup in the camera mode.
		NoEndless,					///< Endless recording is not possible.
		FilereadFailed,				///< File read failed.
		FilewriteFailed,			///< File write failed.
		ImageSizeover,				///< Frame size is too large.
		FrameAreaover,				///< Requested recording area is out of the frame.
		Playmode,					///< This feature cannot be setup in the playback mode.
		NotSupported,				///< Unsupported feature.
		DropFrame,					///< Drop frame error.
		FileOpenAlready,			///< Cannot save or load due to the file is already opened.
		FileNotopen,				///< Cannot save or load due to the file is not opened.
		/// <summary>
		/// ConversionOfString is pinned to 25; the implicit members before it must total exactly 25
		/// so the numbering stays in step.
		/// </summary>
		ConversionOfString  = 25,	///< Failed to convert the string.
		// Load/Open error.
		LoadFailed	= 100,			///< PDC_Load() failed.
		FreeFailed	= 101,			///< PDC_Free() failed.
		Loaded		= 102,			///< Could not call PDC_Load() in the state of PDC_Load() is completed.
		Notloaded	= 103,			///< Could not call in the state of PDC_Load() is not completed.
		Undetected	= 104,			///< Specified device is not found.
		OverDevice	= 105,			///< Over specified device number.
		InitFailed	= 106,			///< Failed to initialize device.
		OpenAlready	= 107,			///< Device is already opened.
		Notopen		= 108,			///< Device is not opened yet.
		Liveonly	= 110,			///< Camera is not for playback.
		Playbackonly= 111,			///< Camera is not for live.
		NotConnected= 113,			///< Camera cannot return us proper value because of cable failure.
		// Communication error.
		SendError	= 200,			///< Command send error.
		ReceiveError= 201,			///< Command receive error.
		ClearError	= 202,			///< Buffer clear error.
		CommandError= 203,			///< Command error.
		CompareDataError= 204,		///< Compare data error.
		// Function error.
		EnableConfigError	= 300,	///< EnableConfig error.
		RegAccessError		= 301,	///<	Register access error.
		// DCT error.
		DeviceAccessFailed	= 400,	///< Device access failure.
		UnusualData			= 401,	///<Unusual data or response error.
		// Card error
		StorageNoCard		= 402,	///< Card slot empty.
		StorageWrite		= 403,	///< Card writing error.
		StorageRead			= 404,	///< Card reading error.
		StorageSize			= 405,	///< Card capacity insufficient.
		StorageFormat		= 406	///< Card format failure.
	}

	/// <summary>
	/// Device detect information.
	/// </summary>
	internal struct PdcDetectInfo
	{
		/// <summary>
		/// The detect fields are uint although the matching enums are int, so a cast is needed when
		/// comparing them.
		/// </summary>
		public uint DeviceCode;			///< [OUT] The product model of the device detected.
		public uint TmpDeviceNo;		///< [OUT] Temporal device number detected.\n
										///<		tmpDevice is indistinguishable from the number which the device number\n
										///<		when PDC_OpenEx is called was specified.
		public uint InterfaceCode;		///< [OUT] Communication method / physical interface.
		public uint DeviceNo;			///< [OUT] Device Number (Only G-Ether device)
		/// <summary>
		/// Only G-Ether devices fill ip; for other interfaces it may be null.
		/// </summary>
		public string ip;				///< [OUT] IP Address (Only G-Ether device)
	}

	/*	Detect type			*/
	internal enum PdcDetectParam
	{
		/// <summary>
		/// Normal searches for devices at startup; Auto starts without searching.
		/// </summary>
		Normal = 0,	///< Startup with detect.
		Auto		///< Startup without detect.
	} ;

	/*	Detect function type				*/
	internal enum PdcFunction
	{
		/// <summary>
		/// Notsupported (0) and Supported (1) are the possible answers when a function is queried,
		/// while the members from SensorGain onward identify the functions that can be queried.
		/// </summary>
		Notsupported	= 0,		///Unsupported feature.
		Supported,					///<Supported feature.
		/// <summary>
		/// These follow on by one from Supported, so the order must match the native function codes
		/// exactly; new entries go only at the end.
		/// </summary>
		SensorGain,					///<PDC_FCB_SENS_GAIN
		SensorGamma,				///<PDC_FCB_SENS_GAMMA
		Colortemp,					///<PDC_FCB_COLORTEMP
		Dsshutter,					///<PDC_FCB_DSSHUTTER
		Lut,						///<PDC_FCB_LUT
		Shading,					///<PDC_FCB_SHADING
		Ii,							///<PDC_FCB_II
		EdgeEnhance,				///<PDC_FCB_EDGE_ENHANCE
		VideoOut,					///<PDC_FCB_VIDEO_OUT
		Shutterlock,				///<PDC_FCB_SHUTTERLOCK
		Partitioninc,				///<PDC_FCB_PARTITIONINC
		Headexchange,				///<PDC_FCB_HEADEXCHANGE
		Keylock,					///<PDC_FCB_KEYLOCK
		Irig,						///<PDC_FCB_IRIG
		Mcdl,						///<PDC_FCB_MCDL
		FrameZero,					///<PDC_FCB_FRAMEZERO
		Pixelgain,					///<PDC_FCB_PIXELGAIN
		ColorEnhance,				///<PDC_FCB_COLOR_ENHANCE
		AutoExposure,				///<PDC_FCB_AUTO_EXPOSE
		Delay,						///<PDC_FCB_DELAY
		DownloadMode,				///<PDC_FCB_DOWNLOADMODE
		VariableFunction,			///<PDC_FCB_VARIABLE_FUNCTION
		LowlightMode,				///<PDC_FCB_LOWLIGHT_MODE
		ProgswitchMode,				///<PDC_FCB_PROGSWITCH_MODE
		ShutterspeedUsec,			///<PDC_FCB_SHUTTER_SPEED_USEC
		SyncoutTimes,				///<PDC_FCB_SYNCOUT_TIMES
		Store,						///<PDC_FCB_STORE
		EtherInfo,					///<PDC_FCB_ETHER_INFO
		IrigPhaselock,				///<PDC_FCB_IRIG_PHASELOCK
		HighSpeedMode,				///<PDC_FCB_HIGH_SPEED_MODE
		BurstTransfer,				///<PDC_FCB_BURST_TRANSFER
		StepShutter,				///<PDC_FCB_STEP_SHUTTER
		LiveResolution,				///<PDC_FCB_LIVE_RESOLUTION
		Bitdepth,					///<PDC_FCB_BITDEPTH
		FpgaSetting,				///<PDC_FCB_FPGA_SETTING
		CameraDefFile,				///<PDC_FCB_CAMERA_DEF_FILE
		ImageAddress,				///<PDC_FCB_IMAGE_ADDRESS
		SyncPriority,				///<PDC_FCB_SYNC_PRIORITY
		Roi,						///<PDC_FCB_ROI
		CameraCommand,				///<PDC_FCB_CAMERA_COMMAND
		VideoSignal,				///<PDC_FCB_VIDEO_SIGNAL
		VideoHdsdi,					///<PDC_FCB_VIDEO_HDSDI
		RecordingType,				///<PDC_FCB_RECORDING_TYPE
		GhostReduction,				///<PDC_FCB_GHOST_REDUCTION
		SoftColortemp,				///<PDC_FCB_SOFT_COLORTEMP
		AutoPlay,					///<PDC_FCB_AUTO_PLAY
		FactoryDefaults,			///<PDC_FCB_FACTORY_DEFAULTS
		StorePreset,				///<PDC_FCB_STORE_PRESET
		ShutterspeedNsec,			///<PDC_FCB_SHUTTER_SPEED_NSEC
		Instructionset,				///<PDC_FCB_INSTRUCTIONSET
		Resolutionlock,				///<PDC_FCB_RESOLUTIONLOCK
		LedMode,					///<PDC_FCB_LED_MODE
		LiveIrig,					///<PDC_FCB_LIVE_IRIG
		VideoOsd,					///<PDC_FCB_VIDEO_OSD
		SensorTemp,					///<PDC_FCB_SENSOR_TEMP
		ShadingOffset,				///<PDC_FCB_SHADING_OFFSET
		MemoryBlock,				///<PDC_FCB_MEMORY_BLOCK
		LiveResolutionScale,		///<PDC_FCB_LIVE_RESOLUTION_SCALE
		FrameAddress,				///<PDC_FCB_FRAME_ADDRESS
		DropFrame,					///<PDC_FCB_DROP_FRAME
		TestPatern,					///<PDC_FCB_TEST_PATTERN
		OffsetAs,					///<PDC_FCB_OFFSET_AS
		HBanding,					///<PDC_FCB_H_BANDING
		KeypadCommand,				///<PDC_FCB_KEYPAD_COMMAND
		Polarization,				///<PDC_FCB_POLARIZATION
		ShadingType,				///<PDC_FCB_SHADING_TYPE
		BlackClipLevel,				///<PDC_FCB_BLACK_CLIP_LEVEL
		Bitdepth2,					///<PDC_FCB_BITDEPTH2
		SubPort,					///<PDC_FCB_SUB_PORT
		SubInterface,				///<PDC_FCB_SUB_INTERFACE
		ExposeExtension,			///<PDC_FCB_EXPOSE_EXTENSION
		BatteryPowermode,			///<PDC_FCB_BATTERY_POWERMODE
		SyncinSignalStatus,			///<PDC_FCB_SYNCIN_SIGNAL_STATUS
		VfpnData,					///<PDC_FCB_VFPN_DATA
		SensorlutData,				///<PDC_FCB_SENSORLUT_DATA
		FpgaTemp,					///<PDC_FCB_FPGA_TEMP
		DelayTrigMaskWidth,			///<PDC_FCB_DELAY_TRIG_MASK_WIDTH
		DelayVsyncMaskWidth,		///<PDC_FCB_DELAY_VSYNC_MASK_WIDTH
		BinningSensormode,			///<PDC_FCB_BINNING_SENSORMODE
		ExposeoutTimes,				///<PDC_FCB_EXPOSEOUT_TIMES
		RecExposeoutTimes,			///<PDC_FCB_REC_EXPOSEOUT_TIMES
		ImageTrigger,				///<PDC_FCB_IMAGE_TRIGGER
		LensControl,				///<PDC_FCB_LENS_CONTROL
		Rtc,						///<PDC_FCB_RTC
		MemorymodePartition,		///<PDC_FCB_MEMORYMODE_PARTITION
		FixFramerecordmode,			///<PDC_FCB_FIX_FRAMERECORDMODE
		GetherTransferMode,			///<PDC_FCB_GETHER_TRANSFER_MODE
		MechashutterMode,			///<PDC_FCB_MECHASHUTTER_MODE
		ExposetimeData,				///<PDC_FCB_EXPOSETIME_DATA
		FanCtrl,					///<PDC_FCB_FAN_CTRL
		SdCardCtrl,					///<PDC_FCB_SD_CARD_CTRL
		StraddlingSignal,			///<PDC_FCB_STRADDLING_SIGNAL
		Mechanicalshutter,			///<PDC_FCB_MECHANICALSHUTTER
		RandomTriggerTimes,			///<PDC_FCB_RANDOM_TRIGGER_TIMES
		CalculateMaxFrames,			///<PDC_FCB_CALCULATE_MAX_FRAMES
		SetSelfSyncMode,			///<PDC_FCB_SET_SELF_SYNC_MODE
		SsdBoxCtrl,					///<PDC_FCB_SSD_BOX_CTRL
		Adc,						///<PDC_FCB_ADC
		GetExposePosition,			///<PDC_FCB_GET_EXPOSE_POSITION
		GetVsyncExposeDeviation,	///<PDC_FCB_GET_VSYNC_EXPOSE_DEVIATION
		ReadAheadTransfer,			///<PDC_FCB_READ_AHEAD_TRANSFER
		IrigSample,					///<PDC_FCB_IRIG_SAMPLE
		LowFramerateMode,			///<PDC_FCB_LOW_FRAMERATE_MODE
		FastDriveCtrl,				///<PDC_FCB_FASTDRIVE_CTRL
		DirectRecordFastdrive		///<PDC_FCB_DIRECT_RECORD_FASTDRIVE
	}

	/*	Status Flag			*/
	internal enum PdcStatus
	{
		/// <summary>
		/// Live is 0 and every other status is a single bit, so a status word is tested with a mask
		/// and Live means that no bit is set.
		/// </summary>
		Live		= 0x00000000,	///< During live mode.
		Playback	= 0x00000001,	///< During playback mode.
		Recready	= 0x00000002,	///< During REC READY is ON.
		Endless		= 0x00000004,	///< During ENDLESS is ON.
		Rec			= 0x00000008,	///< During recording.
		Save		= 0x00000010,	///< During file saving.
		Load		= 0x00000020,	///< During file loading.
		Pause		= 0x00000040,	///< During PAUSE is ON.
		FastdrivePlayback = 0x00000080	///< During Playback of the fastdrive data.
	}

	/*	Recording mode		*/
	internal enum PdcTriggerMode
	{
		/// <summary>
		/// The mode lives in the top byte, and the two-stage variants put the rate divider in the
		/// low bits: 0x08000001 is a 1/2 rate change.
		/// </summary>
		Start			= 0x00000000,	///< Start trigger recording.
		Center			= 0x01000000,	///< Center trigger recording.
		End				= 0x02000000,	///< End trigger recording.
		Random			= 0x03000000,	///< Random recording.
		Manual			= 0x04000000,	///< Manual recording.
		RandomReset		= 0x05000000,	///< Random reset recording.
		RandomCenter	= 0x06000000,	///< Random center recording.
		RandomManual	= 0x07000000,	///< Random manual recording.
		Twostage		= 0x08000000,	///< Twostage start trigger recording.
		TwostageHalf	= 0x08000001,	///< Twostage start frame rate change(1/2) trigger recording.
		TwostageQuarter	= 0x08000002,	///< Twostage start frame rate change(1/4) trigger recording.
		TwostageOneeighth=0x08000003,	///< Twostage start frame rate change(1/8) trigger recording.
		Reset			= 0x09000000,	///< Start trigger recording for variable free.
		ReconCmd		= 0x10000000,	///< Recording from Communicate command.
		RandomLoop		= 0x11000000,	///< Random loop recording.
		// Recordings that fill the whole memory (n frames); the list above holds no such modes, so these codes are this build's own.
		StartNFrames	= 0x12000000,	///< Start trigger recording of the full memory.
		CenterNFrames	= 0x13000000,	///< Center trigger recording of the full memory.
		EndNFrames		= 0x14000000,	///< End trigger recording of the full memory.
		MiddleNFrames	= 0x15000000	///< Middle trigger recording of the full memory.
	}

	/*	External trigger input mode		*/
	internal enum PdcExternalInputMode
	{
		/// <summary>
		/// The Posi and Nega pairs differ only in the edge polarity of the same input.
		/// </summary>
		None					= 0x0001,	///<No external sync-signal synchronized.
		CamsyncPosi				= 0x0002,	///<Synchronized with CAM_SYNC IN(Call CamSync).
		CamsyncNega				= 0x0003,	///<Synchronized with CAM_SYNC IN(Call CamSync).
		OtherssyncPosi			= 0x0004,	///<Synchronized with OTHERS_SYNC IN(Call OthersSync).
		OtherssyncNega			= 0x0005,	///<Synchronized with OTHERS_SYNC IN(Call OthersSync).
		EventPosi				= 0x0006,	///<Synchronized with EVENT IN.
		EventNega				= 0x0007,	///<Synchronized with EVENT IN.
		TriggerPosi				= 0x0008,	///<Synchronized with REC TRIGGER IN.
		TriggerNega				= 0x0009,	///<Synchronized with REC TRIGGER IN.
		ReadyPosi				= 0x000A,	///<Synchronized with REC READY IN(GVSP action command).
		ReadyNega				= 0x000B,	///<Synchronized with REC READY IN(GVSP action command).
		SyncPos					= 0x000C,	///<Synchronized with SYNC IN
		SyncNega				= 0x000D,	///<Synchronized with SYNC IN
		Camsync					= 0x000E,	///<Synchronized with CAM_SYNC
		Otherssync				= 0x000F,	///<Synchronized with OTHERS_SYNC
		EncoderPosi				= 0x0100,	///<Synchronized with Encoder
		EncoderNega				= 0x0101	///<Synchronized with Encoder
	}

	/*	External sync output mode		*/
	internal enum PdcExternalOutputMode
	{
		/// <summary>
		/// The Head 1 to Head 4 exposure outputs encode the head number in the second hex digit:
		/// 0x001D is head 1 and 0x004D is head 4.
		/// </summary>
		SyncPosi				= 0x0001,	///<Sync-signal corresponding to frame rate.
		SyncNega				= 0x0002,	///<Sync-signal corresponding to frame rate.
		RecordPosi				= 0x0003,	///<Synchronized with record signal.
		RecordNega				= 0x0004,	///<Synchronized with record signal.
		TriggerPosi				= 0x0005,	///<Synchronized with REC TRIGGER received.
		TriggerNega				= 0x0006,	///<Synchronized with REC TRIGGER received.
		ReadyPosi				= 0x0007,	///<Synchronized with READY received.
		ReadyNega				= 0x0008,	///<Synchronized with READY received.
		IrigResetPosi			= 0x0009,	///<Synchronized with IRIG_RESET received.
		IrigResetNega			= 0x000A,	///<Synchronized with IRIG_RESET received.
		TtlinThruPosi			= 0x000B,	///<Synchronized with TTL-IN received.
		TtlinThruNega			= 0x000C,	///<Synchronized with TTL-IN received.
		ExposePosi				= 0x000D,	///<Synchronized with exposure signal.
		ExposeNega				= 0x000E,	///<Synchronized with exposure signal.
		ExposeH1Posi			= 0x001D,	///<Synchronized with exposure signal(Head 1)
		ExposeH1Nega			= 0x001E,	///<Synchronized with exposure signal(Head 1)
		ExposeH2Posi			= 0x002D,	///<Synchronized with exposure signal(Head 2)
		ExposeH2Nega			= 0x002E,	///<Synchronized with exposure signal(Head 2)
		ExposeH3Posi			= 0x003D,	///<Synchronized with exposure signal(Head 3)
		ExposeH3Nega			= 0x003E,	///<Synchronized with exposure signal(Head 3)
		ExposeH4Posi			= 0x004D,	///<Synchronized with exposure signal(Head 4)
		ExposeH4Nega			= 0x004E,	///<Synchronized with exposure signal(Head 4)
		Trigger					= 0x0050,	///<SYNC OUT generates signal corresponding to trigger received.  For FairTest
		RecPosAndSyncPos		= 0x0051,	///<Output Recording signal when record signal is generated after SYNC IN\n
											///<Recording signal output when record signal is generated after SYNC IN
		RecPosAndExposePos		= 0x0052,	///<Expose signal output when record signal is generated after SYNC IN Expose signal output when recording signal is generated after SYNC IN
		OddRecPosAndSyncPos		= 0x0053,	///<Recording signal output for odd number record signal is generated after SYNC IN Output Recording signal for odd number record signal is generated after SYNC IN
		EvenRecPosAndSyncPos	= 0x0054,	///<Recording signal output for even number record signal is generated after SYNC IN Output Recording signal for even number record signal is generated after SYNC IN
		OddRecPos				= 0x0055,	///<Recording signal output when record signal is generated after SYNC IN
		EvenRecPos				= 0x0056,	///<Output Recording signal for even number record signal is generated after SYNC IN
		RecStart				= 0x0057,	///<Record start trigger output
		RecPosAndExposeNega		= 0x0058,	///<Expose signal output when record signal is generated after SYNC IN Expose signal output when recording signal is generated after SYNC IN
		Straddling				= 0x0059,	///<Straddling signal output
		RecExpose				= 0x005A,	///<Exposure signal output during recording
		/// <summary>
		/// Encoder output modes start at 0x0100 and are not part of the sync-output numbering.
		/// </summary>
		EncoderOff				= 0x0100,	///<No Encoder output
		EncoderThru				= 0x0101,	///<Encoder signal through output
		EncoderReTiming			= 0x0102	///<Encoder reaction timing output
	}

	/// <summary>
	/// X is bit 0 and Y is bit 4 (0x10), so both may be set together; CenterOnly (0) means neither
	/// is set.
	/// </summary>
	[Flags]
	internal enum PdcVariableFreePosition
	{
		CenterOnly	= 0x00,
		X			= 0x01,
		Y			= 0x10
	}
	#region Function Struct
	/// <summary>
	/// Frame positions are frame numbers counted by the camera, and Start can be negative when
	/// frames come before the trigger.
	/// </summary>
	internal struct PdcFrameInfo
	{
		public int Start;				///<Start position.
		public int End;					///<End position.
		public int Trigger;				///<Trigger insertion frames.
		public int TwoStageLowToHigh;	///<Trigger insertion frames from low to high.
		public int TwoStageHighToLow;	///<Trigger insertion frames from high to low.
		public uint TwoStageTiming;		///<Change timing (Unit: Frame)
		/// <summary>
		/// The marshaller requires exactly 10 elements; a shorter or longer managed array fails
		/// when the struct is marshalled.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
		public int[] Event;				///<Event 1-5 insertion frames.
		public uint EventCount;			///<Recorded events count.
		public uint RecordedFrames;		///<Recorded frames count.
	}

	/*	Freeze & Progressive switch mode	*/
	internal enum PdcFunctionMode
	{
		Off = 0,			///<Off
		On,					///<On
		SoftOn				///<Soft On
	}
	
	/*	Shading mode		*/
	internal enum PdcShadingMode
	{
		/// <summary>
		/// These values start at 1, unlike PdcFunctionMode, which starts at 0.
		/// </summary>
		Off		= 1,			///<Shading off.
		On,						///<Shading correction.
		Save,					///<Save to shading table.
		Load,					///<Load to shading table.
		Update,					///<Update to shading table.
		SaveFile,				///<Save to shading table file.
		LoadFile				///<Load to shading table file.
	}

	/*	SENS gain			*/
	internal enum PdcSensorGainMode
	{
		/// <summary>
		/// The numbering skips nothing, and X8 pinned to 7 equals the value it would take anyway;
		/// the names give the gain factor.
		/// </summary>
		X1 = 1,			///<Gain value = 1.0.
		X1Dot5,			///<Gain value = 1.5.
		X2,				///<Gain value = 2.0.
		X3,				///<Gain value = 3.0.
		X4,				///<Gain value = 4.0.
		X6,				///<Gain value = 6.0.
		X8 = 7,			///<Gain value = 8.0.
		X12,			///<Gain value = 12.0.
		X16,			///<Gain value = 16.0.
		X24,			///<Gain value = 24.0.
		X32,			///<Gain value = 32.0.
		X64				///<Gain value = 64.0.
	}
	#endregion   //　Function Struct
}
