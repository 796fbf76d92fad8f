using System;
using System.Runtime.InteropServices;

namespace EvraRen.Domain.Cameras.InfratecUtils
{
/// <summary>
/// This module contains all definitions used for communication with IRBridge.
/// </summary>
public class TIRBG
{
  #region Constants used to get/set parameters via IRBG_get / IRBG_set functions

  /// <summary>
  /// Return value datatype mask.
  /// </summary>
  public const UInt32 IRBG_TYPE_RAW      = 0x00000000;
  /// <summary>
  /// Generic pointer (internal use only)
  /// </summary>
  public const UInt32 IRBG_TYPE_POINTER  = 0x10000000;
  /// <summary>
  /// Int8
  /// </summary>
  public const UInt32 IRBG_TYPE_INT8     = 0x20000000;
  /// <summary>
  /// Int16
  /// </summary>
  public const UInt32 IRBG_TYPE_INT16    = 0x30000000;
  /// <summary>
  /// Int32
  /// </summary>
  public const UInt32 IRBG_TYPE_INT32    = 0x40000000;
  /// <summary>
  /// Int64
  /// </summary>
  public const UInt32 IRBG_TYPE_INT64    = 0x50000000;
  /// <summary>
  /// UInt8
  /// </summary>
  public const UInt32 IRBG_TYPE_UINT8    = 0x60000000;
  /// <summary>
  /// UInt16
  /// </summary>
  public const UInt32 IRBG_TYPE_UINT16   = 0x70000000;
  /// <summary>
  /// UInt32
  /// </summary>
  public const UInt32 IRBG_TYPE_UINT32   = 0x80000000;
  /// <summary>
  /// UInt64
  /// </summary>
  public const UInt32 IRBG_TYPE_UINT64   = 0x90000000;
  /// <summary>
  /// Float32 (Single)
  /// </summary>
  public const UInt32 IRBG_TYPE_FLOAT32  = 0xa0000000;
  /// <summary>
  /// Float64 (Double)
  /// </summary>
  public const UInt32 IRBG_TYPE_FLOAT64  = 0xb0000000;
  /// <summary>
  /// Record structure defined by the external datatype
  /// </summary>
  public const UInt32 IRBG_TYPE_RECORD   = 0xe0000000;
  /// <summary>
  /// String structure defined by the external datatype
  /// </summary>
  public const UInt32 IRBG_TYPE_STRING   = 0xf0000000;

  /// <summary>
  /// Return values extension type mask
  /// </summary>
  public const UInt32 IRBG_EXTTYP_MASK   = 0x0F000000;
  /// <summary>
  /// No extension, store return value as pointer address directly
  /// </summary>
  public const UInt32 IRBG_EXTYPE_NONE   = 0x00000000;
  /// <summary>
  /// Store return value as 2Pointer with additional UInt32 index value at Pointer2
  /// </summary>
  public const UInt32 IRBG_EXTYPE_INDEX  = 0x01000000;
  /// <summary>
  /// Store return value as 2Pointer with additional UInt32_pointer to array value size of S at Pointer2
  /// </summary>
  public const UInt32 IRBG_EXTYPE_ARRAY  = 0x02000000;
  /// <summary>
  /// Store return value as 2Pointer with additional UInt32_pointer to element count S at Pointer2
  /// </summary>
  public const UInt32 IRBG_EXTYPE_IDXARRAY = 0x03000000;
  /// <summary>
  /// Store return value as 2Pointer with additional UInt32_pointer to array value size of S at Pointer2
  /// and additional UInt32_pointer to divider value size (0 no divider) at DividerPointer
  /// </summary>
  public const UInt32 IRBG_EXTYPE_ARRAY2 = 0x02020000;

  /// <summary>
  /// Each data type code is a type nibble in the top four bits plus the value size in bytes in the
  /// low bits, so IRBG_TYPE_INT32+4 gives 0x40000004 and IRBG_TYPE_FLOAT64+8 gives 0xB0000008.
  /// </summary>
  public const UInt32 IRBG_DATATYPE_INT32   = TIRBG.IRBG_TYPE_INT32+4;
  public const UInt32 IRBG_DATATYPE_INT64   = TIRBG.IRBG_TYPE_INT64+8;
  public const UInt32 IRBG_DATATYPE_SINGLE  = TIRBG.IRBG_TYPE_FLOAT32+4;
  public const UInt32 IRBG_DATATYPE_DOUBLE  = TIRBG.IRBG_TYPE_FLOAT64+8;
  public const UInt32 IRBG_DATATYPE_UINT16  = TIRBG.IRBG_TYPE_UINT16+2;
  /// <summary>
  /// The pointer size is read at run time, so this is 0x10000004 in a 32-bit process and 0x10000008
  /// in a 64-bit one; that is why these are static readonly and not const.
  /// </summary>
  public static readonly UInt32 IRBG_DATATYPE_POINTER = TIRBG.IRBG_TYPE_POINTER+(UInt32)Marshal.SizeOf(typeof(IntPtr));
  /// <summary>
  /// Same value as IRBG_DATATYPE_POINTER, so code comparing data types cannot tell a handle from a
  /// generic pointer.
  /// </summary>
  public static readonly UInt32 IRBG_DATATYPE_HANDLE = TIRBG.IRBG_TYPE_POINTER+(UInt32)Marshal.SizeOf(typeof(IntPtr));

