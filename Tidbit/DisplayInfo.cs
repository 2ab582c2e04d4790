/*
 * Reports the highest refresh rate among the display modes Windows lists for the current display,
 * with 60 as a floor. DEVMODE mirrors the native display mode structure so that
 * EnumDisplaySettings can fill it in place on each call.
 */
using System.Runtime.InteropServices;

namespace Tidbit
{
    public class DisplayInfo
    {
        /// <summary>
        /// Field order and sizes must match the native layout; the two names are fixed 32-character
        /// inline buffers.
        /// </summary>
        struct DEVMODE
        {
            private const int CCHDEVICENAME = 32;
            private const int CCHFORMNAME = 32;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHDEVICENAME)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            public short dmSize;
            public short dmDriverExtra;
            public int dmFields;
            public int dmPositionX;
            public int dmPositionY;
            public int dmDisplayOrientation;
            public int dmDisplayFixedOutput;
            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHFORMNAME)]
            public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;
            public int dmPanningWidth;
            public int dmPanningHeight;
        }

        [DllImport("user32.dll")]
        static extern bool EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE devMode);

        const int ENUM_CURRENT_SETTINGS = -1;
        const int ENUM_REGISTRY_SETTINGS = -2;
        public static int GetHighestRefreshRate()
        {
            DEVMODE dm = new DEVMODE();
            // The native call reads dmSize to learn which size of structure it was handed, so it
            // must be set before the first call.
            dm.dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));
            // Starting at 60 makes 60 the minimum result, even if no mode is listed or every mode
            // reports a lower rate.
            int max_rr = 60;
            // Mode numbers count up from 0 until the call fails, which marks the end of the list;
            // a null device name selects the current display.
            for (int modeNum = 0; EnumDisplaySettings(null, modeNum, ref dm); modeNum++)
            {
                if (dm.dmDisplayFrequency > max_rr)
                    max_rr = dm.dmDisplayFrequency;
            }
            return max_rr;
        }
    }
}
