/*
 * Declares entry points into the native library CBB022HIDSDK.dll. They cover connecting with a
 * UInt16 pid, reading and writing a memory map, and running read, write, flash and initialize
 * commands. Typed get and set calls work on single values at UInt16 addresses, and ReadLog copies
 * a log into a byte array. Every call uses the cdecl convention, so the caller pops the arguments
 * and each signature must match its native export exactly, or the stack is corrupted.
 */
using System;
using System.Runtime.InteropServices;

namespace BeautoBalancer2Bulider
{
    /// <summary>
    /// The class holds no fields, so any connection state lives on the native side.
    /// </summary>
    static class HID
    {
        /*//////////////
         * 通信関数  
        *///////////////
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CWRC_Connect(UInt16 pid);
        /// <summary>
        /// The start address and size are int here, unlike the typed accessors below, whose UInt16
        /// address limits them to 0 through 65535.
        /// </summary>
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CWRC_ReadMemMap(int staddr, int sz);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CWRC_ReadExecute();
        /// <summary>
        /// Each call carries one byte, so writing a multi-byte value takes one call per byte.
        /// </summary>
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CWRC_WriteMemMap(int staddr, byte data);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CWRC_WriteExecute();
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CWRC_Disconnect();
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CWRC_FlashExecute();
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CWRC_InitializeExecute();
        
        /*////////////////////////
         * 高速転送関数
        */////////////////////////
        //GetMem
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int64 GetMem_SLongLong(UInt16 adr);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt64 GetMem_ULongLong(UInt16 adr);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GetMem_SLong(UInt16 adr);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 GetMem_ULong(UInt16 adr);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int16 GetMem_SWord(UInt16 adr);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern SByte GetMem_SByte(UInt16 adr);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt16 GetMem_UWord(UInt16 adr);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte GetMem_UByte(UInt16 adr);
        /// <summary>
        /// float and double are blittable, so these results cross the boundary with no conversion.
        /// </summary>
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern float GetMem_Float(UInt16 adr);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double GetMem_Double(UInt16 adr);

        //SetMem
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetMem_SLongLong(UInt16 adr, Int64 data);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetMem_SLong(UInt16 adr, Int64 data);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetMem_SWord(UInt16 adr, Int16 data);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetMem_SByte(UInt16 adr, SByte data);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetMem_ULongLong(UInt16 adr, UInt64 data);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetMem_ULong(UInt16 adr, UInt32 data);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetMem_UWord(UInt16 adr, UInt16 data);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetMem_UByte(UInt16 adr, byte data);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetMem_Double(UInt16 adr, double data);
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetMem_Float(UInt16 adr, float data);

        /// <summary>
        /// The byte array goes across as a pointer to its first element and stays pinned for the
        /// call. No length is passed, so the caller's array must be at least as large as what the
        /// native side writes.
        /// </summary>
        [DllImport("CBB022HIDSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ReadLog(byte[] mem);
    }
}