  /// <summary>
  /// String value TIRBG_String, value size is defined by external data type (TIRBG_String).
  /// </summary>
  public static readonly UInt32 IRBG_DATATYPE_STRING   = TIRBG.IRBG_TYPE_STRING+(UInt32)Marshal.SizeOf(typeof(TIRBG_String));

  /// <summary>
  /// Indexed pointer defined by enternal data type TIRBG_IdxPointer, value size is defined by external data type (TIRBG_IdxPointer).
  /// </summary>
  public static readonly UInt32 IRBG_DATATYPE_IDXPOINTER = TIRBG.IRBG_TYPE_POINTER+TIRBG.IRBG_EXTYPE_INDEX+(UInt32)Marshal.SizeOf(typeof(TIRBG_IdxPointer));

  // 32 Bit value TIRBG_IdxInt32, value size is defined by external data type (TIRBG_IdxInt32).
  public static readonly UInt32 IRBG_DATATYPE_IDXINT32    = TIRBG.IRBG_TYPE_INT32+TIRBG.IRBG_EXTYPE_INDEX+(UInt32)Marshal.SizeOf(typeof(TIRBG_IdxInt32));

  // 64 Bit value TIRBG_IdxInt64, value size is defined by external data type (TIRBG_IdxInt64).
  public static readonly UInt32 IRBG_DATATYPE_IDXINT64    = TIRBG.IRBG_TYPE_INT64+TIRBG.IRBG_EXTYPE_INDEX+(UInt32)Marshal.SizeOf(typeof(TIRBG_IdxInt64));

  // 32 Bit float value TIRBG_IdxSingle, value size is defined by external data type (TIRBG_IdxSingle).
  public static readonly UInt32 IRBG_DATATYPE_IDXSingle   = TIRBG.IRBG_TYPE_FLOAT32+TIRBG.IRBG_EXTYPE_INDEX+(UInt32)Marshal.SizeOf(typeof(TIRBG_IdxSingle));

  // 64 Bit float value TIRBG_IdxDouble, value size is defined by external data type (TIRBG_IdxDouble).
  public static readonly UInt32 IRBG_DATATYPE_IDXDouble   = TIRBG.IRBG_TYPE_FLOAT64+TIRBG.IRBG_EXTYPE_INDEX+(UInt32)Marshal.SizeOf(typeof(TIRBG_IdxDouble));

  // String value TIRBG_IdxString, value size is defined by external data type (TIRBG_IdxString).
  public static readonly UInt32 IRBG_DATATYPE_IDXString   = TIRBG.IRBG_TYPE_STRING+TIRBG.IRBG_EXTYPE_INDEX+(UInt32)Marshal.SizeOf(typeof(TIRBG_IdxString));

  /// <summary>
  /// IRBG_EXTYPE_ARRAY2 is 0x02020000, which sets bits in both the extension nibble and the byte
  /// below it, so the size added here must stay below 0x10000 or it carries into those bits.
  /// </summary>
  public static readonly UInt32 IRBG_DATATYPE_2POINTER     = TIRBG.IRBG_TYPE_POINTER+TIRBG.IRBG_EXTYPE_ARRAY2+(UInt32)Marshal.SizeOf(typeof(TIRBG_2Pointer));
  public static readonly UInt32 IRBG_DATATYPE_2INT32       = TIRBG.IRBG_TYPE_INT32+TIRBG.IRBG_EXTYPE_ARRAY2+(UInt32)Marshal.SizeOf(typeof(TIRBG_2Int32));
  public static readonly UInt32 IRBG_DATATYPE_2INT64       = TIRBG.IRBG_TYPE_INT64+TIRBG.IRBG_EXTYPE_ARRAY2+(UInt32)Marshal.SizeOf(typeof(TIRBG_2Int64));
  public static readonly UInt32 IRBG_DATATYPE_2Single      = TIRBG.IRBG_TYPE_FLOAT32+TIRBG.IRBG_EXTYPE_ARRAY2+(UInt32)Marshal.SizeOf(typeof(TIRBG_2Single));
  public static readonly UInt32 IRBG_DATATYPE_2Double      = TIRBG.IRBG_TYPE_FLOAT64+TIRBG.IRBG_EXTYPE_ARRAY2+(UInt32)Marshal.SizeOf(typeof(TIRBG_2Double));
  public static readonly UInt32 IRBG_DATATYPE_2String      = TIRBG.IRBG_TYPE_STRING+TIRBG.IRBG_EXTYPE_ARRAY2+(UInt32)Marshal.SizeOf(typeof(TIRBG_2String));

