/// <summary>
/// Infratec-GmbH - HighSpeed eco / Pro
/// irbgrab_win64.dll
/// </summary>

using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;

namespace EvraRen.Domain.Cameras.InfratecUtils
{

/// <summary>
/// Wraps the native irbgrab DLL for a 64-bit process. InitLibrary must succeed first, and it sets
/// bIsInit. Until then most wrappers return IRBG_RET_ERROR without touching the DLL. After that, a
/// device handle from CreateDevice is used for search, connect, parameters and grabbing. A memory
/// handle from GetData is used for the frame queries and is released with MemFree.
/// </summary>
public class TIRBgrabLib
{
    /// <summary>
    /// Every import below uses StdCall, so the DLL's exports must use the same convention, or the
    /// stack and arguments will not line up.
    /// </summary>
    const System.Runtime.InteropServices.CallingConvention __CALLCONV = System.Runtime.InteropServices.CallingConvention.StdCall;
    /// <summary>
    /// Appended to "irbgrab" both in each DllImport name and in the exact file path InitLibrary
    /// looks for, so changing it changes both together.
    /// </summary>
    const string DLLExt = "_win64";

    /// <summary>
    /// Raised by GlobalFrameCallback each time the native side reports a frame. It is invoked
    /// without a null check, so it must be assigned before grabbing starts.
    /// </summary>
    public System.EventHandler OnNewFrame;
    /// <summary>
    /// Unmanaged copy of the callback struct handed to the DLL. It is kept in a field so the memory
    /// the native side points at outlives SetOnNewFrameCallback.
    /// </summary>
    private IntPtr StructPtr;

    //  OnCallBack ========================================================================
    public delegate void OnNewFrameCallback(IntPtr aContext, IntPtr aHandle, int aStreamIndex);
    /// <summary>
    /// Holding the delegate in a field keeps it reachable while this object lives. The native side
    /// only holds the raw function pointer made from it, and a collected delegate would leave that
    /// pointer dangling.
    /// </summary>
    private OnNewFrameCallback CallBmethod;

    /// <summary>
    /// Sender object stored by SetOnNewFrameCallback and passed as the sender of every OnNewFrame
    /// call.
    /// </summary>
    private Object hForm;

    /// <summary>
    /// Filled by GetDeviceTypeNames with the ';'-separated names returned by the DLL. It stays null
    /// until that call succeeds.
    /// </summary>
    public string[] strDeviceTypes;
    /// <summary>
    /// Set only after irbgrab_dll_init reports success and cleared by UnInitLibrary. The gated
    /// wrappers test it before each native call.
    /// </summary>
    public bool bIsInit;

    /// <summary>
    /// DllImport resolves the library lazily, on the first call to any of these entry points, not
    /// when the class is constructed.
    /// </summary>
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_dll_version(byte[] aDLLversion, int aMaxLen);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_dll_init();
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_dll_uninit();
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_dll_isinit(ref int aInitCount);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_dll_devicetypenames(byte[] aDeviceTypeNames, int aParamSize);

    /// <summary>
    /// Device-level entry points that take the handle produced by irbgrab_dev_create.
    /// </summary>
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_dev_create(ref IntPtr aHandle, int aDeviceIndex, byte[] aIniFile);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_dev_free(IntPtr aHandle);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_dev_search(IntPtr aHandle, ref int aDeviceCount);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_dev_connect(IntPtr aHandle, byte[] aConnectString);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_dev_disconnect(IntPtr aHandle);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_dev_startgrab(IntPtr aHandle, int aStreamIndex);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_dev_stopgrab(IntPtr aHandle, int aStreamIndex);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_dev_setparam (IntPtr aHandle, int aWhat, IntPtr aDataPtr, uint aDataType);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_dev_getparam(IntPtr aHandle, int aWhat, IntPtr aDataPtr, uint aDataType);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_dev_getdata(IntPtr aHandle, int aWhat, ref IntPtr aMemHandle);

