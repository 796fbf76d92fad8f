// Stand-in for the native correlation engine (not available): its heap. The wrappers hold raw pointers, so every
// engine object lives in a block of unmanaged memory; objects with managed state keep a GCHandle in that block.
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;

namespace DigitalImageCorrelationNative
{
    internal static unsafe class NativeHeap
    {
        private static readonly ConcurrentDictionary<IntPtr, bool> Live = new ConcurrentDictionary<IntPtr, bool>();

        public static T* New<T>() where T : unmanaged
        {
            return (T*)NewBytes((uint)sizeof(T));
        }

        public static byte* NewBytes(uint size)
        {
            IntPtr block = Marshal.AllocHGlobal((int)Math.Max(size, 1u));
            for (uint i = 0; i < size; i++)
            {
                ((byte*)block)[i] = 0;
            }
            Live[block] = true;
            return (byte*)block;
        }

        public static bool IsLive(void* block)
        {
            return block != null && Live.ContainsKey((IntPtr)block);
        }

        /// <summary>Frees a block once; a block that is not (or no longer) allocated is left alone.</summary>
        public static void Delete(void* block)
        {
            if (block != null && Live.TryRemove((IntPtr)block, out _))
            {
                Marshal.FreeHGlobal((IntPtr)block);
            }
        }

        public static IntPtr Hold(object engine)
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(engine));
        }

        public static T Get<T>(IntPtr handle) where T : class
        {
            return handle == IntPtr.Zero ? null : (T)GCHandle.FromIntPtr(handle).Target;
        }

        public static void Release(ref IntPtr handle)
        {
            if (handle != IntPtr.Zero)
            {
                GCHandle.FromIntPtr(handle).Free();
                handle = IntPtr.Zero;
            }
        }
    }
}