  /// <summary>
  /// Record codes take their size from the marshalled struct layout, so changing field types or
  /// packing in TIRBG_WindowMode or TIRBG_SendCommand changes the code sent to the bridge.
  /// </summary>
  public static readonly UInt32 IRBG_DATATYPE_WINDOWMODE   = TIRBG.IRBG_TYPE_RECORD+(UInt32)Marshal.SizeOf(typeof(TIRBG_WindowMode));
  public static readonly UInt32 IRBG_DATATYPE_SENDCMD      = TIRBG.IRBG_TYPE_RECORD+(UInt32)Marshal.SizeOf(typeof(TIRBG_SendCommand));

  /// <summary> 0 = OnNewFrame, int32(1) / string </summary>
  public const Int32 IRBG_PARAM_OnNewFrame               =  103;
  /// <summary> 0 = RemoteWindow, string / string </summary>
  public const Int32 IRBG_PARAM_RemoteWindow             =  111;
  /// <summary> 0 = IRBBridge.SelectLiveWindow, handle64 / string </summary>
  public const Int32 IRBG_PARAM_LiveWindow               =  113;

  /// <summary> 200 = IRBBridge.CameraDevice.Count, bool </summary>
  public const Int32 IRBG_PARAM_CameraDevice_Count       =  200;
  /// <summary> 201 = IRBBridge.CameraDevice.Info, string / int32 </summary>
  public const Int32 IRBG_PARAM_CameraDevice_Info        =  201;
  /// <summary> 202 = IRBBridge.CameraDevice.ConnectStr, string / int32 </summary>
  public const Int32 IRBG_PARAM_CameraDevice_ConnectStr  =  202;
  /// <summary> 210 = IRBBridge.Camera.Connected, int32(1) / bool </summary>
  public const Int32 IRBG_PARAM_Camera_Connected         =  210;
  /// <summary> 211 = IRBBridge.Camera.SerialNumber, uint32 / string </summary>
  public const Int32 IRBG_PARAM_Camera_SerialNum         =  211;

  /// <summary> 231 = IRBBridge.Camera.SendCommand, pointer, size / string / bool </summary>
  public const Int32 IRBG_PARAM_SendCommand              =  231;
  /// <summary> 240 = IRBBridge.Camera.Framerate_Hz, int32(1) / uint16 </summary>
  public const Int32 IRBG_PARAM_Framerate_Hz             =  240;
  /// <summary> 241 = IRBBridge.Camera.Framerate_Max, int32(1) / uint16 </summary>
  public const Int32 IRBG_PARAM_Framerate_Max            =  241;
  /// <summary> 280 = IRBBridge.Camera.Sensor_Width, int32(1) / int32 </summary>
  public const Int32 IRBG_PARAM_Sensor_Width             =  280;
  /// <summary> 281 = IRBBridge.Camera.Sensor_Height, int32(1) / int32 </summary>
  public const Int32 IRBG_PARAM_Sensor_Height            =  281;
  /// <summary> 290 = IRBBridge.Camera.Frame_FlipH, int32(1) / bool </summary>
  public const Int32 IRBG_PARAM_Frame_FlipH              =  290;
  /// <summary> 291 = IRBBridge.Camera.Frame_FlipV, int32(1) / bool </summary>
  public const Int32 IRBG_PARAM_Frame_FlipV              =  291;
  /// <summary> 292 = IRBBridge.Camera.Frame_Offsetx, int32(2) / (int32, factor) </summary>
  public const Int32 IRBG_PARAM_Frame_Offsetx            =  292;
  /// <summary> 293 = IRBBridge.Camera.Frame_Offsety, int32(2) / (int32, factor) </summary>
  public const Int32 IRBG_PARAM_Frame_Offsety            =  293;
  /// <summary> 294 = IRBBridge.Camera.Frame_Width, int32(2) / (int32, factor) </summary>
  public const Int32 IRBG_PARAM_Frame_Width              =  294;
  /// <summary> 295 = IRBBridge.Camera.Frame_Height, int32(2) / (int32, factor) </summary>
  public const Int32 IRBG_PARAM_Frame_Height             =  295;

