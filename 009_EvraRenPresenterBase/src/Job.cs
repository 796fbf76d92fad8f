/*
 * Creates an unnamed job object with the kill-on-close limit, so Windows ends every assigned
 * process once the last handle to the job is closed. The constructor makes the job and passes its
 * limits through unmanaged memory, AddProcess assigns processes, and Dispose closes the handle.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace EvraRen.Presenter.Base
{
    /// <summary>
    /// A Windows job object that ends the processes added to it when it is disposed (or when this
    /// program ends), so a helper program started by this one does not outlive it.
    /// </summary>
    public sealed class Job : IDisposable
    {
        private const int JobObjectExtendedLimitInformation = 9;
        private const uint JobObjectLimitKillOnJobClose = 0x2000;

        private IntPtr _handle;

        public Job()
        {
            // Default security and no name, so no other process can open the job by name.
            _handle = CreateJobObject(IntPtr.Zero, null);
            if (_handle == IntPtr.Zero)
            {
                // The parameterless Win32Exception reads the last error, which SetLastError on the
                // import keeps.
                throw new Win32Exception();
            }

            // Only the kill-on-close flag is set, so the other limit fields, left at zero, impose
            // nothing.
            var info = new JobObjectExtendedLimitInformationData
            {
                BasicLimitInformation = { LimitFlags = JobObjectLimitKillOnJobClose }
            };
            // The native size is both the allocation size and the length the call checks against
            // the information class.
            int length = Marshal.SizeOf(typeof(JobObjectExtendedLimitInformationData));
            IntPtr infoPtr = Marshal.AllocHGlobal(length);
            try
            {
                Marshal.StructureToPtr(info, infoPtr, false);
                if (!SetInformationJobObject(_handle, JobObjectExtendedLimitInformation, infoPtr, (uint)length))
                {
                    throw new Win32Exception();
                }
            }
            finally
            {
                // Freed on success and failure alike, since the block is only needed during the
                // call.
                Marshal.FreeHGlobal(infoPtr);
            }
        }

        /// <summary>
        /// Adds the process of the given handle to the job.
        /// </summary>
        public bool AddProcess(IntPtr processHandle)
        {
            // Gives the native result instead of throwing; on false the reason is in the last
            // Win32 error.
            return AssignProcessToJobObject(_handle, processHandle);
        }

        public void Dispose()
        {
            // Zeroing the handle after closing makes a second Dispose do nothing.
            if (_handle != IntPtr.Zero)
            {
                CloseHandle(_handle);
                _handle = IntPtr.Zero;
            }
        }

        [DllImport("kernel32.dll", EntryPoint = "CreateJobObjectW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateJobObject(IntPtr jobAttributes, string name);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetInformationJobObject(IntPtr job, int infoClass, IntPtr info, uint length);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool AssignProcessToJobObject(IntPtr job, IntPtr process);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Field order and widths follow the native structure; UIntPtr fields take the pointer
        /// width of the process, so the layout fits both 32-bit and 64-bit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct JobObjectBasicLimitInformation
        {
            public long PerProcessUserTimeLimit;
            public long PerJobUserTimeLimit;
            public uint LimitFlags;
            public UIntPtr MinimumWorkingSetSize;
            public UIntPtr MaximumWorkingSetSize;
            public uint ActiveProcessLimit;
            public UIntPtr Affinity;
            public uint PriorityClass;
            public uint SchedulingClass;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct IoCounters
        {
            public ulong ReadOperationCount;
            public ulong WriteOperationCount;
            public ulong OtherOperationCount;
            public ulong ReadTransferCount;
            public ulong WriteTransferCount;
            public ulong OtherTransferCount;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct JobObjectExtendedLimitInformationData
        {
            public JobObjectBasicLimitInformation BasicLimitInformation;
            public IoCounters IoInfo;
            public UIntPtr ProcessMemoryLimit;
            public UIntPtr JobMemoryLimit;
            public UIntPtr PeakProcessMemoryUsed;
            public UIntPtr PeakJobMemoryUsed;
        }
    }
}