    /// <summary>
    /// Frame-level entry points that take the memory handle produced by irbgrab_dev_getdata.
    /// </summary>
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_mem_getdimension(IntPtr aMemHandle, ref uint aWidth, ref uint aHeight, ref uint aPixelDataType);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_mem_getdataptr(IntPtr aMemHandle, ref IntPtr aDataPtr, ref int aDataByteSize);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_mem_getdigitalvalues(IntPtr aMemHandle, ref ushort aDigValMin, ref ushort aDigValMax);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_mem_getirvalues(IntPtr aMemHandle, ref float aTempMin, ref float aTempMax, ref float aTempAvg, ref float aStdDev);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_mem_getheaderptr(IntPtr aMemHandle, ref IntPtr aHeaderPtr, ref int aHeaderByteSize);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_mem_gettimestamp(IntPtr aMemHandle, ref double aTimeStamp);
    [DllImport("irbgrab" + DLLExt + ".dll", CallingConvention = __CALLCONV)]
    static extern uint irbgrab_mem_free(ref IntPtr aMemHandle);

//  ************************** GENERAL DLL FUNCTIONS ************************************

    public UInt32 GetVersion(byte[] aDLLversion, int aMaxLen)
    {
        // The native call fills aDLLversion with at most aMaxLen bytes, so the caller owns and
        // sizes that buffer.
        if (bIsInit == true)
        {
            return irbgrab_dll_version(aDLLversion, aMaxLen);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 InitLibrary()
    {
        // The DLL is expected beside this assembly, not in the process working directory.
        var CurrentLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        // Releases any earlier successful init first, so calling InitLibrary twice does not leave
        // a second native init outstanding.
        UnInitLibrary();

        // Lists every irbgrab*.dll in that directory, but only the exact file name built from
        // DLLExt is accepted below.
        foreach (string sFileIter in Directory.GetFiles(CurrentLocation, "irbgrab" + "*" + ".dll"))
        {
            // Plain string comparison with a backslash separator, for example the directory plus
            // "\irbgrab_win64.dll". It is case-sensitive, so a file whose name differs only in
            // case is not matched.
            if (sFileIter == CurrentLocation + "\\" + "irbgrab" + DLLExt + ".dll")
            {
                // This is the first P/Invoke call, so it happens only once the file is known to
                // exist next to the assembly.
                UInt32 uiRetVal = irbgrab_dll_init();
                if (uiRetVal == TIRBG_RET.IRBG_RET_SUCCESS)
                {
                    bIsInit = true;
                }
                // The native code is returned unchanged, whether or not it signalled success.
                return uiRetVal;
            }
        }
        // Reached when no matching file exists. No native function has been called in that case.
        return TIRBG_RET.IRBG_RET_NOT_FOUND;
    }

    public UInt32 UnInitLibrary()
    {
        // Calling this when not initialized is a no-op that reports success.
        UInt32 uiRetVal = TIRBG_RET.IRBG_RET_SUCCESS;

        if (bIsInit == true)
        {
            // The flag is cleared before the native call, so the wrapper counts as uninitialized
            // even if irbgrab_dll_uninit returns an error.
            bIsInit = false;
            uiRetVal = irbgrab_dll_uninit();
        }
        return uiRetVal;
    }

    public UInt32 GetDeviceTypeNames()
    {
        // A 1,048,576-byte buffer is passed together with its length as the limit for the native
        // call.
        byte[] tmpStrDeviceNames = new byte[1048576];
        UInt32 uiRetVal = irbgrab_dll_devicetypenames(tmpStrDeviceNames, tmpStrDeviceNames.Length);
        if (uiRetVal == TIRBG_RET.IRBG_RET_SUCCESS)
        {
            // The buffer is decoded as UTF-8 and split on ';'. On a failed call strDeviceTypes
            // keeps its previous value.
            string strDeviceNames = System.Text.Encoding.UTF8.GetString(tmpStrDeviceNames);
            strDeviceTypes = strDeviceNames.Split(';');
        }

        return uiRetVal;
    }

    public UInt32 IsInit(ref int aInitCount)
    {
        // Forwarded without the bIsInit test, so it reports the native side's own init count
        // through aInitCount.
        return irbgrab_dll_isinit(ref aInitCount);
    }

    public UInt32 CreateDevice(ref IntPtr aHandle, int aDeviceIndex)
    {
        if (bIsInit == true)
        {
            // The caller's handle goes through a local copy, and the native result is written back
            // to aHandle whatever the return code.
            IntPtr tmpHandle = aHandle;
            // GetBytes("") gives a zero-length array, which is passed as the aIniFile argument.
            byte[] tmpConnectString = System.Text.Encoding.ASCII.GetBytes("");
            UInt32 uiRetVal = irbgrab_dev_create(ref tmpHandle, aDeviceIndex, tmpConnectString);
            aHandle = tmpHandle;
            return uiRetVal;
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 FreeDevice(IntPtr aHandle)
    {
        if (bIsInit == true)
        {
            return  irbgrab_dev_free(aHandle);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 SearchDevices(IntPtr aHandle, ref int aDeviceCount )
    {
        if (bIsInit == true)
        {
            // The count starts at 0, so aDeviceCount is 0 unless the native call writes a value.
            int tmpDeviceCount = 0;
            UInt32 uiRetVal = irbgrab_dev_search(aHandle, ref tmpDeviceCount);
            aDeviceCount = tmpDeviceCount;
            return uiRetVal;
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 Connect(IntPtr aHandle)
    {
        if (bIsInit == true)
        {
            // Connect always passes a zero-length connect string.
            byte[] tmpConnectString = System.Text.Encoding.ASCII.GetBytes("");
            return irbgrab_dev_connect(aHandle, tmpConnectString);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 Disconnect(IntPtr aHandle)
    {
        if (bIsInit == true)
        {
            return irbgrab_dev_disconnect(aHandle);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 Startgrab(IntPtr aHandle, int aStreamIndex)
    {
        if (bIsInit == true)
        {
            return irbgrab_dev_startgrab(aHandle, aStreamIndex);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 Stopgrab(IntPtr aHandle)
    {
        if (bIsInit == true)
        {
            // Stopgrab always stops stream index 0, whatever index was given to Startgrab.
            return irbgrab_dev_stopgrab(aHandle, 0);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 setParam(IntPtr aHandle, int aWhat, IntPtr aDataPtr, uint aDatatype)
    {
        if (bIsInit == true)
        {
            return irbgrab_dev_setparam(aHandle, aWhat, aDataPtr, aDatatype);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 getParam(IntPtr aHandle, int aWhat, ref IntPtr aDataPtr, uint aDatatype)
    {
        if (bIsInit == true)
        {
            // aDataPtr is passed by value. It must already point at memory big enough for
            // aDatatype, because the native side writes the result there.
            return irbgrab_dev_getparam(aHandle, aWhat, aDataPtr, aDatatype);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 getParamString(IntPtr aHandle, int aWhat, ref TIRBG_String aTextPtr )
    {
        if (bIsInit == true)
        {
            IntPtr tmpPtr;
            // A pinned one-element array gives a fixed, zeroed TIRBG_String slot that the GC will
            // not move during the native call.
            GCHandle GCHdl = GCHandle.Alloc(new TIRBG_String[1], GCHandleType.Pinned);
            tmpPtr = GCHdl.AddrOfPinnedObject();
            UInt32 uiRetVal = irbgrab_dev_getparam(aHandle, aWhat, tmpPtr, TIRBG.IRBG_DATATYPE_STRING);
            // The struct is copied back out before the pin is released. After GCHdl.Free the
            // address is no longer valid.
            aTextPtr = (TIRBG_String)Marshal.PtrToStructure(tmpPtr, typeof(TIRBG_String));
            GCHdl.Free();
            return uiRetVal;
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 getParamString(IntPtr aHandle, int aWhat, ref string aTextPtr)
    {
        if (bIsInit == true)
        {
            IntPtr tmpPtr;
            GCHandle GCHdl = GCHandle.Alloc(new string[1]);
            tmpPtr = (IntPtr)GCHdl;
            UInt32 uiRetVal = irbgrab_dev_getparam(aHandle, aWhat, tmpPtr, TIRBG.IRBG_DATATYPE_STRING);
            // The result is read as a UTF-16 string starting at tmpPtr.
            aTextPtr = Marshal.PtrToStringUni(tmpPtr);
            GCHdl.Free();
            return uiRetVal;
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 getParamTibrgString(IntPtr aHandle, int aWhat, ref TIRBG_String aTextPtr )
    {
		if (bIsInit == true)
		{
			IntPtr tmpPtr;

			// Text and Len are preset to a 128-character ANSI buffer from the unmanaged heap,
			// giving the native side room to write into.
			string ss = new string('*', 128);
			// This unmanaged buffer is not released here. It stays allocated after return and is
			// reached through aTextPtr.Text.
			IntPtr pString  = Marshal.StringToHGlobalAnsi(ss);

 			TIRBG_String x;
			x.Text = pString;
			x.Len = 128;

			// Pinning a struct boxes a copy of x. The native call and the read-back both work on
			// that boxed copy, not on x itself.
			GCHandle GCHdl = GCHandle.Alloc(x, GCHandleType.Pinned);
        
			tmpPtr = GCHdl.AddrOfPinnedObject();
			UInt32 uiRetVal = irbgrab_dev_getparam(aHandle, aWhat, tmpPtr, TIRBG.IRBG_DATATYPE_STRING);
			
            aTextPtr = (TIRBG_String)Marshal.PtrToStructure(tmpPtr, typeof(TIRBG_String));
			
            GCHdl.Free();
			return uiRetVal;
		}

	    return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 getParamIdxString(IntPtr aHandle, int aWhat, ref TIRBG_IdxString aValue)
    {
        if (bIsInit == true)
        {
            IntPtr tmpPtr;
            // Same pinned one-slot pattern as for TIRBG_String, sized for TIRBG_IdxString and
            // tagged with the IDXString data type.
            GCHandle GCHdl = GCHandle.Alloc(new TIRBG_IdxString[1], GCHandleType.Pinned);
            tmpPtr = GCHdl.AddrOfPinnedObject();
            UInt32 uiRetVal = irbgrab_dev_getparam(aHandle, aWhat, tmpPtr, TIRBG.IRBG_DATATYPE_IDXString);
            aValue = (TIRBG_IdxString)Marshal.PtrToStructure(tmpPtr, typeof(TIRBG_IdxString));
            GCHdl.Free();
            return uiRetVal;
        }

        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 setParamInt32(IntPtr aHandle, int aWhat, Int32 aValue)
    {
        if (bIsInit == true)
        {
            IntPtr tmpPtr;
            // A pinned int slot gives the DLL a stable 4-byte address to read the value from. It
            // is freed right after the call.
            GCHandle GCHdl = GCHandle.Alloc(new int[1], GCHandleType.Pinned);
            tmpPtr = GCHdl.AddrOfPinnedObject();
            Marshal.WriteInt32(tmpPtr, aValue);
            UInt32 uiRetVal = irbgrab_dev_setparam(aHandle, aWhat, tmpPtr, TIRBG.IRBG_DATATYPE_INT32);
            GCHdl.Free();
            return uiRetVal;
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 getParamInt32(IntPtr aHandle, int aWhat, ref Int32 aValue)
    {
        if (bIsInit == true)
        {
            IntPtr tmpPtr;
            GCHandle GCHdl = GCHandle.Alloc(new int[1], GCHandleType.Pinned);
            tmpPtr = GCHdl.AddrOfPinnedObject();
            UInt32 uiRetVal = irbgrab_dev_getparam(aHandle, aWhat, tmpPtr, TIRBG.IRBG_DATATYPE_INT32);
            // aValue is overwritten even when the call fails. If the native side wrote nothing, it
            // gets the array's initial 0.
            aValue = Marshal.ReadInt32(tmpPtr);
            GCHdl.Free();
            return uiRetVal;
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 setParamInt64(IntPtr aHandle, int aWhat, Int64 aValue)
    {
        if (bIsInit == true)
        {
            IntPtr tmpPtr;
            // Same pattern as the Int32 setter, with an 8-byte slot tagged as IRBG_DATATYPE_INT64.
            GCHandle GCHdl = GCHandle.Alloc(new Int64[1], GCHandleType.Pinned);
            tmpPtr = GCHdl.AddrOfPinnedObject();
            Marshal.WriteInt64(tmpPtr, aValue);
            UInt32 uiRetVal = irbgrab_dev_setparam(aHandle, aWhat, tmpPtr, TIRBG.IRBG_DATATYPE_INT64);
            GCHdl.Free();
            return uiRetVal;
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 getParamInt64(IntPtr aHandle, int aWhat, ref Int64 aValue)
    {
        if (bIsInit == true)
        {
            IntPtr tmpPtr;
            GCHandle GCHdl = GCHandle.Alloc(new Int64[1], GCHandleType.Pinned);
            tmpPtr = GCHdl.AddrOfPinnedObject();
            UInt32 uiRetVal = irbgrab_dev_getparam(aHandle, aWhat, tmpPtr, TIRBG.IRBG_DATATYPE_INT64);
            // As with the Int32 getter, a failed call still assigns aValue, which is 0 if the slot
            // was not written.
            aValue = Marshal.ReadInt64(tmpPtr);
            GCHdl.Free();
            return uiRetVal;
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 setParamSingle(IntPtr aHandle, int aWhat, Single aValue)
    {
        if (bIsInit == true)
        {
            // The one-element array already holds aValue, and Marshal.Copy writes the same float
            // to the pinned address before the DLL reads it.
            Single[] MyStruct = new Single[1] { aValue };
            IntPtr tmpPtr;
            GCHandle GCHdl = GCHandle.Alloc(MyStruct, GCHandleType.Pinned);
            tmpPtr = GCHdl.AddrOfPinnedObject();
            Marshal.Copy(MyStruct, 0, tmpPtr, 1);
            UInt32 uiRetVal = irbgrab_dev_setparam(aHandle, aWhat, tmpPtr, TIRBG.IRBG_DATATYPE_SINGLE);
            GCHdl.Free();
            return uiRetVal;
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 getParamSingle(IntPtr aHandle, int aWhat, ref Single aValue)
    {
        if (bIsInit == true)
        {
            Single[] MyStruct = new Single[1] { 0 };
            IntPtr tmpPtr;
            GCHandle GCHdl = GCHandle.Alloc(MyStruct, GCHandleType.Pinned);
            tmpPtr = GCHdl.AddrOfPinnedObject();
            UInt32 uiRetVal = irbgrab_dev_getparam(aHandle, aWhat, tmpPtr, TIRBG.IRBG_DATATYPE_SINGLE);
            // The float is copied out of the pinned slot before the handle is freed. Its initial
            // value is 0 if the native side wrote nothing.
            Marshal.Copy(tmpPtr, MyStruct, 0, 1);
            aValue = MyStruct[0];
            GCHdl.Free();
            return uiRetVal;
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 setParamDouble(IntPtr aHandle, int aWhat, double aValue)
    {
        if (bIsInit == true)
        {
            // Double version of the Single setter: an 8-byte slot holding aValue, pinned for the
            // duration of the native call.
            double[] MyStruct = new double[1] { aValue };
            IntPtr tmpPtr;
            GCHandle GCHdl = GCHandle.Alloc(MyStruct, GCHandleType.Pinned);
            tmpPtr = GCHdl.AddrOfPinnedObject();
            Marshal.Copy(MyStruct, 0, tmpPtr, 1);
            UInt32 uiRetVal = irbgrab_dev_setparam(aHandle, aWhat, tmpPtr, TIRBG.IRBG_DATATYPE_DOUBLE);
            GCHdl.Free();
            return uiRetVal;
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 getParamDouble(IntPtr aHandle, int aWhat, ref double aValue)
    {
        if (bIsInit == true)
        {
            double[] MyStruct = new double[1] { 0 };
            IntPtr tmpPtr;
            GCHandle GCHdl = GCHandle.Alloc(MyStruct, GCHandleType.Pinned);
            tmpPtr = GCHdl.AddrOfPinnedObject();
            // aValue receives whatever the slot holds after the call, starting from 0, regardless
            // of the return code.
            UInt32 uiRetVal = irbgrab_dev_getparam(aHandle, aWhat, tmpPtr, TIRBG.IRBG_DATATYPE_DOUBLE);
            Marshal.Copy(tmpPtr, MyStruct, 0, 1);
            aValue = MyStruct[0];
            GCHdl.Free();
            return uiRetVal;
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 SetOnNewFrameCallback(IntPtr aHandle, object sender)
    {
        // Must run before frames arrive, because GlobalFrameCallback reads hForm and OnNewFrame on
        // every frame.
        hForm = sender;
        CallBmethod = GlobalFrameCallback;
    
        TIRBG_CallBack tmpCBStruct;
        IntPtr tmpCBPtr = Marshal.GetFunctionPointerForDelegate(CallBmethod);
        tmpCBStruct.FuncPtr = tmpCBPtr;
        // The sender is wrapped in a GCHandle and passed as the native context pointer. That
        // handle is not freed in this class.
        tmpCBStruct.Context = (IntPtr)GCHandle.Alloc(sender);
        // The struct is copied into unmanaged memory held by StructPtr, so the DLL gets a pointer
        // that stays valid after this method returns.
        StructPtr = Marshal.AllocHGlobal(Marshal.SizeOf(tmpCBStruct));
        Marshal.StructureToPtr(tmpCBStruct, StructPtr, false);

        // Registers the struct through the generic setparam entry with parameter 103 and the
        // two-pointer data type. Unlike the other setters, it does not test bIsInit.
        return irbgrab_dev_setparam(aHandle, Convert.ToInt32(103), StructPtr, TIRBG.IRBG_DATATYPE_2POINTER);
    }

    public void GlobalFrameCallback(IntPtr aContext, IntPtr aHandle, int aStreamIndex)
    {
        // The native arguments are ignored. Handlers receive the stored hForm as sender and null
        // event data.
        OnNewFrame(hForm, null);
    }

    public UInt32 GetData(IntPtr aHandle, int aWhat, ref IntPtr aMemHandle)
    {
        if (bIsInit == true)
        {
            // On success aMemHandle names the frame that the GetDimension, GetDataPtr,
            // GetDigitalValues, GetIRValues, GetHeaderPtr and GetTimeStamp wrappers read.
            return irbgrab_dev_getdata(aHandle, aWhat, ref aMemHandle);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 GetDimension(IntPtr aMemHandle, ref uint aWidth, ref uint aHeight, ref uint aPixelDataType)
    {
        if (bIsInit == true)
        {
            // Width, height and the pixel data type are written straight into the caller's
            // variables.
            return irbgrab_mem_getdimension(aMemHandle, ref aWidth, ref aHeight, ref aPixelDataType);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 GetDataPtr(IntPtr aMemHandle, ref IntPtr aDataPtr, ref int aDataByteSize)
    {
        if (bIsInit == true)
        {
            // aDataPtr is returned as the DLL gives it. Reading from it is only meaningful while
            // aMemHandle has not been passed to MemFree.
            return irbgrab_mem_getdataptr(aMemHandle, ref aDataPtr, ref aDataByteSize);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 GetDigitalValues(IntPtr aMemHandle, ref UInt16 aDigValMin, ref UInt16 aDigValMax)
    {
        if (bIsInit == true)
        {
            return irbgrab_mem_getdigitalvalues(aMemHandle, ref aDigValMin, ref aDigValMax);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 GetIRValues(IntPtr aMemHandle, ref Single aTempMin, ref Single aTempMax, ref Single aTempAvg, ref Single aStdDev)
    {
        if (bIsInit == true)
        {
            // The four floats are filled directly by the native call. They are left untouched when
            // bIsInit is false.
            return irbgrab_mem_getirvalues(aMemHandle, ref aTempMin, ref aTempMax, ref aTempAvg, ref aStdDev);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 GetHeaderPtr(IntPtr aMemHandle, ref IntPtr aHeaderPtr, ref int aHeaderByteSize)
    {
        if (bIsInit == true)
        {
            return irbgrab_mem_getheaderptr(aMemHandle, ref aHeaderPtr, ref aHeaderByteSize);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 GetTimeStamp(IntPtr aMemHandle, ref double aTimeStamp)
    {
        if (bIsInit == true)
        {
            return irbgrab_mem_gettimestamp(aMemHandle, ref aTimeStamp);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }

    public UInt32 MemFree(ref IntPtr aMemHandle)
    {
        if (bIsInit == true)
        {
            // The handle is passed by reference so the native side can update the caller's
            // variable. It must not be used with the mem wrappers afterward.
            return irbgrab_mem_free(ref aMemHandle);
        }
        return TIRBG_RET.IRBG_RET_ERROR;
    }
}
}