  /// <summary> 320 = IRBBridge.Camera.Filter.Count, int32(1) / uint16 </summary>
  public const Int32 IRBG_PARAM_Filter_Count             =  320;
  /// <summary> 321 = IRBBridge.Camera.Filter.Pos, int32(3) / (uint16, uint16, uint16) </summary>
  public const Int32 IRBG_PARAM_Filter_Pos               =  321;
  /// <summary> 322 = IRBBridge.Camera.Filter.PosLive, uint16 longterm status / uint16 </summary>
  public const Int32 IRBG_PARAM_Filter_PosLive           =  322;

  /// <summary> 330 = IRBBridge.Camera.Aperture.Count, int32(1) / uint16 </summary>
  public const Int32 IRBG_PARAM_Aperture_Count           =  330;
  /// <summary> 331 = IRBBridge.Camera.Aperture.Pos, int32(3) / (uint16, uint16, uint16) </summary>
  public const Int32 IRBG_PARAM_Aperture_Pos             =  331;
  /// <summary> 332 = IRBBridge.Camera.Aperture.PosLive, uint16 longterm status / uint16 </summary>
  public const Int32 IRBG_PARAM_Aperture_PosLive         =  332;

  /// <summary>
  /// The trigger parameters come in triples per channel: item count, item, then selected index, so
  /// each channel's numbers run count, count+1, count+2.
  /// </summary>
  public const Int32 IRBG_PARAM_Trigger_GateItemCount    =  340;
  public const Int32 IRBG_PARAM_Trigger_GateItem         =  341;
  public const Int32 IRBG_PARAM_Trigger_GateIdx          =  342;
  public const Int32 IRBG_PARAM_Trigger_MarkItemCount    =  343;
  public const Int32 IRBG_PARAM_Trigger_MarkItem         =  344;
  public const Int32 IRBG_PARAM_Trigger_MarkIdx          =  345;
  public const Int32 IRBG_PARAM_Trigger_SyncItemCount    =  346;
  public const Int32 IRBG_PARAM_Trigger_SyncItem         =  347;
  public const Int32 IRBG_PARAM_Trigger_SyncIdx          =  348;
  public const Int32 IRBG_PARAM_Trigger_Out1ItemCount    =  349;
  public const Int32 IRBG_PARAM_Trigger_Out1Item         =  350;
  public const Int32 IRBG_PARAM_Trigger_Out1Idx          =  351;
  /// <summary>
  /// The capital T in ITem is part of the public name and is also the text returned by ToMessage;
  /// renaming it changes both.
  /// </summary>
  public const Int32 IRBG_PARAM_Trigger_Out2ITemCount    =  352;
  public const Int32 IRBG_PARAM_Trigger_Out2Item         =  353;
  public const Int32 IRBG_PARAM_Trigger_Out2Idx          =  354;


  /// <summary> 380 = IRBBridge.Acq.FrameCount, int64(1) / single32 </summary>
  public const Int32 IRBG_PARAM_Acq_FrameCount           =  380;
  /// <summary> 381 = IRBBridge.Acq.Trigger, int32(1) / single32 </summary>
  public const Int32 IRBG_PARAM_Acq_Trigger              =  381;
  /// <summary> 382 = IRBBridge.Acq.LineCount, uint16 / uint16 </summary>
  public const Int32 IRBG_PARAM_Acq_LineCount            =  382;
  /// <summary> 383 = IRBBridge.Acq.LineIndex, uint16 / uint16 </summary>
  public const Int32 IRBG_PARAM_Acq_LineIndex            =  383;
  /// <summary> 384 = IRBBridge.Acq.Waterfall, int32(1) / int32 </summary>
  public const Int32 IRBG_PARAM_Acq_Waterfall            =  384;
  /// <summary> 385 = IRBBridge.Acq.useFrameCount, int32(1) / bool </summary>
  public const Int32 IRBG_PARAM_Acq_useFrameCount        =  385;
  /// <summary> 386 = IRBBridge.Acq.useLineCount, int32(1) / bool </summary>
  public const Int32 IRBG_PARAM_Acq_useLineCount         =  386;
  /// <summary> 387 = IRBBridge.Acq.useLineIndex, int32(1) / bool </summary>
  public const Int32 IRBG_PARAM_Acq_useLineIndex         =  387;

