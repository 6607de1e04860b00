/*
 * Check the sample workbook writer in both file formats and the self-test that rewrites a workbook
 * found by a fixed relative path.
 */
using System;
using System.IO;
using Xunit;

namespace DevelopTool.Tests
{
    public class excelNpoiTests
    {
        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void WriteToExcel_writes_the_sample_table(string ext)
        {
            string path = Books.Temp(ext);
            excelNpoi excel = new excelNpoi();

            excel.WriteToExcel(path);

            var sheet = Books.Read(path);
            // The sample table's cells come back as a double, a bool and a DateTime through
            // GetCellValue.
            Assert.Equal(400.0, excel.GetCellValue(sheet.GetRow(1).GetCell(1)));
            Assert.Equal(true, excel.GetCellValue(sheet.GetRow(2).GetCell(1)));
            Assert.IsType<DateTime>(excel.GetCellValue(sheet.GetRow(2).GetCell(3)));
        }

        [Fact]
        public void excelNpoiTest_rewrites_the_workbook_under_TriTuple()
        {
            string top = Books.Temp("");
            // The test expects excelNpoiTest, run from this nested folder, to find the workbook in
            // TriTuple three folders up, under the exact name below.
            string run = Path.Combine(top, "bin", "Debug", "net48");
            Directory.CreateDirectory(run);
            Directory.CreateDirectory(Path.Combine(top, "TriTuple"));
            string book = Path.Combine(top, "TriTuple", "色温灯productID_3854的数据.xlsx");
            File.Copy(Books.Write(".xlsx", new[] { "3854", "a4c138000001", "6f1c0a9e2b7d4c5e8a3f1b2c9d0e7a64" }), book);
            // The old timestamp makes the later rewrite detectable.
            File.SetLastWriteTimeUtc(book, new DateTime(2000, 1, 1));
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = run;
            try
            {
                excelNpoi.excelNpoiTest();
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }

            Assert.True(File.GetLastWriteTimeUtc(book) > new DateTime(2000, 1, 2));
            // The rewrite has to keep the data row's MAC cell.
            Assert.Equal("a4c138000001", Books.Read(book).GetRow(2).GetCell(1).ToString());
        }
    }
}
