// Stand-in for the device catalog library: the boards are the sub-folders of the folder that the
// environment variable DC2100A_USB names (unset or missing: no board). A sub-folder made or removed
// while the program runs is a board plugged in or pulled out: the registered window is sent
// WM_DEVICECHANGE with DBT_DEVICEARRIVAL or DBT_DEVICEREMOVECOMPLETE, and its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WinUSBAccess.WinUSBAccess;

namespace TellaLix.Common.Communication
{
    public class LTCDevices : Control
    {
        const int WM_DEVICECHANGE = 0x0219;

        public static Guid DeviceInterfaceGUIDvalue;
        public static List<WinUsbDevice.devInfo> AllDevices = new List<WinUsbDevice.devInfo>();

        static IntPtr notifyHandle;
        static Timer watchTimer;
        static List<string> present = new List<string>();

        static List<string> BoardFolders()
        {
            string root = Environment.GetEnvironmentVariable("DC2100A_USB");
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root)) return new List<string>();
            return Directory.GetDirectories(root).Select(Path.GetFullPath).OrderBy(p => p, StringComparer.Ordinal).ToList();
        }

        public static int CatalogDevices()
        {
            AllDevices.Clear();
            foreach (string path in BoardFolders())
            {
                var dev = new WinUsbDevice.devInfo(0);
                DevInfofromPathname(path, ref dev);
                AllDevices.Add(dev);
            }
            return AllDevices.Count;
        }

        public static void AddtoCatalog(WinUsbDevice.devInfo dev, int index) => AllDevices.Insert(index, dev);

        public static void DeletefromCatalog(int index) => AllDevices.RemoveAt(index);

        public static void DevInfofromPathname(string path, ref WinUsbDevice.devInfo dev) => WinUsbDevice.Describe(path, ref dev);

        /// <summary>
        /// A real WM_DEVICECHANGE from Windows carries a DEV_BROADCAST_HDR structure in LParam;
        /// this stub reads LParam as the Unicode path that Notify puts there.
        /// </summary>
        public static string IdentifyDeviceChanged(Message m) => Marshal.PtrToStringUni(m.LParam);

        public static bool DevicepathnameCompare(WinUsbDevice.devInfo dev, string path) => string.Equals(dev.DevicePathName, path, StringComparison.Ordinal);

        public static int IndexOfPathName(string path) => AllDevices.FindIndex(d => DevicepathnameCompare(d, path));

        public static int IndexOfDevinfo(WinUsbDevice.devInfo dev) => AllDevices.IndexOf(dev);

        public static void RegisterForDeviceNotifications(IntPtr handle)
        {
            notifyHandle = handle;
            present = BoardFolders();
            watchTimer?.Dispose();
            watchTimer = new Timer { Interval = 100 };
            watchTimer.Tick += (s, e) => Watch();
            watchTimer.Start();
        }

        public static void StopReceivingDeviceNotifications()
        {
            watchTimer?.Dispose();
            watchTimer = null;
        }

        static void Watch()
        {
            List<string> now = BoardFolders();
            List<string> before = present;
            present = now;
            foreach (string path in before.Except(now)) Notify(WinUsbDevice.DBT_DEVICEREMOVECOMPLETE, path);
            foreach (string path in now.Except(before)) Notify(WinUsbDevice.DBT_DEVICEARRIVAL, path);
        }

        static void Notify(int kind, string path)
        {
            IntPtr name = Marshal.StringToHGlobalUni(path);
            try
            {
                Message m = Message.Create(notifyHandle, WM_DEVICECHANGE, (IntPtr)kind, name);
                ReflectMessage(notifyHandle, ref m);
            }
            finally
            {
                Marshal.FreeHGlobal(name);
            }
        }
    }
}