  /// <summary> 400 = IRBBridge.DateTime, datetime64 / datetime64 </summary>
  public const Int32 IRBG_PARAM_DateTime                 =  400;

  /// <summary> 460 = Focus.DeviceCount, int32(1) / uint32 </summary>
  public const Int32 IRBG_PARAM_Focus_DeviceCount        =  460; // I
  /// <summary> 461 = Focus.DeviceIndex, int32(1) / uint32 </summary>
  public const Int32 IRBG_PARAM_Focus_DeviceIndex        =  461; // P
  /// <summary> 462 = Focus._Init, int32(3) / (bool, single64, single64) </summary>
  public const Int32 IRBG_PARAM_Focus_Init               =  462; // P
  /// <summary> 463 = Focus._DistRange, single64[2] / (single64, single64) </summary>
  public const Int32 IRBG_PARAM_Focus_DistRange          =  463; // P(S)
  /// <summary> 464 = Focus._PosRel, int32(1) / single64 </summary>
  public const Int32 IRBG_PARAM_Focus_PosRel             =  464; // P(M)
  /// <summary> 465 = Focus._PosRelSpeed, int32(1) / single64 </summary>
  public const Int32 IRBG_PARAM_Focus_PosRelSpeed        =  465; // P
  /// <summary> 466 = Focus._PosDistWant, single64 / single64 </summary>
  public const Int32 IRBG_PARAM_Focus_PosDistWant        =  466; // P(S)
  /// <summary> 467 = Focus._PosDistLive, single64[2] / single64 </summary>
  public const Int32 IRBG_PARAM_Focus_PosDistLive        =  467;
  /// <summary> 468 = Focus.MoveRel, single64 / bool </summary>
  public const Int32 IRBG_PARAM_Focus_MoveRel            =  468;

  /// <summary> 700 = IRBCorr.Obj.Clear / single64 </summary>
  public const Int32 IRBG_PARAM_IRBcorr_ObjEps           =  700;
  /// <summary> 701 = IRBCorr.Obj.Clear / single64 </summary>
  public const Int32 IRBG_PARAM_IRBcorr_ObjTau           =  701;
  /// <summary> 702 = IRBCorr.Obj.Clear / single64 </summary>
  public const Int32 IRBG_PARAM_IRBcorr_ObjRho           =  702;
  /// <summary> 703 = IRBCorr.Obj.Clear / single64 </summary>
  public const Int32 IRBG_PARAM_IRBcorr_ObjTempEnv       =  703;
  /// <summary> 704 = IRBCorr.Obj.Clear / single64 </summary>
  public const Int32 IRBG_PARAM_IRBcorr_ObjTempBackGrd   =  704;
  /// <summary> 705 = IRBCorr.Obj.Clear / int32 </summary>
  public const Int32 IRBG_PARAM_IRBCorr_PathCount        =  705;
  /// <summary> 706 = IRBCorr.Obj.Clear / single64 </summary>
  public const Int32 IRBG_PARAM_IRBcorr_SimpleEps        =  706;
  /// <summary> 707 = IRBCorr.Obj.Clear / single64 </summary>
  public const Int32 IRBG_PARAM_IRBcorr_SimpleTau        =  707;
  /// <summary> 708 = IRBCorr.Obj.Clear / single64 </summary>
  public const Int32 IRBG_PARAM_IRBcorr_SimpleEnvTemp    =  708;
  /// <summary> 709 = IRBCorr.Obj.Clear / single64 </summary>
  public const Int32 IRBG_PARAM_IRBcorr_SimplePathTemp   =  709;

  #endregion Constants used to get/set parameters via IRBG_get / IRBG_set functions

  #region Constant used to open/close/minimize IRBridge remote control window via IRBG_WindowMode function

  /// <summary>
  /// Closes the window
  /// </summary>
  public const Int32 IRBG_WINDOW_CLOSE      = -1;
  /// <summary>
  /// Toggels window visibility
  /// </summary>
  public const Int32 IRBG_WINDOW_TOGGLE     =  0;
  /// <summary>
  /// Show window or set focus to window
  /// </summary>
  public const Int32 IRBG_WINDOW_SHOW       =  1;
  /// <summary>
  /// Minimizes window
  /// </summary>
  public const Int32 IRBG_WINDOW_MINIMIZE   =  2;
  /// <summary>
  /// Restores window to its previous size and position if minimized
  /// </summary>
  public const Int32 IRBG_WINDOW_RESTORE    =  3;

  #endregion Constant used to open/close/minimize IRBridge remote control window via IRBG_WindowMode function

  #region Constants used to describe callback MemObj

