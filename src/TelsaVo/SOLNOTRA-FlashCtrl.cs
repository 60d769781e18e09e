/*
 * Erases, programs, verifies and restarts chips reached over SMBus, calling into SB_SMBUS_SDK.dll
 * through P/Invoke. Scan_Dimms fills dramDeviceList, and the idx argument of the device methods
 * indexes that list, so a scan has to run before them. Each register access goes through
 * SOLNOTRA_Write_Datas or SOLNOTRA_Read_Datas, which first send a Set_Address word and then move
 * the data. The UInt16 statuses are ORed together, so a method reports success only if every call
 * returned 0. Erase, Program and Verify enable access through Chip_Config, WDT_Config and XBICFG,
 * write addresses to XBIEFA0-2 and commands to XBIEFCMD, and clear XBICFG at the end; Program and
 * Verify use an embedded resource as the image, not binPath, and put text in errMsg and progress
 * in MsgProgressBar.
 */
using ISP_Flash_tool_by_SDK.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TelsaVo
{
    static public class SDK_Def
    {
        /// <summary>
        /// Command bytes written to XBIEFCMD to start a flash operation at the address held in
        /// XBIEFA0-2.
        /// </summary>
        public enum SOLNOTRA_XBI_CMD : System.Int32
        {
            page_erase = 0x20,
            chip_erase = 0x60,
            sector_erase = 0x52,
            page_latch = 0x02,
            clear_HVPL = 0x80,
            program = 0x70,
            read = 0x03,
            con_read = 0x13,
        }
        /// <summary>
        /// Internal chip register addresses; a method selects one with Set_Address and then writes
        /// or reads a byte there.
        /// </summary>
        public enum SOLNOTRA_XBI_Reg : System.Int32
        {
            XBICFG = 0x410,
            XBIEFCMD = 0x415,
            XBIEFA0 = 0x411,
            XBIEFA1 = 0x412,
            XBIEFA2 = 0x413,
            XBIEFDO = 0x414,
            XBIEFDI = 0x416,
            EEPR0CR = 0x444,
            EEPR1CR = 0x44C,
            EEPR2CR = 0x454,
        }
        /// <summary>
        /// SMBus command codes passed as the command byte; Set_Address carries the 16-bit internal
        /// address that the following data command acts on.
        /// </summary>
        public enum SOLNOTRA_SMBus_CMD : System.Int32
        {
            Set_Address = 0x00,
            Read_Byte = 0x81,
            Read_Words = 0x82,
            Read_Block = 0x80,
            Write_Byte = 0x01,
            Write_Word = 0x02,
            Write_Block = 0x03,
        }
        /// <summary>
        /// Codes the helper methods return for an idx past the device list or a count outside 1 to
        /// 128; callers OR them with SDK statuses, so any nonzero total counts as failure.
        /// </summary>
        public enum SDK_Status : System.Int32
        {
            SDK_OK = 0x0000,
            SDK_ERROR_THIS_DEVICE_NOT_EXIST = 0x8000,
            SDK_ERROR_BAD_ARGUMENT = 0x4000,
        }
        /// <summary>
        /// Candidate slave addresses probed by Scan_Dimms on every controller, in this order; a
        /// device is kept only if its ID word matches SOLNOTRA_Chip_ID.
        /// </summary>
        static public readonly byte[] SMB_addr = new byte[] { 0xee, 0x72, 0x74, 0x76, 0x78, 0x7A, 0x7C, 0x7E, 0x80 };
        /// <summary>
        /// Scan_Dimms keeps a responding address only when the word it reads at
        /// SOLNOTRA_Chip_ID_MemAddr equals this value.
        /// </summary>
        static public readonly UInt16 SOLNOTRA_Chip_ID = 0x7742;
        static public readonly UInt16 SOLNOTRA_Chip_ID_MemAddr = 0x4000;
        /// <summary>
        /// Set to 0x01 before each flash or watchdog sequence; Program and Verify set it back to 0
        /// at the end.
        /// </summary>
        static public readonly UInt16 SOLNOTRA_Chip_Config = 0x0202;
        /// <summary>
        /// Watchdog register addresses; the flash routines write 0x48 to WDT_Config, and RestartM0
        /// loads the rest in a fixed order.
        /// </summary>
        static public readonly UInt16 SOLNOTRA_WDT_Config = 0x600;
        static public readonly UInt16 SOLNOTRA_WDT_PF = 0x601;
        static public readonly UInt16 SOLNOTRA_WDT_TM2316 = 0x602;
        static public readonly UInt16 SOLNOTRA_WDT_TM1510 = 0x603;
        static public readonly UInt16 SOLNOTRA_WDT_RST = 0x604;
        static public readonly UInt16 SOLNOTRA_WDT_SCR0 = 0x605;
        static public readonly UInt16 SOLNOTRA_WDT_SCR1 = 0x606;
        /// <summary>
        /// Used here only as the progress bar maximum in Erase.
        /// </summary>
        static public readonly Int64 MAX_Flash_Addr = 0x20000;
        static public readonly UInt16 SOLNOTRA_ChecksumPage = 0x6F80;
        /// <summary>
        /// DoTest reads 16 bytes starting at this address.
        /// </summary>
        static public readonly UInt16 SOLNOTRA_ChecksumAddr = 0x6FF0;
        /// <summary>
        /// Five version bytes are read from here by Read_Test and SOLNOTRA_Read_Version.
        /// </summary>
        static public readonly UInt16 BIN_Version_Addr = 0xB500;
    }
    /// <summary>
    /// One detected chip: the controller index plus the slave address that answered the quick
    /// command and returned the matching ID word.
    /// </summary>
    public class DramSmbusAddr
    {
        public byte CtrlId;
        public byte SlaveAddr;
        public DramSmbusAddr(byte id, byte addr)
        {
            CtrlId = id;
            SlaveAddr = addr;
        }
    }

    class SOLNOTRAFlashCtrl
    {
        /// <summary>
        /// Every import returns a UInt16 status; the code treats 0 as success and any other value
        /// as failure.
        /// </summary>
        public const string DLLNAME = "SB_SMBUS_SDK.dll";

        [DllImport(DLLNAME)]
        static extern public UInt16 SB_SMS_ReadByteEx(byte ctrl, byte addr, byte cmd, byte[] data);

        [DllImport(DLLNAME)]
        static extern public UInt16 SB_SMS_ReadWordEx(byte ctrl, byte addr, byte cmd, byte[] data);

        [DllImport(DLLNAME)]
        static extern public UInt16 SB_SMS_ReadBlockEx(byte ctrl, byte addr, byte cmd, byte[] data, UInt32 size);

        [DllImport(DLLNAME)]
        static extern public UInt16 SB_SMS_WriteByteEx(byte ctrl, byte addr, byte cmd, byte data);

        [DllImport(DLLNAME)]
        static extern public UInt16 SB_SMS_WriteWordEx(byte ctrl, byte addr, byte cmd, UInt16 data);

        [DllImport(DLLNAME)]
        static extern public UInt16 SB_SMS_WriteBlockEx(byte ctrl, byte addr, byte cmd, byte[] data, UInt32 size);

        [DllImport(DLLNAME)]
        static extern public UInt16 SB_SMS_GetCtrlCountEx(UInt16[] count);

        [DllImport(DLLNAME)]
        static extern public UInt16 SB_SMS_QuickCommandEx(byte ctrl, byte addr, bool bRead);

        /// <summary>
        /// Filled by Scan_Dimms in controller-then-address order; an idx at or past Count makes the
        /// helpers return SDK_ERROR_THIS_DEVICE_NOT_EXIST.
        /// </summary>
        public List<DramSmbusAddr> dramDeviceList = new List<DramSmbusAddr>();
        /// <summary>
        /// Optional; when null, the progress helpers do nothing.
        /// </summary>
        public ProgressBar MsgProgressBar = null;
        /// <summary>
        /// Carries both results and errors: success text, a version string, scan codes or a failure
        /// message, depending on the last method called.
        /// </summary>
        public string errMsg = null;
        public string dbgMsg = null;


        /// <summary>
        /// Resets the bar to the range 1..length with Value 1; Program and Verify pass the image
        /// length, Erase passes MAX_Flash_Addr.
        /// </summary>
        private void init_MsgProgressBar(Int32 length)
        {
            if (MsgProgressBar != null)
            {
                MsgProgressBar.Minimum = 1;
                MsgProgressBar.Maximum = length;
                MsgProgressBar.Value = 1;
            }
        }
        /// <summary>
        /// PerformStep adds step to Value and stops at Maximum, so a step that overshoots just
        /// leaves the bar full.
        /// </summary>
        private void Step_MsgProgressBar(Int32 step)
        {
            if (MsgProgressBar != null)
            {
                MsgProgressBar.Step = step;
                MsgProgressBar.PerformStep();
            }
        }

        /// <summary>
        /// Reads 16 bytes from the checksum address into a local buffer, then writes 0x19 to
        /// address 0x820F; both statuses are ignored.
        /// </summary>
        public void DoTest(int idx)
        {
            byte[] data = new byte[16];

            SOLNOTRA_Read_Datas(idx, SDK_Def.SOLNOTRA_ChecksumAddr, data, 16);
            SOLNOTRA_Write_Datas(idx, 0x820F, 0x19);
        }

        /// <summary>
        /// Talks to controller 0, slave 0xee directly, without using dramDeviceList, and puts the
        /// five version bytes or an error text into errMsg.
        /// </summary>
        public void Read_Test()
        {
            UInt16[] ctrlCount = new UInt16[1];
            UInt16 ret = 0;

            // Its status is not checked; only the returned count decides whether to go on.
            SB_SMS_GetCtrlCountEx(ctrlCount);
            if (ctrlCount[0] > 0)
            {
                byte[] cmdData = new byte[0x05];

                ret |= SB_SMS_WriteWordEx(0, 0xee, (byte)SDK_Def.SOLNOTRA_SMBus_CMD.Set_Address, SDK_Def.BIN_Version_Addr);
                // Command 0x85 is passed as a raw byte; a nonzero status from either call gives
                // "0xEE no ACK".
                ret |= SB_SMS_ReadBlockEx(0, 0xee, 0x85, cmdData, 5);
                if (ret == 0)
                {
                    errMsg = string.Format("ver:{0:X},{1:X},{2:X},{3:X},{4:X}", cmdData[0], cmdData[1], cmdData[2], cmdData[3], cmdData[4]);
                }
                else
                {
                    errMsg = "0xEE no ACK";
                }
            }
            else
            {
                errMsg = "SB_SMS_GetCtrlCountEx = 0!";
            }
            return;
        }

        /// <summary>
        /// Enables access, zeros the three EEPR control registers, issues chip_erase and turns
        /// XBICFG off again, leaving Chip_Config at 0x01; returns true only if every write returned
        /// 0.
        /// </summary>
        public bool Erase(int idx)
        {
            UInt16 ret = 0;

            init_MsgProgressBar((Int32)SDK_Def.MAX_Flash_Addr);

            ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_Chip_Config, 0x01);
            ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_WDT_Config, 0x48);
            ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBICFG, 0x01);
            ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.EEPR0CR, 0x00);
            ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.EEPR1CR, 0x00);
            ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.EEPR2CR, 0x00);

            ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFCMD, (byte)SDK_Def.SOLNOTRA_XBI_CMD.chip_erase);
            // A single step of 0x1000 on the 1..0x20000 range leaves the bar at 0x1001.
            Step_MsgProgressBar(0x1000);
            ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBICFG, 0x00);

            return (ret == 0);
        }

        /// <summary>
        /// Writes the embedded image in 128-byte pages: for each page it loads the page address,
        /// issues clear_HVPL, latches each byte, reloads the page address and issues program.
        /// binPath only appears in the success message.
        /// </summary>
        public bool Program(int idx, string binPath)
        {
            UInt16 ret = 0;

            // Set first and replaced only when the OR of all statuses is nonzero.
            errMsg = string.Format("Program {0} DONE!", binPath);

            using (Stream fileStream = new MemoryStream(Resources.TG_AURA3_BreathingW_LowDuty0_2_ARGBx15__20210302_0x002A5345))
            {
                int dat;
                UInt32 checksum = 0;
                byte xorchk = 0;

                ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_Chip_Config, 0x01);
                ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_WDT_Config, 0x48);
                ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBICFG, 0x01);

                fileStream.Seek(0, SeekOrigin.Begin);
                long fileLength = fileStream.Length;
                long index = 0;
                long i2;
                int idx2;

                init_MsgProgressBar((Int32)fileLength);
                // The last page may be partial: for a 300-byte image pages start at 0, 128 and
                // 256, and the third latches only 44 bytes before the index check ends it.
                for (i2 = 0; i2 < fileLength; i2 += 128)
                {   // pages
                    // Splits the page offset into three address bytes; for i2 = 0x180 this gives
                    // A0 = 0x80, A1 = 0x01, A2 = 0x00.
                    ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFA0, (byte)((i2 >> 0) & 0xFF));
                    ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFA1, (byte)((i2 >> 8) & 0xFF));
                    ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFA2, (byte)((i2 >> 16) & 0xFF));
                    ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFCMD, (int)SDK_Def.SOLNOTRA_XBI_CMD.clear_HVPL);
                    // Fixed 5 ms pause after clear_HVPL before latching begins.
                    System.Threading.Thread.Sleep(5);

                    for (idx2 = 0; idx2 < 128; ++idx2)
                    {   // Latch data
                        // index counts bytes consumed and ends the loop at fileLength, so ReadByte
                        // never reaches the end of the stream here and never returns -1.
                        dat = fileStream.ReadByte();
                        checksum += (UInt32)(dat);
                        xorchk ^= (byte)dat;
                        // Only A0 changes per byte: pages start at multiples of 128, so i2 + idx2
                        // stays inside the same 256-byte block and A1 and A2 from the page setup
                        // remain valid.
                        ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFA0, (byte)((i2 + idx2) & 0xFF));
                        ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFDO, (byte)dat);
                        ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFCMD, (int)SDK_Def.SOLNOTRA_XBI_CMD.page_latch);
                        ++index;
                        if (index >= fileLength)
                        {
                            break;
                        }
                    }
                    // The page start is written again because the latch loop left A0 at the last
                    // byte's offset.
                    ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFA0, (byte)((i2 >> 0) & 0xFF));
                    ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFA1, (byte)((i2 >> 8) & 0xFF));
                    ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFA2, (byte)((i2 >> 16) & 0xFF));
                    ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFCMD, (int)SDK_Def.SOLNOTRA_XBI_CMD.program);
                    System.Threading.Thread.Sleep(5);
                    // Steps a full 128 even for a partial last page; the bar clamps at Maximum.
                    Step_MsgProgressBar(128);
                }
                fileStream.Close();
                ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBICFG, 0);
                ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_Chip_Config, 0);
            }
            // Failed writes never stop the page loop; their statuses only accumulate in ret and
            // are checked once here.
            if (ret != 0)
            {
                errMsg = "SDK SMbus R/W err";
            }
            return (ret == 0);
        }

        public bool Upload(string binPath)
        {
            return true;
        }

        /// <summary>
        /// Reads the flash back from address 0 one byte at a time and compares each byte with the
        /// embedded image; the first mismatch stops the loop, writes its offset and both values to
        /// errMsg and forces a false result. errMsg is left unchanged when every byte matches.
        /// </summary>
        public bool Verify(int idx, string binPath)
        {
            UInt16 ret = 0;

            using (Stream fileStream = new MemoryStream(Resources.TG_AURA3_BreathingW_LowDuty0_2_ARGBx15__20210302_0x002A5345))
            {
                fileStream.Seek(0, SeekOrigin.Begin);
                long fileLength = fileStream.Length;
                byte[] chipData = new byte[1];

                int data;
                init_MsgProgressBar((Int32)fileLength);

                ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_Chip_Config, 0x01);
                ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_WDT_Config, 0x48);
                ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBICFG, 0x01);
                // The address is loaded once; the loop then issues con_read for each byte without
                // writing A0-A2 again.
                ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFA0, 0x00);
                ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFA1, 0x00);
                ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFA2, 0x00);

                for (int i2 = 0; i2 < fileLength; ++i2)
                {   // all bytes
                    ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFCMD, (byte)SDK_Def.SOLNOTRA_XBI_CMD.con_read);
                    // Each byte is fetched from XBIEFDO, the same register Program writes its data
                    // through.
                    ret |= SOLNOTRA_Read_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBIEFDO, chipData, 1);
                    data = fileStream.ReadByte();
                    if (data != chipData[0])
                    {
                        // Sets a bit so the method returns false even when every bus call
                        // succeeded.
                        ret |= 0x01;
                        errMsg = string.Format("Verify Fail @0x{0:X} file:{1:X} chip{2:X}", i2, data, chipData[0]);
                        break;
                    }

                    Step_MsgProgressBar(1);
                }
                fileStream.Close();
                ret |= SOLNOTRA_Write_Datas(idx, (ushort)SDK_Def.SOLNOTRA_XBI_Reg.XBICFG, 0);
                ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_Chip_Config, 0);

            }
            return (ret == 0);
        }

        /// <summary>
        /// Loads the watchdog registers, setting WDT_Config to 0x48 first and to 0x03 only after
        /// RST, SCR0, SCR1, TM2316, TM1510 and PF; Chip_Config is left at 0x01, and the result is
        /// true only if every write returned 0.
        /// </summary>
        public bool RestartM0(int idx)
        {
            UInt16 ret = 0;

            ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_Chip_Config, 0x01);
            ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_WDT_Config, 0x48);
            ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_WDT_RST, 0x00);
            ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_WDT_SCR0, 0x01);
            ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_WDT_SCR1, 0x00);
            ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_WDT_TM2316, 0x00);
            ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_WDT_TM1510, 0x0C);
            ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_WDT_PF, 0x03);
            ret |= SOLNOTRA_Write_Datas(idx, SDK_Def.SOLNOTRA_WDT_Config, 0x03);

            if (ret != 0)
            {
                errMsg = "SDK SMbus R/W err";
            }

            return (ret == 0);
        }
        /// <summary>
        /// Sends up to 128 bytes in chunks of 16 at most: one byte as Write_Byte, two as a
        /// big-endian word, three or more as a block. count 0 or above 128 returns
        /// SDK_ERROR_BAD_ARGUMENT; else the OR of the SMBus statuses.
        /// </summary>
        private UInt16 SOLNOTRA_Write_Datas(int idx, UInt16 address, byte[] datas, byte count)
        {
            UInt32 cnt;
            UInt32 cnt_now;
            UInt32 offset = 0;
            // Staging buffer; each chunk is copied to its start, so at most 16 of its 128 bytes go
            // out per call.
            byte[] txdata = new byte[128];
            UInt16 ret = 0;

            if (idx >= dramDeviceList.Count)
            {
                return (ushort)SDK_Def.SDK_Status.SDK_ERROR_THIS_DEVICE_NOT_EXIST;
            }

            // Set_Address is sent before the count check, so a bad count still writes the address
            // but returns only SDK_ERROR_BAD_ARGUMENT.
            ret |= SB_SMS_WriteWordEx(dramDeviceList[idx].CtrlId, dramDeviceList[idx].SlaveAddr, (byte)SDK_Def.SOLNOTRA_SMBus_CMD.Set_Address, address);

            cnt = count;
            if ((count > 0) && (count <= 128))
            {
                do
                {
                    Array.Copy(datas, offset, txdata, 0, Math.Min(cnt, 16));

                    // Chunks of 16 until fewer remain: count 18 sends a 16-byte block and then a
                    // 2-byte word; count 17 sends a block and then a single byte.
                    if (cnt >= 16)
                    {
                        cnt_now = 16;
                        cnt -= 16;
                    }
                    else
                    {
                        cnt_now = cnt;
                        cnt = 0;
                    }

                    if (cnt_now == 1)
                    {
                        ret |= SB_SMS_WriteByteEx(dramDeviceList[idx].CtrlId, dramDeviceList[idx].SlaveAddr, (byte)SDK_Def.SOLNOTRA_SMBus_CMD.Write_Byte, txdata[0]);
                        offset++;
                    }
                    else if (cnt_now == 2)
                    {
                        UInt16 tmp16;

                        // The first byte becomes the high byte: {0x12, 0x34} goes out as word
                        // 0x1234.
                        tmp16 = (UInt16)(txdata[0] << 8);
                        tmp16 += txdata[1];
                        ret |= SB_SMS_WriteWordEx(dramDeviceList[idx].CtrlId, dramDeviceList[idx].SlaveAddr, (byte)SDK_Def.SOLNOTRA_SMBus_CMD.Write_Word, tmp16);
                        offset += 2;
                    }
                    else
                    {
                        ret |= SB_SMS_WriteBlockEx(dramDeviceList[idx].CtrlId, dramDeviceList[idx].SlaveAddr, (byte)SDK_Def.SOLNOTRA_SMBus_CMD.Write_Block, txdata, cnt_now);
                        offset += cnt_now;
                    }
                } while (cnt > 0);
            }

            else
            {
                return (ushort)SDK_Def.SDK_Status.SDK_ERROR_BAD_ARGUMENT;
            }

            return ret;
        }
        /// <summary>
        /// Single-register write behind the flash and watchdog sequences: Set_Address with the
        /// register, then one Write_Byte; returns the OR of both statuses, or
        /// SDK_ERROR_THIS_DEVICE_NOT_EXIST for an unknown idx.
        /// </summary>
        private UInt16 SOLNOTRA_Write_Datas(int idx, UInt16 address, byte data)
        {
            UInt16 ret = 0;

            if (idx >= dramDeviceList.Count)
            {
                return (ushort)SDK_Def.SDK_Status.SDK_ERROR_THIS_DEVICE_NOT_EXIST;
            }

            ret |= SB_SMS_WriteWordEx(dramDeviceList[idx].CtrlId, dramDeviceList[idx].SlaveAddr, (byte)SDK_Def.SOLNOTRA_SMBus_CMD.Set_Address, address);
            ret |= SB_SMS_WriteByteEx(dramDeviceList[idx].CtrlId, dramDeviceList[idx].SlaveAddr, (byte)SDK_Def.SOLNOTRA_SMBus_CMD.Write_Byte, data);

            return ret;
        }
        /// <summary>
        /// Reads count bytes (1 to 128) after one Set_Address, splitting them into chunks as the
        /// array write does; returns the OR of the statuses, or an error code for a bad idx or
        /// count.
        /// </summary>
        private UInt16 SOLNOTRA_Read_Datas(int idx, UInt16 address, byte[] datas, byte count)
        {
            ushort ret = 0;
            UInt32 cnt;
            UInt32 cnt_now;

            if (idx >= dramDeviceList.Count)
            {
                return (ushort)SDK_Def.SDK_Status.SDK_ERROR_THIS_DEVICE_NOT_EXIST;
            }

            ret |= SB_SMS_WriteWordEx(dramDeviceList[idx].CtrlId, dramDeviceList[idx].SlaveAddr, (byte)SDK_Def.SOLNOTRA_SMBus_CMD.Set_Address, address);

            cnt = count;
            if ((count > 0) && (count <= 128))
            {
                do
                {
                    if (cnt >= 16)
                    {
                        cnt_now = 16;
                        cnt -= 16;
                    }
                    else
                    {
                        cnt_now = cnt;
                        cnt = 0;
                    }

                    // One byte uses Read_Byte and two use Read_Words, each filling datas directly;
                    // three or more are read with one Read_Byte per byte.
                    if (cnt_now == 1)
                    {
                        ret |= SB_SMS_ReadByteEx(dramDeviceList[idx].CtrlId, dramDeviceList[idx].SlaveAddr, (byte)SDK_Def.SOLNOTRA_SMBus_CMD.Read_Byte, datas);
                    }
                    else if (cnt_now == 2)
                    {
                        ret |= SB_SMS_ReadWordEx(dramDeviceList[idx].CtrlId, dramDeviceList[idx].SlaveAddr, (byte)SDK_Def.SOLNOTRA_SMBus_CMD.Read_Words, datas);
                    }
                    else
                    {
                        int  i2;

                        // Each chunk stores its bytes starting at datas[0]; a 5-byte read issues
                        // five Read_Byte calls into datas[0..4].
                        for (i2 = 0; i2 < cnt_now; ++i2)
                        {
                            byte[] pdata = new byte[1];
                            ret |= SB_SMS_ReadByteEx(dramDeviceList[idx].CtrlId, dramDeviceList[idx].SlaveAddr, (byte)SDK_Def.SOLNOTRA_SMBus_CMD.Read_Byte, pdata);
                            datas[i2] = pdata[0];
                        }
                    }
                } while (cnt > 0);
            }

            else
            {
                return (ushort)SDK_Def.SDK_Status.SDK_ERROR_BAD_ARGUMENT;
            }

            return ret;
        }

        /// <summary>
        /// Reads the five bytes at BIN_Version_Addr into ver with five single-byte reads; ver needs
        /// at least five elements, and the result is true only if every status was 0.
        /// </summary>
        public bool SOLNOTRA_Read_Version(int idx, byte[] ver)
        {
            return (SOLNOTRA_Read_Datas(idx, SDK_Def.BIN_Version_Addr, ver, 5) == 0);
        }

        /// <summary>
        /// Probes every candidate address on every controller with a quick command, reads the ID
        /// word from those that answer and adds matches to dramDeviceList. errMsg collects codes
        /// per address: hex address plus "A" for no answer, j plus "R" for a failed ID read, j plus
        /// "C" for a wrong ID. Returns the number of matches, or -1 when the controller count query
        /// fails.
        /// </summary>
        public Int32 Scan_Dimms()
        {
            Int32 num_spd_blocks = 0;
            Int32 j;

            UInt16[] ctrlCount = new UInt16[1];
            byte i;
            UInt16 ret = 0;


            errMsg = "";

            ret = SB_SMS_GetCtrlCountEx(ctrlCount);
            if (ret == 0)
            {
                for (i = 0; i < ctrlCount[0]; ++i)
                {
                    for (j = 0; j < SDK_Def.SMB_addr.Count(); ++j)
                    {
                        // A zero status from the quick command is taken as an acknowledge;
                        // otherwise the address is logged, for example "72A" for 0x72.
                        if (SB_SMS_QuickCommandEx(i, SDK_Def.SMB_addr[j], false) == 0)
                        {
                            UInt16 val;
                            byte[] data = new byte[2];

                            val = 0;
                            SB_SMS_WriteWordEx(i, SDK_Def.SMB_addr[j], (int)SDK_Def.SOLNOTRA_SMBus_CMD.Set_Address, SDK_Def.SOLNOTRA_Chip_ID_MemAddr);

                            ret = SB_SMS_ReadWordEx(i, SDK_Def.SMB_addr[j], (int)SDK_Def.SOLNOTRA_SMBus_CMD.Read_Words, data);
                            if (ret == 0)
                            {
                                // The ID word is little-endian: data = {0x42, 0x77} gives 0x7742,
                                // which matches SOLNOTRA_Chip_ID.
                                val = (UInt16)(data[1] << 8);
                                val += data[0];
                            }
                            else
                            {
                                // val stays 0 after a failed read, so the ID check fails too; for
                                // j = 3 the log gets "3R" followed by "3C".
                                errMsg += string.Format("{0}R", j);
                            }

                            if (val == SDK_Def.SOLNOTRA_Chip_ID)
                            {
                                dramDeviceList.Add(new DramSmbusAddr(i, SDK_Def.SMB_addr[j]));
                                ++num_spd_blocks;
                            }
                            else
                            {
                                errMsg += string.Format("{0}C", j);
                            }
                        }
                        else
                        {
                            errMsg += string.Format("{0:X}A", SDK_Def.SMB_addr[j]);
                        }
                    }
                }
            }
            else
            {
                errMsg = "SB_SMS_GetCtrlCountEx 0";
                return -1;
            }
            return num_spd_blocks;
        }
    }
}
