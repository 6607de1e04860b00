/*
 * Loads a workbook whose first sheet lists, from row index 2, a product id, a 32-character secret
 * and a 12-character mac in its first three columns, in any order, and turns each row into a
 * 44-byte record. readExcel must run first to load ewk and keep the path. readTritupleValue then
 * finds the columns from row 2 and the first row after the last one marked "used" in column 3.
 * getCurrTritupleValue and saveCurrTritupleValue work on that current row, and saving marks it and
 * writes the file back. WriteToNewExcel puts every row's record, as hex, into a new workbook, and
 * the other methods read, convert or write cells in general.
 */
using System;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using System.IO;
using System.Diagnostics;
using NPOI.SS.Util;

namespace DevelopTool
{
    internal class excelNpoi
    {
        /// <summary>
        /// Marker text put in column 3 of a row once it is saved; readTritupleValue moves past rows
        /// holding it.
        /// </summary>
        public const string used = "used";
        /// <summary>
        /// The loaded workbook shared by all row methods; null before readExcel or after a failed
        /// load.
        /// </summary>
        IWorkbook ewk;
        /// <summary>
        /// Rows 0 and 1 are skipped as headers; the marker column (3) and the LastCellNum of a
        /// marked row (4) are derived from this value, so changing it moves them too.
        /// </summary>
        private const int startRowIndx = 2;
        private const int CellEndIndex = startRowIndx+1;
        private const int CellStsIndex = CellEndIndex + 1;
        private const int productTypeLen = 1;
        private const int crcCheckLen = 1;

        /// <summary>
        /// Number of data rows and zero-based offset of the current row from startRowIndx; both -1
        /// until readTritupleValue succeeds.
        /// </summary>
        int totalTrituple;
        int currTrituple;
        /// <summary>
        /// Column of each value within a row, set from row 2 by checkTritupleInfor; -1 means not
        /// found yet.
        /// </summary>
        int pidIndex;
        int psectIndex;
        int macIndex;
        /// <summary>
        /// Path given to readExcel, reused by saveCurrTritupleValue to write marks back.
        /// </summary>
        String triFilePath;
        
        String strPid;
        String strSecret;
        String strMac;

        public int TotalTrituple
        {
            get { return totalTrituple; }
            set { totalTrituple = value; }
        }
        public int CurrTrituple
        {
            get { return currTrituple; }
            set { currTrituple = value; }
        }
        public string StrPid
        {
            get { return strPid; }
            set { strPid = value; }
        }
        public string StrSecret
        {
            get { return strSecret; }
            set { strSecret = value; }
        }
        public string StrMac
        {
            get { return strMac; }
            set { strMac = value; }
        }

        public excelNpoi()
        {
            initTritupleValue();
        }
        private void initTritupleValue()
        {
            pidIndex = -1;
            psectIndex = -1;
            macIndex = -1;
            totalTrituple = -1;
            currTrituple = -1;
        }

        /// <summary>
        /// Loads the sample workbook, prints its rows and writes it back unchanged to the same
        /// file.
        /// </summary>
        public static void excelNpoiTest()
        {
            excelNpoi excelHandle=new excelNpoi();            

            excelHandle.readExcel("..\\..\\..\\TriTuple\\色温灯productID_3854的数据.xlsx");
            excelHandle.readTritupleValue();
            excelHandle.writeExcel("..\\..\\..\\TriTuple\\色温灯productID_3854的数据.xlsx");
        }