  /// <summary>
  /// These values tell which kind of memory object a callback delivered; zero means the callback
  /// carries no object.
  /// </summary>
  public const Int32 IRBG_MEMOBJ_NONE           =  0;
  public const Int32 IRBG_MEMOBJ_BITMAP32       =  1;
  public const Int32 IRBG_MEMOBJ_IR_DIGITFRAME  =  2;
  public const Int32 IRBG_MEMOBJ_TEMPERATURES   =  3;
  public const Int32 IRBG_MEMOBJ_8BITDATA       =  4;

  #endregion Constants used to describe callback MemObj

  #region Public translation for parameter values

  /// <summary>
  /// Returns string representation of given IRBG_PARAM_* value
  /// </summary>
  /// <param name="irbg_param_value">Value of IRBG_PARAM_* (as defined as public const in this file)</param>
  /// <returns>String representation of given parameter</returns>
  static public string ToMessage(int irbg_param_value)
  {
    // Only the parameters numbered from 103 to 468 are listed; the IRBcorr parameters 700 to 709
    // fall through to the default case and read as "Unknown".
    switch( irbg_param_value )
    {
      case IRBG_PARAM_OnNewFrame                  : return "OnNewFrame";
      case IRBG_PARAM_RemoteWindow                : return "RemoteWindow";
      case IRBG_PARAM_LiveWindow                  : return "LiveWindow";
      case IRBG_PARAM_CameraDevice_Count          : return "CameraDevice_Count";
      case IRBG_PARAM_CameraDevice_Info           : return "CameraDevice_Info";
      case IRBG_PARAM_CameraDevice_ConnectStr     : return "CameraDevice_ConnectStr";
      case IRBG_PARAM_Camera_Connected            : return "Camera_Connected";
      case IRBG_PARAM_Camera_SerialNum            : return "Camera_SerialNum";
      case IRBG_PARAM_SendCommand                 : return "SendCommand";
      case IRBG_PARAM_Framerate_Hz                : return "Framerate_Hz";
      case IRBG_PARAM_Framerate_Max               : return "Framerate_Max";
      case IRBG_PARAM_Sensor_Width                : return "Sensor_Width";
      case IRBG_PARAM_Sensor_Height               : return "Sensor_Height";
      case IRBG_PARAM_Frame_FlipH                 : return "Frame_FlipH";
      case IRBG_PARAM_Frame_FlipV                 : return "Frame_FlipV";
      case IRBG_PARAM_Frame_Offsetx               : return "Frame_Offsetx";
      case IRBG_PARAM_Frame_Offsety               : return "Frame_Offsety";
      case IRBG_PARAM_Frame_Width                 : return "Frame_Width";
      case IRBG_PARAM_Frame_Height                : return "Frame_Height";
      case IRBG_PARAM_Filter_Count                : return "Filter_Count";
      case IRBG_PARAM_Filter_Pos                  : return "Filter_Pos";
      case IRBG_PARAM_Filter_PosLive              : return "Filter_PosLive";
      case IRBG_PARAM_Aperture_Count              : return "Aperture_Count";
      case IRBG_PARAM_Aperture_Pos                : return "Aperture_Pos";
      case IRBG_PARAM_Aperture_PosLive            : return "Aperture_PosLive";
      case IRBG_PARAM_Trigger_GateItemCount       : return "Trigger_GateItemCount";
      case IRBG_PARAM_Trigger_GateItem            : return "Trigger_GateItem";
      case IRBG_PARAM_Trigger_GateIdx             : return "Trigger_GateIdx";
      case IRBG_PARAM_Trigger_MarkItemCount       : return "Trigger_MarkItemCount";
      case IRBG_PARAM_Trigger_MarkItem            : return "Trigger_MarkItem";
      case IRBG_PARAM_Trigger_MarkIdx             : return "Trigger_MarkIdx";
      case IRBG_PARAM_Trigger_SyncItemCount       : return "Trigger_SyncItemCount";
      case IRBG_PARAM_Trigger_SyncItem            : return "Trigger_SyncItem";
      case IRBG_PARAM_Trigger_SyncIdx             : return "Trigger_SyncIdx";
      case IRBG_PARAM_Trigger_Out1ItemCount       : return "Trigger_Out1ItemCount";
      case IRBG_PARAM_Trigger_Out1Item            : return "Trigger_Out1Item";
      case IRBG_PARAM_Trigger_Out1Idx             : return "Trigger_Out1Idx";
      case IRBG_PARAM_Trigger_Out2ITemCount       : return "Trigger_Out2ITemCount";
      case IRBG_PARAM_Trigger_Out2Item            : return "Trigger_Out2Item";
      case IRBG_PARAM_Trigger_Out2Idx             : return "Trigger_Out2Idx";
      case IRBG_PARAM_Acq_FrameCount              : return "Acq_FrameCount";
      case IRBG_PARAM_Acq_Trigger                 : return "Acq_Trigger";
      case IRBG_PARAM_Acq_LineCount               : return "Acq_LineCount";
      case IRBG_PARAM_Acq_LineIndex               : return "Acq_LineIndex";
      case IRBG_PARAM_Acq_Waterfall               : return "Acq_Waterfall";
      case IRBG_PARAM_Acq_useFrameCount           : return "Acq_useFrameCount";
      case IRBG_PARAM_Acq_useLineCount            : return "Acq_useLineCount";
      case IRBG_PARAM_Acq_useLineIndex            : return "Acq_useLineIndex";
      case IRBG_PARAM_DateTime                    : return "DateTime";
      case IRBG_PARAM_Focus_DeviceCount           : return "Focus_DeviceCount";
      case IRBG_PARAM_Focus_DeviceIndex           : return "Focus_DeviceIndex";
      case IRBG_PARAM_Focus_Init                  : return "Focus_Init";
      case IRBG_PARAM_Focus_DistRange             : return "Focus_DistRange";
      case IRBG_PARAM_Focus_PosRel                : return "Focus_PosRel";
      case IRBG_PARAM_Focus_PosRelSpeed           : return "Focus_PosRelSpeed";
      case IRBG_PARAM_Focus_PosDistWant           : return "Focus_PosDistWant";
      case IRBG_PARAM_Focus_PosDistLive           : return "Focus_PosDistLive";
      case IRBG_PARAM_Focus_MoveRel               : return "Focus_MoveRel";
      // Any number with no case here, including a negative one, gives "Unknown" and never throws,
      // so this is usable directly in log text.
      default                                     : return "Unknown";
    }
  }

