using System;
using System.Runtime.InteropServices;

namespace Galvefen
{
    /// <summary>
    /// Opens a Windows CE stream driver by name and sends it control codes through coredll;
    /// Open and DeviceIoControl return 1 on success and 0 on failure.
    /// </summary>
    public class DeviceDriverAccess
    {
        private const UInt32 GENERIC_READ = 0x80000000;
        private const UInt32 GENERIC_WRITE = 0x40000000;
        private const UInt32 OPEN_EXISTING = 3;
        private const int FILE_DEVICE_UNKNOWN = 0x22;
        private const int METHOD_BUFFERED = 0;
        private const int FILE_ANY_ACCESS = 0;
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        [DllImport("coredll.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateFile(string lpFileName, UInt32 dwDesiredAccess, UInt32 dwShareMode,
            IntPtr lpSecurityAttributes, UInt32 dwCreationDisposition, UInt32 dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int DeviceIoControl(IntPtr hDevice, UInt32 dwIoControlCode, [In] byte[] lpInBuffer, UInt32 nInBufferSize,
            [In, Out] byte[] lpOutBuffer, UInt32 nOutBufferSize, ref int lpBytesReturned, IntPtr lpOverlapped);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int CloseHandle(IntPtr hObject);

        private IntPtr hDevice = INVALID_HANDLE_VALUE;

        /// <summary>
        /// Opens the stream driver, for example "ADC1:".
        /// </summary>
        public int Open(string deviceName)
        {
            hDevice = CreateFile(deviceName, GENERIC_READ | GENERIC_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            return (hDevice == INVALID_HANDLE_VALUE) ? 0 : 1;
        }

        public void Close()
        {
            if (hDevice != INVALID_HANDLE_VALUE)
                CloseHandle(hDevice);
            hDevice = INVALID_HANDLE_VALUE;
        }

        /// <summary>
        /// Turns a driver function number into its control code:
        /// CTL_CODE(FILE_DEVICE_UNKNOWN, function, METHOD_BUFFERED, FILE_ANY_ACCESS).
        /// </summary>
        public int CTL_CODE(int function)
        {
            return (FILE_DEVICE_UNKNOWN << 16) | (FILE_ANY_ACCESS << 14) | (function << 2) | METHOD_BUFFERED;
        }

        public int DeviceIoControl(int code, byte[] inBuffer, byte[] outBuffer, ref int size)
        {
            return (DeviceIoControl(hDevice, (UInt32)code, inBuffer, (UInt32)inBuffer.Length,
                outBuffer, (UInt32)outBuffer.Length, ref size, IntPtr.Zero) != 0) ? 1 : 0;
        }
    }
}
