// Stand-in for the data types of InfraTec's IRBGrab interface (thermal camera devices, not served): the
// records that the code's irbgrab wrapper marshals: a string, indexed values, value pairs, the window mode,
// a command and the frame callback.
using System;
using System.Runtime.InteropServices;

namespace EvraRen.Domain.Cameras.InfratecUtils
{
    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_String
    {
        public IntPtr Text;
        public Int32 Len;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_IdxPointer { public UInt32 Index; public IntPtr Value; }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_IdxInt32 { public UInt32 Index; public Int32 Value; }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_IdxInt64 { public UInt32 Index; public Int64 Value; }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_IdxSingle { public UInt32 Index; public Single Value; }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_IdxDouble { public UInt32 Index; public Double Value; }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_IdxString { public UInt32 Index; public TIRBG_String Value; }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_2Pointer { public IntPtr Value1; public IntPtr Value2; }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_2Int32 { public Int32 Value1; public Int32 Value2; }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_2Int64 { public Int64 Value1; public Int64 Value2; }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_2Single { public Single Value1; public Single Value2; }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_2Double { public Double Value1; public Double Value2; }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_2String { public TIRBG_String Value1; public TIRBG_String Value2; }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_WindowMode { public Int32 Mode; public IntPtr Window; }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_SendCommand { public TIRBG_String Command; public TIRBG_String Answer; }

    [StructLayout(LayoutKind.Sequential)]
    public struct TIRBG_CallBack
    {
        public IntPtr FuncPtr;
        public IntPtr Context;
    }
}