  #endregion Public translation for parameter values
}

/// <summary>
/// Each result code is a category bit in the top nibble plus a small number, so masking with
/// IRBG_RET_TYPE_MASK tells OK, status and error apart without listing every code.
/// </summary>
internal static class TIRBG_RET
{
  #region Constants used to describe result status

  /// <summary>
  /// Combine a code with this mask and compare the result to a TYPE value: for example
  /// IRBG_RET_TIMEOUT is 0x80000005, which masks to 0x80000000, an error.
  /// </summary>
  public const UInt32 IRBG_RET_TYPE_MASK        = 0xF0000000;
  public const UInt32 IRBG_RET_TYPE_OK          = 0x10000000;
  public const UInt32 IRBG_RET_TYPE_STATUS      = 0x20000000;
  public const UInt32 IRBG_RET_TYPE_RESERVED    = 0x40000000;
  public const UInt32 IRBG_RET_TYPE_ERR         = 0x80000000;
  /// <summary>
  /// Zero carries no category bit, so it matches none of the types after masking.
  /// </summary>
  public const UInt32 IRBG_RET_UNDEF            = 0x00000000;

  /// <summary>
  /// SUCCESS and OK share the value 0x10000001; only one of them can be a switch case, so ToMessage
  /// shows both as "Success".
  /// </summary>
  public const UInt32 IRBG_RET_SUCCESS          = IRBG_RET_TYPE_OK+1;
  public const UInt32 IRBG_RET_OK               = IRBG_RET_TYPE_OK+1;

  /// <summary>
  /// STATUS_OK is 0x20000001 and is not in the OK category, so a check for IRBG_RET_TYPE_OK alone
  /// rejects it.
  /// </summary>
  public const UInt32 IRBG_RET_STATUS_OK        = IRBG_RET_TYPE_STATUS+1;
  public const UInt32 IRBG_RET_CONNECTING       = IRBG_RET_TYPE_STATUS+2;
  public const UInt32 IRBG_RET_CONNECTED        = IRBG_RET_TYPE_STATUS+3;
  public const UInt32 IRBG_RET_RUNNING          = IRBG_RET_TYPE_STATUS+4;
  /// <summary>
  /// COMM_ERROR is a status code, 0x20000005, not an error code; masking against IRBG_RET_TYPE_ERR
  /// will not catch it.
  /// </summary>
  public const UInt32 IRBG_RET_COMM_ERROR       = IRBG_RET_TYPE_STATUS+5;
  public const UInt32 IRBG_RET_DISCONNECTED     = IRBG_RET_TYPE_STATUS+6;

