/*
 * Drive MainForm through openExcel, burnTrituple and exportExcel, then check its labels, the flash
 * file that LOWAPI_FLASH points at, and the saved workbooks.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace DevelopTool.Tests
{
    public class MainFormTests
    {
        const string mac1 = "A1B2C3D4E5F6", secret1 = "00112233445566778899AABBCCDDEEFF";
        const string mac2 = "0a0b0c0d0e0f", secret2 = "ffeeddccbbaa99887766554433221100";

        // Secret, id and MAC in an order other than the heading's.
        static readonly string[][] rows =
        {
            new[] { secret1, "3854", mac1 },
            new[] { secret2, "4000000000", mac2 },
        };

        [Fact]
        public void Burn_writes_the_record_marks_the_row_used_and_moves_on()
        {
            string book = Books.Write(".xlsx", rows);
            string flash = Books.Temp(".bin");
            using (MainForm form = new MainForm())
            {
                form.openExcel(book);
                form.numType.Value = 7;

                // With no flash file set, the USB open fails and row 2 keeps its 3 cells, so
                // nothing is marked used.
                Environment.SetEnvironmentVariable("LOWAPI_FLASH", null);
                form.burnTrituple();
                Assert.Equal("USB OPEN FAILED", form.lblStatus.Text);
                Assert.Equal(3, Books.Read(book).GetRow(2).LastCellNum);

                Environment.SetEnvironmentVariable("LOWAPI_FLASH", flash);
                // Holding the workbook open makes the save fail after the flash write, so progress
                // stays at 0/2 and the row stays unmarked.
                using (File.Open(book, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    form.burnTrituple();
                    Assert.Equal("EXCEL SAVE FAILED", form.lblStatus.Text);
                    Assert.Equal("0/2", form.lblProgress.Text);
                }
                Assert.Equal(3, Books.Read(book).GetRow(2).LastCellNum);

                // This burns the first row again, now with a successful save.
                form.burnTrituple();
                byte[] written = File.ReadAllBytes(flash).Skip(0x7F000).ToArray();
                // Matching the expected record shows the program found the id, MAC and secret
                // columns despite the shuffled order.
                Assert.Equal(Books.Record(3854, mac1, secret1, 7), written.Take(44));
                Assert.All(written.Skip(44), b => Assert.Equal(0xFF, b));
                // Cell index 3, a fourth column after the three data columns, is where a row gets
                // marked "used".
                Assert.Equal("used", Books.Read(book).GetRow(2).GetCell(3).ToString());
                Assert.Equal(mac2, form.lblMac.Text);
                Assert.Equal("1/2", form.lblProgress.Text);

                form.burnTrituple();
                // 4000000000 does not fit in an int but does fit in a uint id.
                Assert.Equal(Books.Record(4000000000, mac2, secret2, 7), File.ReadAllBytes(flash).Skip(0x7F000).Take(44));
                Assert.Equal("2/2", form.lblProgress.Text);
                // The refresh after the last burn replaces "BURN OK" with this message.
                Assert.Equal("ALL TRITUPLE USED", form.lblStatus.Text);

                string after = Books.Temp(".bin");
                Environment.SetEnvironmentVariable("LOWAPI_FLASH", after);
                // With no row left, the burn returns before the USB open, so the new flash file is
                // never created.
                form.burnTrituple();
                Assert.False(File.Exists(after));
            }
        }

        [Fact]
        public void Open_resumes_after_the_last_used_row()
        {
            // The first row without "used" is index 2 of 3, hence "2/3".
            string book = Books.Write(".xls",
                new[] { "3854", mac1, secret1, "used" },
                new[] { "3854", mac2, secret2, "used" },
                new[] { "3854", "0a0b0c0d0e10", secret2 });
            using (MainForm form = new MainForm())
            {
                form.openExcel(book);

                Assert.Equal("2/3", form.lblProgress.Text);
                Assert.Equal("0a0b0c0d0e10", form.lblMac.Text);
                Assert.Equal(secret2, form.lblSecret.Text);
                Assert.Equal("3854", form.lblPid.Text);
                Assert.True(form.btnBurn.Enabled);
            }
        }

        [Fact]
        public void Open_refuses_unclear_columns_and_a_file_that_is_no_workbook()
        {
            string noBook = Books.Temp(".xlsx");
            File.WriteAllText(noBook, "not a workbook");
            using (MainForm form = new MainForm())
            {
                // Two MAC-like columns and an id but no secret column fail the column check, which
                // returns 1.
                form.openExcel(Books.Write(".xlsx", new[] { mac1, mac2, "3854" }));
                Assert.Equal("EXCEL COLUMN CHECK FAILED", form.lblStatus.Text);
                Assert.False(form.btnBurn.Enabled);

                form.openExcel(noBook);
                Assert.Equal("EXCEL OPEN FAILED", form.lblStatus.Text);
                Assert.False(form.btnExport.Enabled);
            }

            // A failed load after a good one leaves no workbook to save under the new path.
            excelNpoi excel = new excelNpoi();
            excel.readExcel(Books.Write(".xlsx", rows));
            excel.readExcel(noBook);
            Assert.Equal(-1, excel.readTritupleValue());
        }

        [Fact]
        public void Export_writes_each_rows_record_as_hex()
        {
            string export = Books.Temp(".xlsx");
            using (MainForm form = new MainForm())
            {
                form.openExcel(Books.Write(".xlsx", rows));
                form.numType.Value = 255;

                form.exportExcel(export);
                Assert.Equal("EXPORT OK", form.lblStatus.Text);
                // The folder path passes through a file, so the workbook cannot be created.
                form.exportExcel(Path.Combine(export, "missing", "x.xlsx"));
                Assert.Equal("EXPORT FAILED", form.lblStatus.Text);
            }

            var sheet = Books.Read(export);
            // LastRowNum 1 means two rows and no heading rows: one hex record per data row.
            Assert.Equal(1, sheet.LastRowNum);
            Assert.Equal(Hex(Books.Record(3854, mac1, secret1, 255)), sheet.GetRow(0).GetCell(0).StringCellValue);
            Assert.Equal(Hex(Books.Record(4000000000, mac2, secret2, 255)), sheet.GetRow(1).GetCell(0).StringCellValue);
        }

        static string Hex(byte[] record)
        {
            // Lowercase, two digits per byte, matching the exported cells.
            return string.Concat(record.Select(b => b.ToString("x2")));
        }
    }
}
