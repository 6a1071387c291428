// Stand-in for the WinUSB driver library: no USB here. A board is a folder under the folder that
// the environment variable DC2100A_USB names; the program reads what the board sends from its
// file "in" and appends what it writes to its file "out".
using System;
using System.Collections.Generic;
using System.IO;

namespace WinUSBAccess.WinUSBAccess
{
    public class WinUsbDevice
    {
        public const int DBT_DEVICEARRIVAL = 0x8000;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        public struct devInfo
        {
            public string DeviceName;
            public string PID;
            public string SerialNo;
            public string DevicePathName;
            public byte bulkInPipe;
            public byte bulkOutPipe;
            public int bulkInPipeSize;
            public int devicespeed;
            public int bcdUSB;
            public int bcdDevice;
            public string DeviceProvider;

            public devInfo(int unused)
            {
                DeviceName = ""; PID = ""; SerialNo = ""; DevicePathName = ""; DeviceProvider = "";
                bulkInPipe = 0; bulkOutPipe = 0; bulkInPipeSize = 0;
                devicespeed = 0; bcdUSB = 0; bcdDevice = 0;
            }
        }

        // Bytes of each board's "in" file already handed to the program, by device path.
        static readonly Dictionary<string, long> readOffsets = new Dictionary<string, long>();

        public static bool IsWindowsXpOrLater() => true;

        // Fills a devInfo for the board folder at path: the folder name is its serial number.
        public static void Describe(string path, ref devInfo dev)
        {
            dev.DevicePathName = path;
            dev.DeviceName = "DC2100A";
            dev.PID = "0x0001";
            dev.SerialNo = Path.GetFileName(path);
            dev.bulkInPipe = 0x81;
            dev.bulkOutPipe = 0x01;
            dev.bulkInPipeSize = 64;
            dev.devicespeed = 1;
            dev.bcdUSB = 0x0200;
            dev.bcdDevice = 0x0100;
            dev.DeviceProvider = "USB stand-in";
        }

        public static bool StartDevice(ref devInfo dev)
        {
            return !string.IsNullOrEmpty(dev.DevicePathName) && Directory.Exists(dev.DevicePathName);
        }

        public static bool StopDevice(ref devInfo dev)
        {
            lock (readOffsets) readOffsets.Remove(dev.DevicePathName ?? "");
            return true;
        }

        public static int ReadPipe(ref devInfo dev, byte pipe, uint size, ref byte[] buffer, ref uint bytesRead)
        {
            bytesRead = 0;
            if (string.IsNullOrEmpty(dev.DevicePathName) || !Directory.Exists(dev.DevicePathName)) return -1;
            if (pipe == 0 || pipe != dev.bulkInPipe) return -2;
            string input = Path.Combine(dev.DevicePathName, "in");
            if (!File.Exists(input)) return 0;
            lock (readOffsets)
            {
                readOffsets.TryGetValue(dev.DevicePathName, out long offset);
                using (var fs = new FileStream(input, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    // A shorter file than what was read is a new one: the board was plugged in again.
                    if (offset > fs.Length) offset = 0;
                    fs.Seek(offset, SeekOrigin.Begin);
                    int n = fs.Read(buffer, 0, (int)Math.Min(size, (uint)buffer.Length));
                    readOffsets[dev.DevicePathName] = offset + n;
                    bytesRead = (uint)n;
                    return n;
                }
            }
        }

        public static int WritePipe(ref devInfo dev, byte pipe, byte[] data, uint length)
        {
            if (string.IsNullOrEmpty(dev.DevicePathName) || !Directory.Exists(dev.DevicePathName)) return -1;
            if (pipe == 0 || pipe != dev.bulkOutPipe) return -2;
            if (length == 0) return 0;
            using (var fs = new FileStream(Path.Combine(dev.DevicePathName, "out"), FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
                fs.Write(data, 0, (int)length);
            return (int)length;
        }
    }
}