        public void readExcel(string filePath)
        {
            // Only ".xls", in any case, selects the binary format; every other extension is read
            // as xlsx.
            string fileExt = Path.GetExtension(filePath);
            try
            {
                using (FileStream fs = File.OpenRead(filePath))
                {
                    if (fileExt.Equals(".xls", StringComparison.OrdinalIgnoreCase))
                    {
                        //把xls文件读入workbook变量里，之后就可以关闭了
                        ewk = new HSSFWorkbook(fs);
                    }
                    else
                    {
                        //把xlsx文件读入workbook变量里，之后就可以关闭了
                        ewk = new XSSFWorkbook(fs);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed open or parse only prints the message and leaves ewk null, which
                // readTritupleValue and WriteToNewExcel check for.
                Console.WriteLine(ex.Message);
                ewk = null;
            }

            // The path is kept even if loading failed; ewk is then null, so nothing is written
            // back to it.
            triFilePath = filePath;

        }

        /// <summary>
        /// Returns 0 once the file is written, otherwise -1. The workbook is written to memory
        /// first, and the file is truncated only once it is open, so a workbook that can't be
        /// written, or a file that can't be opened, stays as it was.
        /// </summary>
        public int writeExcel(string filePath)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                // A null ewk fails here and is reported as -1 too.
                ewk.Write(ms);
                byte[] buf = ms.ToArray();
                // OpenOrCreate doesn't truncate an existing file, so SetLength(0) keeps a shorter
                // workbook from leaving old bytes at its end.
                using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate))
                {
                    fs.SetLength(0);
                    fs.Write(buf, 0, buf.Length);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                return (-1);
            }
            return (0);
        }

        /// <summary>
        /// Classifies the first three cells of a row by text length: 12 is the mac, 32 the secret
        /// and any other length the id. Each kind adds its own bit, and only one of each sums to
        /// 0x7, so two macs or no secret return 1 (indexes may then be part-set). The row and its
        /// three cells must exist.
        /// </summary>
        int checkTritupleInfor(IRow row)
        {
            uint checkFlag= 0;
      
            for (int i = 0; i < 3; i++)
            {
                string s1 =row.GetCell(i).ToString();
                if (s1.Length == 12)
                {
                    macIndex = i;
                    checkFlag += 1u << 0;
                }
                else if (s1.Length == 32)
                {
                    psectIndex = i;
                    checkFlag += 1u << 1;
                }
                else
                {
                    pidIndex = i;
                    checkFlag += 1u << 2;
                }
            }
            if(checkFlag!=0x7)
            {
                return 0x01;
            }
            return 0;
        }

        public int readTritupleValue()
        {           
            // Counters and indexes are reset first, so a missing workbook leaves all of them at
            // -1.
            initTritupleValue();

            if (ewk == null)
            {
                return (-1);
            }
            int ret=0;
            ISheet sheet = ewk.GetSheetAt(0);
            ret = checkTritupleInfor(sheet.GetRow(startRowIndx));
            if (ret != 0)
            {
                return ret;
            }

            // Missing rows are skipped; a row counts as used only when its last cell is column 3
            // and reads "used", and the last such row wins.
            for (int j = startRowIndx; j <= sheet.LastRowNum; j++)
            {
                IRow row = sheet.GetRow(j);
                if (row != null)
                {
                    if (row.LastCellNum == CellStsIndex)
                    {
                        if ((row.GetCell(CellEndIndex)).ToString() == used)
                        {
                            currTrituple = j-startRowIndx;
                        }
                    }
                    for (int i = 0; i < 3; i++)
                    {
                        string s1 = (row.GetCell(i)).ToString();
                        Console.Write(s1 + " ");
                    }                    
                    Console.WriteLine("\n");
                }
            }                            
           
            // This is the number of data rows. For example, LastRowNum 11 gives 10.
            totalTrituple = sheet.LastRowNum - startRowIndx + 1;
            // Moves to the row after the last used one; with none used, -1 becomes 0. For example,
            // rows 2 and 3 used give 1, then 2, so the current row is index 4.
            currTrituple++;
            return ret;
        }

