/*
 * xUnit tests that click MainForm's buttons and compare the exact log text each click adds. The
 * SB_SMBUS_SDK_DEVICES environment variable names the slave addresses that answer, and
 * SB_SMBUS_SDK_MEM names a file of memory contents. Some tests change these between clicks so a
 * DIMM drops out after the scan.
 */
using ISP_Flash_tool_by_SDK.Properties;
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ISP_Flash_tool_by_SDK.Tests
{
    /// <summary>
    /// Each job through MainForm as Main builds it, on the SMBus stand-in of stubs/, whose chips
    /// live as long as the process: these tests run one at a time (xunit.runner.json).
    /// </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets a fresh form, a fresh
        /// controller and an empty DIMM list.
        /// </summary>
        private readonly MainForm form = new MainForm();

        public MainFormTests()
        {
            // Reset on every test, since tests change the address list, and one test sets the
            // memory file, which must not leak into the next.
            Environment.SetEnvironmentVariable("SB_SMBUS_SDK_DEVICES", "EE,72");
            Environment.SetEnvironmentVariable("SB_SMBUS_SDK_MEM", null);
            form.Show();
        }

        public void Dispose()
        {
            form.Close();
        }

        private T Find<T>(string name) where T : Control
        {
            // Searches nested controls too. Indexing [0] throws if no control has that name.
            return (T)form.Controls.Find(name, true)[0];
        }

        // Clicks the button and returns the log lines that the click added.
        private string Click(string button)
        {
            RichTextBox log = Find<RichTextBox>("rtbLog");
            // The log length is taken before the click so that Substring returns only the lines
            // this click added.
            int start = log.TextLength;

            Find<Button>(button).PerformClick();
            return log.Text.Substring(start);
        }

        [Fact]
        public void Jobs_warn_before_any_scan()
        {
            // Nothing has been scanned in this test, so Run_Dimms stops at its empty-list warning.
            Assert.Equal("[warn] No DIMM found yet: scan first\n", Click("btnErase"));
        }

        [Fact]
        public void Repeat_scan_lists_each_chip_once_and_codes_the_other_addresses()
        {
            // The first scan runs only so the second one can be checked for duplicates.
            Click("btnScan");
            Assert.Equal("[sysInfo] Found 2 DIMM(s)\n[sysInfo] DIMM0: controller 0, slave 0xEE\n[sysInfo] DIMM1: controller 0, slave 0x72\n"
                + "[warn] Scan codes: 74A76A78A7AA7CA7EA80A\n", Click("btnScan"));
        }

        [Fact]
        public void Program_then_Verify_passes_Verify_fails_at_0_after_Erase_and_Program_fails_without_the_chip()
        {
            byte[] image = Resources.TG_AURA3_BreathingW_LowDuty0_2_ARGBx15__20210302_0x002A5345;
            ProgressBar bar = Find<ProgressBar>("progressBar");

            Click("btnScan");
            Assert.Equal("[pass] Program DIMM0 0xEE: PASS Program TG_AURA3_BreathingW_LowDuty0_2_ARGBx15__20210302_0x002A5345 DONE!\n"
                + "[pass] Program DIMM1 0x72: PASS Program TG_AURA3_BreathingW_LowDuty0_2_ARGBx15__20210302_0x002A5345 DONE!\n", Click("btnProgram"));
            Assert.Equal("[pass] Verify DIMM0 0xEE: PASS\n[pass] Verify DIMM1 0x72: PASS\n", Click("btnVerify"));
            // After Verify, the bar's range equals the image length in bytes, and the bar ends
            // full.
            Assert.Equal(image.Length, bar.Maximum);
            Assert.Equal(bar.Maximum, bar.Value);

            Assert.Equal("[pass] Erase DIMM0 0xEE: PASS\n[pass] Erase DIMM1 0x72: PASS\n", Click("btnErase"));
            // After Erase, byte 0 reads FF, so Verify fails at address 0. The file byte is printed
            // in hex without padding.
            Assert.Equal(string.Format("[fail] Verify DIMM0 0xEE: FAIL Verify Fail @0x0 file:{0:X} chipFF\n", image[0])
                + string.Format("[fail] Verify DIMM1 0x72: FAIL Verify Fail @0x0 file:{0:X} chipFF\n", image[0]), Click("btnVerify"));

            // 0x72 no longer answers, but it stays in the list from the earlier scan, so only
            // DIMM1 fails.
            Environment.SetEnvironmentVariable("SB_SMBUS_SDK_DEVICES", "EE");
            Assert.Equal("[pass] Program DIMM0 0xEE: PASS Program TG_AURA3_BreathingW_LowDuty0_2_ARGBx15__20210302_0x002A5345 DONE!\n"
                + "[fail] Program DIMM1 0x72: FAIL SDK SMbus R/W err\n", Click("btnProgram"));
        }

        [Fact]
        public void Restart_fails_with_its_error_when_the_chip_is_gone()
        {
            Click("btnScan");
            Assert.Equal("[pass] Restart DIMM0 0xEE: PASS\n[pass] Restart DIMM1 0x72: PASS\n", Click("btnRestart"));
            Environment.SetEnvironmentVariable("SB_SMBUS_SDK_DEVICES", "EE");
            Assert.Equal("[pass] Restart DIMM0 0xEE: PASS\n[fail] Restart DIMM1 0x72: FAIL SDK SMbus R/W err\n", Click("btnRestart"));
        }

        [Fact]
        public void Version_shows_the_bytes_at_the_version_address()
        {
            string memPath = Path.GetTempFileName();
            // 0xB505 is 0xB500 plus 5, just large enough to hold the five version bytes written at
            // 0xB500.
            byte[] mem = new byte[0xB505];

            new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89 }.CopyTo(mem, 0xB500);
            File.WriteAllBytes(memPath, mem);
            // Only 0x7C answers, so it becomes DIMM0.
            Environment.SetEnvironmentVariable("SB_SMBUS_SDK_DEVICES", "7C");
            Environment.SetEnvironmentVariable("SB_SMBUS_SDK_MEM", memPath);
            Click("btnScan");
            Assert.Equal("[pass] Version DIMM0 0x7C: PASS ver: 01-23-45-67-89\n", Click("btnVersion"));
            File.Delete(memPath);
        }

        [Fact]
        public void Read_Test_reads_0xEE_and_says_no_ACK_without_it()
        {
            // Runs with no scan. With 0xEE answering and no memory file set, the read reports five
            // zero bytes.
            Assert.Equal("[info] Read Test: ver:0,0,0,0,0\n", Click("btnReadTest"));
            Environment.SetEnvironmentVariable("SB_SMBUS_SDK_DEVICES", "72");
            Assert.Equal("[info] Read Test: 0xEE no ACK\n", Click("btnReadTest"));
        }

        [Fact]
        public void Test_runs_on_every_DIMM()
        {
            Click("btnScan");
            // DoTest's result is ignored, so each DIMM passes.
            Assert.Equal("[pass] Test DIMM0 0xEE: PASS DoTest ran\n[pass] Test DIMM1 0x72: PASS DoTest ran\n", Click("btnTest"));
        }
    }
}
