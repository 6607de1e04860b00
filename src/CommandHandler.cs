/*
 * Parses a two-argument command line and, for "-D", sends a file of hex byte lines through
 * lowApi's USB and flash calls. do_upgrade opens USB, runs a sync test, resets, closes and waits
 * 100 ms. It then reopens, syncs, erases and writes in 4096-byte blocks, and closes.
 */
using System;
using System.IO;
using System.Threading;

namespace DevelopTool
{
   internal class CommandHandler
    {
        /// <summary>
        /// Returns true for any two arguments, whether or not the first is "-D" and whatever
        /// do_upgrade returns; other counts give false.
        /// </summary>
        public static bool do_cmd(String[] args)
        {
            if(args.Length==2)
            {
                Console.WriteLine(args[0]);
                Console.WriteLine(args[1]);
                if(args[0] =="-D")
                { 
                    do_upgrade(args[1]);
                }

                return true;
            }
            return false;
        }

        static bool do_upgrade(string file_path)
        {
            int iret;

            iret=lowApi.bcUsbOpen();
            // Only a return of 1 counts as failure here; other values go on.
            if(iret==1)
            {
                Console.WriteLine("USB OPEN FAILED");
                return false;
            }

            iret = lowApi.bcUsbSyncTest();
            if (iret==1)
            {
                lowApi.bcUsbClose();
                Console.WriteLine("USB SYNC FAILED");
                return false;
            }

            lowApi.bcCpubReset();
            lowApi.bcUsbClose();
            Thread.Sleep(100);

            iret = lowApi.bcUsbOpen();
            if (iret == 1)
            {
                Console.WriteLine("USB OPEN FAILED");
                return false;
            }
            lowApi.bcUsbSync();

            string[] sLines = System.IO.File.ReadAllLines(file_path);
            byte[] bFileBuf = new byte[sLines.Length];

            uint startAdd;
            int offset;
            int length;
            int i;

            // One byte per line, parsed as hex; a line that isn't one throws out of this method.
            for (i=0; i< sLines.Length; i++)
                bFileBuf[i]=Convert.ToByte(sLines[i],16);                               
            
            for (startAdd=0; startAdd<sLines.Length; startAdd+=4096)
            {
                lowApi.bcEraseFlash(startAdd);
            }
            Console.WriteLine("FLASH擦除完成");

            offset = 0;
            length = 0;
            for(startAdd=0;startAdd<bFileBuf.Length; startAdd+=4096)
            {
                // For 10000 bytes this writes 4096 at 0, 4096 at 4096 and 1808 at 8192, the same
                // three blocks erased above.
                if (offset+4096< bFileBuf.Length)
                     length=4096;
                else
                     length= bFileBuf.Length-offset;

                lowApi.bcWriteFlash(startAdd, length, ref bFileBuf[offset]);
                offset += length;
            }
            lowApi.bcUsbClose();
            Console.WriteLine("FLASH烧写完成");
            return true;

        }
           
     }
}