        public int saveCurrTritupleValue()
        {
            ISheet sheet = ewk.GetSheetAt(0);
            // Marks the current row used and writes the whole workbook back, then advances. The
            // row must already exist. If the write fails it returns -1 and stays on the row.
            IRow row= sheet.GetRow(startRowIndx+currTrituple);
            // On a row of three cells this makes column 3 the last, which is what
            // readTritupleValue's LastCellNum test looks for on the next load.
            ICell cell = row.CreateCell(CellEndIndex);            
            SetCellValue(cell,used); 
            
            // The mark goes to the path from readExcel, so it survives a reload of the file.
            if (writeExcel(triFilePath) != 0)
            {
                return (-1);
            }

            //保存成功后，直接切换到下一组
            currTrituple += 1;
            return 0;
        }

        /// <summary>
        /// Returns null once every row has been consumed. Otherwise it builds the 44-byte record
        /// for the current row without advancing.
        /// </summary>
        public byte[] getCurrTritupleValue(byte val)
        {
            ISheet sheet = ewk.GetSheetAt(0);
            // Every offset past LastRowNum counts as consumed, so reaching the end of the sheet is
            // the null case.
            if (currTrituple + startRowIndx > sheet.LastRowNum)
            {
                return null;
            }
            IRow row = sheet.GetRow(currTrituple + startRowIndx);

            // Also leaves the three texts in StrPid, StrSecret and StrMac for later reads.
            strPid = (row.GetCell(pidIndex)).ToString();
            strSecret = (row.GetCell(psectIndex)).ToString();
            strMac = (row.GetCell(macIndex)).ToString();

            // The id must be a decimal number within UInt32, or Parse throws. Its 4 bytes follow
            // BitConverter's machine order, while hs is the same id as 8 hex digits: 3854 gives
            // "f0e", padded to "00000f0e".
            UInt32 uid = UInt32.Parse(strPid);
            byte[] info = BitConverter.GetBytes(uid);
            const uint sha256_len = 32;
            String hs = Convert.ToString(uid, 16);
            hs=hs.PadLeft(8,'0');
            byte[] psect = util.string_to_hex(strSecret);
            byte[] mac = util.string_to_hex(strMac);

            // The hashed text is id hex, mac and secret joined by commas and lowercased, so letter
            // case in the sheet doesn't change the hash.
            string stringTotal = hs + "," + strMac + "," + strSecret;
            stringTotal = stringTotal.ToLower();

            byte[] totalValue =System.Text.Encoding.ASCII.GetBytes(stringTotal);//从字符串到byte[]
            byte[] ret = new byte[sha256_len]; //返回加密后的结果

            // The sha256 calls run as init, update, final over the ASCII bytes; the commas keep
            // the text non-empty, so totalValue[0] exists.
            lowApi.sha256_init();
            lowApi.sha256_update(ref totalValue[0], totalValue.Length);
            lowApi.sha256_final(ref ret[0]);

            byte[] hashVal = new byte[16];
            // Only the first 16 of the 32 digest bytes go into the record.
            Array.Copy(ret, hashVal, 16);

            // The layout is 4 bytes of id, 6 of mac, 16 of secret (given 12 and 32 hex digits), 16
            // of hash, 1 of type and 1 of checksum, for 44 bytes in total.
            byte[] resultVal = new byte[info.Length + mac.Length + psect.Length + hashVal.Length + productTypeLen + crcCheckLen];
            Array.Copy(info, 0, resultVal, 0, info.Length);
            Array.Copy(mac, 0, resultVal, info.Length, mac.Length);
            Array.Copy(psect, 0, resultVal, info.Length + mac.Length, psect.Length);
            Array.Copy(hashVal, 0, resultVal, info.Length + mac.Length + psect.Length, hashVal.Length);
            resultVal[info.Length + mac.Length + psect.Length + hashVal.Length] = val;
            // The checksum slot is zeroed first so it adds nothing to its own sum.
            resultVal[info.Length + mac.Length + psect.Length + hashVal.Length + 1] = 0;

            // Byte addition wraps, so the checksum is the sum of all other bytes modulo 256; a sum
            // of 0x1234 stores 0x34.
            byte crcCheck=0;
            foreach(byte item in resultVal)
            {
                crcCheck += item;
            }
            resultVal[info.Length + mac.Length + psect.Length + hashVal.Length + 1] = crcCheck;

            return resultVal;
        }
      
