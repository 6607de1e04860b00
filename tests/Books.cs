/*
 * Test helpers that build workbooks with NPOI and compute the 44-byte device record on their own,
 * so the program's output can be compared against it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

// The device stand-in reads LOWAPI_FLASH and the helper tests change the working folder: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DevelopTool.Tests
{
    /// <summary>Workbooks and records written independently of the program, to check it against.</summary>
    static class Books
    {
        public static string Temp(string ext)
        {
            // A GUID keeps every file name unique; with an empty ext the result can serve as a
            // folder name.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ext);
        }

        /// <summary>Two heading rows, then one row per string array.</summary>
        public static string Write(string ext, params string[][] rows)
        {
            // .xls gets the older binary format and any other extension gets .xlsx.
            IWorkbook wk = ext == ".xls" ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ISheet sheet = wk.CreateSheet("Sheet0");
            // Data rows therefore start at row index 2, which the tests read.
            sheet.CreateRow(0).CreateCell(0).SetCellValue("heading");
            sheet.CreateRow(1).CreateCell(0).SetCellValue("columns");
            for (int j = 0; j < rows.Length; j++)
            {
                IRow row = sheet.CreateRow(j + 2);
                for (int i = 0; i < rows[j].Length; i++)
                    row.CreateCell(i).SetCellValue(rows[j][i]);
            }
            string path = Temp(ext);
            using (FileStream fs = File.Create(path))
                wk.Write(fs);
            return path;
        }

        public static ISheet Read(string path)
        {
            using (FileStream fs = File.OpenRead(path))
                return WorkbookFactory.Create(fs).GetSheetAt(0);
        }

        /// <summary>
        /// Layout: 4 id bytes in BitConverter's order, 6 MAC bytes, 16 secret bytes, the first 16
        /// bytes of SHA-256 over lowercase "id as 8 hex digits,mac,secret", the type byte and a sum
        /// byte, 44 in all. For example, id 3854 hashes as "00000f0e,a1b2…".
        /// </summary>
        public static byte[] Record(uint pid, string mac, string secret, byte type)
        {
            List<byte> r = new List<byte>(BitConverter.GetBytes(pid));
            r.AddRange(Hex(mac));
            r.AddRange(Hex(secret));
            string text = (pid.ToString("x8") + "," + mac + "," + secret).ToLower();
            using (SHA256 sha = SHA256.Create())
                r.AddRange(sha.ComputeHash(Encoding.ASCII.GetBytes(text)).Take(16));
            r.Add(type);
            // The cast keeps the low 8 bits of the sum of the previous 43 bytes.
            r.Add((byte)r.Sum(b => b));
            return r.ToArray();
        }

        static IEnumerable<byte> Hex(string s)
        {
            return Enumerable.Range(0, s.Length / 2).Select(i => Convert.ToByte(s.Substring(2 * i, 2), 16));
        }
    }
}
