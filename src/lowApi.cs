/*
 * Native entry points that MainForm calls in this order: open, sync test, erase, write, close.
 */
using System.Runtime.InteropServices;

namespace DevelopTool
{
    /// <summary>
    /// The device's library (liblowApi.so beside the exe or on LD_LIBRARY_PATH): the USB link, the
    /// device's flash, and SHA-256.
    /// </summary>
    internal class lowApi
    {
        [DllImport("lowApi", CallingConvention = CallingConvention.Cdecl)]
        public static extern int bcUsbOpen();

        [DllImport("lowApi", CallingConvention = CallingConvention.Cdecl)]
        public static extern int bcUsbSyncTest();

        [DllImport("lowApi", CallingConvention = CallingConvention.Cdecl)]
        public static extern void bcCpubReset();

        [DllImport("lowApi", CallingConvention = CallingConvention.Cdecl)]
        public static extern void bcUsbClose();

        [DllImport("lowApi", CallingConvention = CallingConvention.Cdecl)]
        public static extern void bcUsbSync();

        [DllImport("lowApi", CallingConvention = CallingConvention.Cdecl)]
        public static extern void bcEraseFlash(uint addr);

        [DllImport("lowApi", CallingConvention = CallingConvention.Cdecl)]
        public static extern void bcWriteFlash(uint addr, int len, ref byte buf);

        [DllImport("lowApi", CallingConvention = CallingConvention.Cdecl)]
        public static extern void sha256_init();

        [DllImport("lowApi", CallingConvention = CallingConvention.Cdecl)]
        public static extern void sha256_update(ref byte data, int len);

        [DllImport("lowApi", CallingConvention = CallingConvention.Cdecl)]
        public static extern void sha256_final(ref byte hash);
    }
}