        /// <summary>
        /// Prints every cell of every existing row of sheet 0 from row 0, using its own workbook
        /// and leaving ewk alone. An exception anywhere, such as a missing cell, ends the dump with
        /// only its message printed.
        /// </summary>
        public void ReadFromExcelFile(string filePath)
        {
            IWorkbook workbook = null;
            string fileExt = Path.GetExtension(filePath);
            //读取Excel          

            try
            {
                using (FileStream fs = File.OpenRead(filePath))
                {
                    if (fileExt.Equals(".xls", StringComparison.OrdinalIgnoreCase))
                    {
                        //把xls文件读入workbook变量里，之后就可以关闭了
                        workbook = new HSSFWorkbook(fs);
                    }
                    else
                    {
                        //把xlsx文件读入workbook变量里，之后就可以关闭了
                        workbook = new XSSFWorkbook(fs);
                    }
                }


                //获取sheet
                ISheet sheet = workbook.GetSheetAt(0);

                //获取第一行
                IRow row = sheet.GetRow(0);

               
                for (int j = 0; j <= sheet.LastRowNum; j++)
                {
                    row = sheet.GetRow(j);
                    if (row != null)
                    {                       
                        for (int i = 0; i < row.LastCellNum; i++)
                        {                            
                            string s1=(row.GetCell(i)).ToString();
                            Console.Write(s1 + " ");
                        }
                        
                        Console.WriteLine("\n");
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Gives null for a blank cell, a DateTime for date-formatted numbers, otherwise a double,
        /// a bool, the formula text rather than its result, or the string value. Any exception, a
        /// null cell included, gives an empty string.
        /// </summary>
        public object GetCellValue(ICell cell)
        {
            object obj = null;
            try
            {
                if (cell.CellType == CellType.Blank) { } else
                    switch (cell.CellType)
                    {
                        case CellType.Numeric:
                            //判断是否日期类型
                            if (DateUtil.IsCellDateFormatted(cell))
                            {
                                obj = cell.DateCellValue;
                            }
                            else
                            {
                                obj = cell.NumericCellValue;
                            }
                            break;

                        case CellType.Boolean:
                            obj = cell.BooleanCellValue;
                            break;
                        case CellType.Formula:
                            obj = cell.CellFormula;
                            break;
                        default:
                            obj = cell.StringCellValue;
                            break;
                    }
            }
            catch (Exception)
            {
                obj = "";
            }
            return obj;
        }

        /// <summary>
        /// Dispatches on the exact runtime type, and on the interface for rich text. A null obj
        /// throws, and types not listed are written as their ToString text.
        /// </summary>
        public static void SetCellValue(ICell cell, Object obj)
        {

            // Boxed long, float or decimal values fail these exact-type tests and reach the last
            // branch as text.
            if (obj.GetType() == typeof(int))
            {
                cell.SetCellValue((int)obj);
            }
            else if (obj.GetType() == typeof(double))
            {
                cell.SetCellValue((double)obj);
            }
            else if (obj is IRichTextString)
            {
                cell.SetCellValue((IRichTextString)obj);
            }
            else if (obj.GetType() == typeof(string))
            {
                cell.SetCellValue(obj.ToString());
            }
            else if (obj.GetType() == typeof(DateTime))
            {
                cell.SetCellValue((DateTime)obj);
            }
            else if (obj.GetType() == typeof(bool))
            {
                cell.SetCellValue((bool)obj);
            }
            else
            {
                // 其他数据类型都当作字符串简单处理
                cell.SetCellValue(obj.ToString());
            }
        }

        /// <summary>
        /// Builds a fixed three-by-four sample sheet in a new workbook, its format chosen by
        /// extension, and overwrites filePath; write errors only reach the debug output.
        /// </summary>
        public void WriteToExcel(string filePath)
        {
            IWorkbook workbook;
            string fileExt = Path.GetExtension(filePath);

            if (fileExt.Equals(".xls", StringComparison.OrdinalIgnoreCase))
            {
                workbook = new HSSFWorkbook();
            }
            else
            {
                workbook = new XSSFWorkbook();
            }
            // 自动换行
            ICellStyle style1 = workbook.CreateCellStyle();
            style1.Alignment = HorizontalAlignment.Left;
            style1.VerticalAlignment = VerticalAlignment.Center;
            style1.BorderBottom = BorderStyle.Thin;
            style1.BorderLeft = BorderStyle.Thin;
            style1.BorderRight = BorderStyle.Thin;
            style1.BorderTop = BorderStyle.Thin;
            style1.WrapText = true;

            // 设置表头样式
            ICellStyle style2 = workbook.CreateCellStyle();
            IFont font2 = workbook.CreateFont();
            font2.FontName = "楷体";
            font2.Color = 0x0A;     //字体颜色为红色
            font2.Boldweight = (Int16)FontBoldWeight.Normal;
            style2.SetFont(font2);
            style2.FillForegroundColor = 13;       // 设置单元格的背景颜色为黄色
            style2.FillPattern = FillPattern.SolidForeground;
            style2.FillBackgroundColor = 13;
            style2.Alignment = HorizontalAlignment.Left;
            style2.VerticalAlignment = VerticalAlignment.Center;

            // dataformat 格式化显示为日期格式
            ICellStyle styleDate = workbook.CreateCellStyle();
            styleDate.Alignment = HorizontalAlignment.Left;
            styleDate.VerticalAlignment = VerticalAlignment.Center;

            IDataFormat dataFormatCustom = workbook.CreateDataFormat();
            styleDate.DataFormat = dataFormatCustom.GetFormat("yyyy-MM-dd HH:mm:ss");

            ISheet sheet = workbook.CreateSheet("Sheet0");    //Create table 
            int[] col_width = { 10, 10, 20, 10 };             // column width

            for (int i = 0; i < col_width.Length; i++)
            {
                // Widths are in 1/256 of a character, so 10 characters is 2560.
                sheet.SetColumnWidth(i, 256 * col_width[i]);
            }

            int rowCount = 3, colCount = 4;
            Object[,] objData ={
                {"列0","列1","列2","列3"},
                {"",400,5.2,6.01},
                {"",true,"2014-07-02",DateTime.Now }
                                };
            for (int i = 0; i < rowCount; i++)
            {
                IRow row = sheet.CreateRow(i);
                for (int j = 0; j < colCount; j++)
                {
                    ICell cell = row.CreateCell(j);
                    // Even columns get the bordered wrapping style, odd ones the filled header
                    // style; a DateTime value then replaces that with the date format, while a
                    // date written as a string keeps it.
                    if (j % 2 == 0)
                    {
                        cell.CellStyle = style1;
                    }
                    else
                    {
                        cell.CellStyle = style2;
                    }
                    // 设置单元格内容  
                    Object obj = objData[i, j];
                    SetCellValue(cell,objData[i, j]);

                    //日期类型的再设置单元格样式格式化显示
                    if (obj.GetType() == typeof(DateTime))
                    {
                        cell.CellStyle = styleDate;
                    }
                }
            }
            //合并单元格  
            CellRangeAddress region = new CellRangeAddress(0, 2, 0, 0);
            sheet.AddMergedRegion(region);

            // Write the stream data of workbook to the file
            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Create))
                {
                    workbook.Write(fs);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Returns 1 with no workbook, -1 if the file can't be written, 0 otherwise. It needs the
        /// column indexes from readTritupleValue, encodes every data row whether used or not, and
        /// always writes xlsx content whatever the extension.
        /// </summary>
        public int WriteToNewExcel(string filePath,byte val)
        {
            if (ewk == null)
            {
                return 1;
            }
            ISheet srcSheet = ewk.GetSheetAt(0);
                                

            IWorkbook newWk = new XSSFWorkbook();
            ISheet dstSheet = newWk.CreateSheet("Sheet0");    //Create table 
            int[] col_width = { 100, 20 };             // column width

            for (int i = 0; i < col_width.Length; i++)
            {
                dstSheet.SetColumnWidth(i, 256 * col_width[i]);
            }

            // Unlike readTritupleValue, the first missing row ends the copy, dropping later rows.
            // Source row j goes to column 0 of row j-2, so row 2 becomes row 0.
            for (int j = startRowIndx; j <= srcSheet.LastRowNum; j++)
            {
                IRow srcRow = srcSheet.GetRow(j);                
                if (srcRow == null)
                {
                    break;
                }
                for (int i = 0; i < 3; i++)
                {
                    string s1 = (srcRow.GetCell(i)).ToString();
                    Console.Write(s1 + " ");
                }

                Console.WriteLine("\n");

                IRow dstrow= dstSheet.CreateRow(j-startRowIndx);
                ICell cell = dstrow.CreateCell(0);

                byte[] record = calc_en_data(
                    (srcRow.GetCell(pidIndex)).ToString(),
                    (srcRow.GetCell(psectIndex)).ToString(),
                    (srcRow.GetCell(macIndex)).ToString(), val);

                StringBuilder outInfor = new StringBuilder();
                foreach (Byte val1 in record)
                {
                    // Lowercase two-digit hex per byte, so a 44-byte record becomes 88
                    // characters.
                    outInfor.AppendFormat("{0:x2}", val1);
                }

                String hexRecord = outInfor.ToString();
                Console.WriteLine(hexRecord);

                cell.SetCellValue(hexRecord);

            }
            // Write the stream data of workbook to the file
            try
            {
                using (FileStream fs =new FileStream(filePath,FileMode.Create))
                {
                    newWk.Write(fs);
                }
            }
            catch (Exception)
            {
                return(-1);
            }

            return (0);

        }
        /// <summary>
        /// Builds the same record as getCurrTritupleValue from the given id, secret, mac and type
        /// byte, without touching the current row or the string properties.
        /// </summary>
        byte[] calc_en_data(String p, String s, String m, byte t)
        {
            UInt32 uid= UInt32.Parse(p);
            byte[] info = BitConverter.GetBytes(uid);
            const uint sha256_len = 32;
            String hs = Convert.ToString(uid, 16);
            hs=hs.PadLeft(8,'0');
            byte[] psect = util.string_to_hex(s);
            byte[] mac = util.string_to_hex(m);

            string stringTotal = hs + "," + m + "," + s;
            stringTotal = stringTotal.ToLower();

            byte[] totalValue =System.Text.Encoding.ASCII.GetBytes(stringTotal);//从字符串到byte[]
            byte[] ret = new byte[sha256_len]; //返回加密后的结果

            lowApi.sha256_init();
            lowApi.sha256_update(ref totalValue[0], totalValue.Length);
            lowApi.sha256_final(ref ret[0]);

            byte[] hashVal = new byte[16];
            Array.Copy(ret, hashVal, 16);

            byte[] resultVal = new byte[info.Length + mac.Length + psect.Length + hashVal.Length + productTypeLen + crcCheckLen];
            Array.Copy(info, 0, resultVal, 0, info.Length);
            Array.Copy(mac, 0, resultVal, info.Length, mac.Length);
            Array.Copy(psect, 0, resultVal, info.Length + mac.Length, psect.Length);
            Array.Copy(hashVal, 0, resultVal, info.Length + mac.Length + psect.Length, hashVal.Length);
            resultVal[info.Length + mac.Length + psect.Length + hashVal.Length] = t;
            resultVal[info.Length + mac.Length + psect.Length + hashVal.Length + 1] = 0;

            byte crcCheck = 0;
            foreach (byte item in resultVal)
            {
                crcCheck += item;
            }
            resultVal[info.Length + mac.Length + psect.Length + hashVal.Length + 1] = crcCheck;

            return resultVal;
        }
    }

}
