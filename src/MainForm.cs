/*
 * Loads a workbook of id, MAC and secret rows, shows the next unused row, and either burns that
 * row's record into the device flash over USB or exports every row's record to a new workbook.
 * openExcel must succeed first: until it returns 0, excelHandle can be null and the burn and
 * export buttons stay disabled. Each successful burn marks the row used and advances to the next
 * one.
 */
using System;
using System.Windows.Forms;

namespace DevelopTool
{
    public partial class MainForm : Form
    {
        // The flash sector that holds the record.
        private const uint recordAddr = 0x7F000;
        /// <summary>
        /// Replaced on every openExcel call, so a failed load leaves a new handle in place of the
        /// earlier workbook.
        /// </summary>
        excelNpoi excelHandle;

        public MainForm()
        {
            InitializeComponent();
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Excel (*.xlsx;*.xls)|*.xlsx;*.xls";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                openExcel(dlg.FileName);
            }
        }

        private void btnBurn_Click(object sender, EventArgs e)
        {
            burnTrituple();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Excel (*.xlsx)|*.xlsx";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                exportExcel(dlg.FileName);
            }
        }

        internal void openExcel(string filePath)
        {
            excelHandle = new excelNpoi();
            excelHandle.readExcel(filePath);
            int ret = excelHandle.readTritupleValue();
            // Only 0 enables the buttons; -1 means the file could not be read and 1 means the
            // column check failed.
            btnBurn.Enabled = (ret == 0);
            btnExport.Enabled = (ret == 0);
            if (ret == -1)
            {
                lblStatus.Text = "EXCEL OPEN FAILED";
            }
            else if (ret == 1)
            {
                lblStatus.Text = "EXCEL COLUMN CHECK FAILED";
            }
            else
            {
                lblStatus.Text = "EXCEL OPEN OK";
                showCurrTrituple();
            }
        }

        void showCurrTrituple()
        {
            lblProgress.Text = excelHandle.CurrTrituple + "/" + excelHandle.TotalTrituple;
            // A null record means no unused row is left; the pid, secret and MAC labels then keep
            // the last row's values.
            if (excelHandle.getCurrTritupleValue((byte)numType.Value) == null)
            {
                lblStatus.Text = "ALL TRITUPLE USED";
                return;
            }
            lblPid.Text = excelHandle.StrPid;
            lblSecret.Text = excelHandle.StrSecret;
            lblMac.Text = excelHandle.StrMac;
        }

        internal void burnTrituple()
        {
            byte[] record = excelHandle.getCurrTritupleValue((byte)numType.Value);
            if (record == null)
            {
                lblStatus.Text = "ALL TRITUPLE USED";
                return;
            }

            // These calls return 1 on failure; an open failure returns before any link exists, so
            // there is nothing to close.
            if (lowApi.bcUsbOpen() == 1)
            {
                lblStatus.Text = "USB OPEN FAILED";
                return;
            }
            if (lowApi.bcUsbSyncTest() == 1)
            {
                lowApi.bcUsbClose();
                lblStatus.Text = "USB SYNC FAILED";
                return;
            }
            // Erasing first leaves the sector past the 44-byte record at 0xFF, which the tests
            // check.
            lowApi.bcEraseFlash(recordAddr);
            // Passing record[0] by reference hands the native side the start of the array, and
            // record.Length gives the byte count.
            lowApi.bcWriteFlash(recordAddr, record.Length, ref record[0]);
            lowApi.bcUsbClose();

            // The row is marked used only after the write; if saving fails, progress stays put and
            // the same record burns again on the next click.
            if (excelHandle.saveCurrTritupleValue() != 0)
            {
                lblStatus.Text = "EXCEL SAVE FAILED";
                return;
            }
            lblStatus.Text = "BURN OK";
            // After the last row this replaces "BURN OK" with "ALL TRITUPLE USED".
            showCurrTrituple();
        }

        internal void exportExcel(string filePath)
        {
            // The type byte chosen in numType goes into every exported record; 0 means success.
            if (excelHandle.WriteToNewExcel(filePath, (byte)numType.Value) == 0)
            {
                lblStatus.Text = "EXPORT OK";
            }
            else
            {
                lblStatus.Text = "EXPORT FAILED";
            }
        }
    }
}