  public const UInt32 IRBG_RET_ERROR            = IRBG_RET_TYPE_ERR+1;
  public const UInt32 IRBG_RET_NOT_SUPPORTED    = IRBG_RET_TYPE_ERR+2;
  public const UInt32 IRBG_RET_NOT_FOUND        = IRBG_RET_TYPE_ERR+3;
  public const UInt32 IRBG_RET_OUT_OF_RANGE     = IRBG_RET_TYPE_ERR+4;
  public const UInt32 IRBG_RET_TIMEOUT          = IRBG_RET_TYPE_ERR+5;
  public const UInt32 IRBG_RET_BLOCKED          = IRBG_RET_TYPE_ERR+6;
  public const UInt32 IRBG_RET_UNASSIGNED       = IRBG_RET_TYPE_ERR+7;
  public const UInt32 IRBG_RET_INCOMPATIBLE     = IRBG_RET_TYPE_ERR+8;
  public const UInt32 IRBG_RET_BUFSIZE          = IRBG_RET_TYPE_ERR+9;
  public const UInt32 IRBG_RET_CONFIG_ERROR     = IRBG_RET_TYPE_ERR+10;
  public const UInt32 IRBG_RET_CONNECTION_ERROR = IRBG_RET_TYPE_ERR+11;
  public const UInt32 IRBG_RET_INVALID_HANDLE   = IRBG_RET_TYPE_ERR+12;
  public const UInt32 IRBG_RET_INVALID_DATASIZE = IRBG_RET_TYPE_ERR+13;
  public const UInt32 IRBG_RET_INVALID_DATAPOINTER = IRBG_RET_TYPE_ERR+14;
  public const UInt32 IRBG_RET_INVALID_PARAMETER = IRBG_RET_TYPE_ERR+15;
  public const UInt32 IRBG_RET_TERMINATED       = IRBG_RET_TYPE_ERR+16;

  #endregion Constants used to describe result status

  /// <summary>
  /// Converts integer value to string
  /// </summary>
  /// <param name="irbg_ret_value">Result code</param>
  /// <returns>Result as string</returns>
  static public string ToMessage(UInt32 irbg_ret_value)
  {
    // A switch on a UInt32 needs every case value to be a distinct constant, so adding a constant
    // equal to an existing one here fails to compile.
    switch (irbg_ret_value)
    {
      case (TIRBG_RET.IRBG_RET_UNDEF): return "Undef";
      case (TIRBG_RET.IRBG_RET_SUCCESS): return "Success";
      case (TIRBG_RET.IRBG_RET_ERROR): return "Error";
      case (TIRBG_RET.IRBG_RET_NOT_SUPPORTED): return "NotSupported";
      case (TIRBG_RET.IRBG_RET_NOT_FOUND): return "NotFound";
      case (TIRBG_RET.IRBG_RET_OUT_OF_RANGE): return "OutOfRange";
      case (TIRBG_RET.IRBG_RET_TIMEOUT): return "Timeout";
      case (TIRBG_RET.IRBG_RET_BLOCKED): return "Blocked";
      case (TIRBG_RET.IRBG_RET_UNASSIGNED): return "Unassigned";
      case (TIRBG_RET.IRBG_RET_INCOMPATIBLE): return "Incompatible";
      case (TIRBG_RET.IRBG_RET_BUFSIZE): return "BufferTooSmall";
      case (TIRBG_RET.IRBG_RET_CONFIG_ERROR): return "ConfigError";
      case (TIRBG_RET.IRBG_RET_CONNECTION_ERROR): return "ConnectionError";
      case (TIRBG_RET.IRBG_RET_INVALID_HANDLE): return "InvalidHandle";
      case (TIRBG_RET.IRBG_RET_INVALID_DATASIZE): return "InvalidDataSize";
      case (TIRBG_RET.IRBG_RET_INVALID_DATAPOINTER): return "InvalidDataPointer";
      case (TIRBG_RET.IRBG_RET_INVALID_PARAMETER): return "InvalidParameter";
      case (TIRBG_RET.IRBG_RET_TERMINATED): return "Terminated";

      case (TIRBG_RET.IRBG_RET_STATUS_OK): return "StatusOk";
      case (TIRBG_RET.IRBG_RET_CONNECTING): return "Connecting";
      case (TIRBG_RET.IRBG_RET_CONNECTED): return "Connected";
      case (TIRBG_RET.IRBG_RET_RUNNING): return "Running";
      case (TIRBG_RET.IRBG_RET_COMM_ERROR): return "CommunicationError";
      case (TIRBG_RET.IRBG_RET_DISCONNECTED): return "Disconnected";

      // Codes outside the table, including combined or future ones, read as "Unknown" and never
      // throw.
      default: return "Unknown";
    }
  }
}
}
