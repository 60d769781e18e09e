/*
 * A Windows form whose buttons drive one SOLNOTRAFlashCtrl and write coloured lines to rtbLog.
 * Scan fills the controller's dramDeviceList. Erase, Program, Verify, Restart, Version and Test
 * need that list and go through Run_Dimms, which calls the job once per listed DIMM index and logs
 * PASS or FAIL with whatever the job left in errMsg. Read Test skips the list and logs errMsg
 * alone.
 */
using ISP_Flash_tool_by_SDK.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;
using TelsaVo;

namespace ISP_Flash_tool_by_SDK
{
    public partial class MainForm : Form
    {
        // One colour for each MsgType, in its order.
        private static readonly Color[] MsgColor = { Color.Black, Color.DarkOrange, Color.Red, Color.Blue, Color.Green, Color.Magenta };
        /// <summary>
        /// One controller lives as long as the form, so dramDeviceList and errMsg carry over from
        /// one click to the next.
        /// </summary>
        private readonly SOLNOTRAFlashCtrl flashCtrl = new SOLNOTRAFlashCtrl();

        public MainForm()
        {
            InitializeComponent();
            // This must come after InitializeComponent, since progressBar is null until that call
            // creates it.
            flashCtrl.MsgProgressBar = progressBar;
        }

        private void AddMsg(MsgType type, string msg)
        {
            // Putting the caret at the end before setting SelectionColor makes the appended text
            // take that colour. The enum value indexes MsgColor, so a MsgType value of 6 or more
            // would throw.
            rtbLog.SelectionStart = rtbLog.TextLength;
            rtbLog.SelectionColor = MsgColor[(int)type];
            rtbLog.AppendText(string.Format("[{0}] {1}\n", type, msg));
        }

        /// <summary>
        /// Runs job on every DIMM of the last scan, in order, and gives each a pass or fail line
        /// with errMsg.
        /// </summary>
        private void Run_Dimms(string jobName, Func<int, bool> job)
        {
            // An empty list means no scan has run yet, or the last scan found nothing.
            if (flashCtrl.dramDeviceList.Count == 0)
            {
                AddMsg(MsgType.warn, "No DIMM found yet: scan first");
                return;
            }
            for (int idx = 0; idx < flashCtrl.dramDeviceList.Count; ++idx)
            {
                // Cleared for each DIMM so one DIMM's text never lands on the next DIMM's line.
                // With errMsg empty, TrimEnd drops the trailing space, giving "Verify DIMM0 0xEE:
                // PASS".
                flashCtrl.errMsg = "";
                bool pass = job(idx);
                AddMsg(pass ? MsgType.pass : MsgType.fail, string.Format("{0} DIMM{1} 0x{2:X2}: {3} {4}", jobName, idx, flashCtrl.dramDeviceList[idx].SlaveAddr, pass ? "PASS" : "FAIL", flashCtrl.errMsg).TrimEnd());
            }
        }

        private void btnScan_Click(object sender, EventArgs e)
        {
            // Cleared first so the list holds only this scan's chips; a repeated scan lists each
            // chip once.
            flashCtrl.dramDeviceList.Clear();
            Int32 num = flashCtrl.Scan_Dimms();
            // -1 marks a failed scan, and errMsg is then logged as an error.
            if (num == -1)
            {
                AddMsg(MsgType.error, flashCtrl.errMsg);
                return;
            }
            AddMsg(MsgType.sysInfo, string.Format("Found {0} DIMM(s)", num));
            for (int idx = 0; idx < flashCtrl.dramDeviceList.Count; ++idx)
            {
                AddMsg(MsgType.sysInfo, string.Format("DIMM{0}: controller {1}, slave 0x{2:X2}", idx, flashCtrl.dramDeviceList[idx].CtrlId, flashCtrl.dramDeviceList[idx].SlaveAddr));
            }
            // A successful scan can still leave text in errMsg; it is logged as a warning.
            if (flashCtrl.errMsg != "")
            {
                AddMsg(MsgType.warn, "Scan codes: " + flashCtrl.errMsg);
            }
        }

        private void btnErase_Click(object sender, EventArgs e)
        {
            Run_Dimms("Erase", flashCtrl.Erase);
        }

        private void btnProgram_Click(object sender, EventArgs e)
        {
            // nameof passes the resource's name as a string, not its bytes; that name shows up in
            // the Program result text.
            Run_Dimms("Program", idx => flashCtrl.Program(idx, nameof(Resources.TG_AURA3_BreathingW_LowDuty0_2_ARGBx15__20210302_0x002A5345)));
        }

        private void btnVerify_Click(object sender, EventArgs e)
        {
            Run_Dimms("Verify", idx => flashCtrl.Verify(idx, nameof(Resources.TG_AURA3_BreathingW_LowDuty0_2_ARGBx15__20210302_0x002A5345)));
        }

        private void btnRestart_Click(object sender, EventArgs e)
        {
            Run_Dimms("Restart", flashCtrl.RestartM0);
        }

        private void btnVersion_Click(object sender, EventArgs e)
        {
            Run_Dimms("Version", idx =>
            {
                // The job overwrites errMsg with the five bytes in hex, for example
                // "01-23-45-67-89", so any text the read left there is replaced.
                byte[] ver = new byte[5];
                bool pass = flashCtrl.SOLNOTRA_Read_Version(idx, ver);
                flashCtrl.errMsg = "ver: " + BitConverter.ToString(ver);
                return pass;
            });
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            Run_Dimms("Test", idx =>
            {
                // DoTest's result is not checked, so every DIMM reports PASS.
                flashCtrl.DoTest(idx);
                flashCtrl.errMsg = "DoTest ran";
                return true;
            });
        }

        private void btnReadTest_Click(object sender, EventArgs e)
        {
            // Read_Test needs no scan; its only output is errMsg.
            flashCtrl.Read_Test();
            AddMsg(MsgType.info, "Read Test: " + flashCtrl.errMsg);
        }
    }
}
