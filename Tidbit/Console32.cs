/*
 * Writes a Frame straight into the Windows console screen buffer through kernel32, and can switch
 * the console between fullscreen and windowed mode. The static constructor fetches the standard
 * output handle once, and both Draw and SetFullscreen use it. Draw packs the frame into a
 * row-major CHAR_INFO buffer and writes it to the top-left of the console buffer in one call.
 * Pixel, the cell type used across the program, is declared here too.
 */
using System;
using System.Runtime.InteropServices;

namespace Tidbit
{
    public static class Console32
    {
        // Consts for screen buffer
        private const int STD_OUTPUT_HANDLE = -11;
        private static readonly IntPtr hConsole; // holds a handle to console buffer 

        static Console32()
        {
            // Retrieves a handle to requested standard device 
            hConsole = GetStdHandle(STD_OUTPUT_HANDLE);
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool SetConsoleDisplayMode(IntPtr ConsoleOutput, uint Flags, out COORD NewScreenBufferDimensions);

        public static bool SetFullscreen(bool fullscreen)
        {
            COORD nsbd;
            // Flag 1 requests fullscreen and 2 windowed; the returned buffer size is discarded,
            // and the result reports whether the call succeeded.
            return SetConsoleDisplayMode(hConsole, fullscreen ? 1U : 2U, out nsbd);
        }

        /// <summary>
        /// The sequential Unicode layout keeps the char at two bytes, so the struct matches the
        /// cell layout that WriteConsoleOutputW reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct CHAR_INFO
        {
            public char UnicodeChar;
            public UInt16 Attributes;
            public CHAR_INFO(char character, ConsoleColor foregroundColor, ConsoleColor backgroundColor)
            {
                UnicodeChar = character;
                // Foreground fills the low four bits and background the next four, matching
                // ConsoleColor values 0..15; e.g. Yellow (14) on DarkBlue (1) gives 0x1E.
                Attributes = (UInt16)((int)foregroundColor | (int)backgroundColor << 4);
            }
        }

        struct SMALL_RECT
        {
            public Int16 Left;
            public Int16 Top;
            public Int16 Right;
            public Int16 Bottom;

            public SMALL_RECT(int left, int top, int width, int height)
            {
                Left = (Int16)left;
                Top = (Int16)top;
                Right = (Int16)(left + width);
                Bottom = (Int16)(top + height);
            }
        }

        struct COORD
        {
            public short x;
            public short y;

            public COORD(int x, int y)
            {
                this.x = (short)x;
                this.y = (short)y;
            }
        }

        [DllImport("kernel32.dll", EntryPoint = "WriteConsoleOutputW", CharSet = CharSet.Unicode)]
        static extern Int32 WriteConsoleOutput(IntPtr hConsole, CHAR_INFO[] lpBuffer, COORD dwBufferSize, COORD dwBufferCoord, ref SMALL_RECT lpWriteRegion);

        [DllImportAttribute("kernel32.dll", EntryPoint = "GetStdHandle")]
        static extern IntPtr GetStdHandle(Int32 nStdHandle);

        public static void Draw(Frame frame)
        {
            int width = frame.Width;
            int height = frame.Height;
            CHAR_INFO[] buf = new CHAR_INFO[width * height];
            // Flattens row by row with i = y * width + x, so with width 80, i = 163 is x = 3, y =
            // 2.
            for (int i = 0; i < width * height; i++)
            {
                int x = i % width;
                int y = i / width;
                var p = frame[x, y];
                // Control characters, such as the '\0' of a Pixel that was never set, are shown as
                // '?'.
                var newChar = char.IsControl(p.Character) ? '?' : p.Character;
                buf[i] = new CHAR_INFO(newChar, p.Foreground, p.Background);
            }
            var size = new COORD(width, height);
            var characterPos = new COORD(0, 0);
            var consoleRect = new SMALL_RECT(0, 0, width, height);

            WriteConsoleOutput(hConsole, buf, size, characterPos, ref consoleRect);
        }
    }

    public struct Pixel
    {
        public char Character;
        public ConsoleColor Foreground;
        public ConsoleColor Background;

        /// <summary>
        /// True for any character other than a control character or the three shading characters
        /// that ColorMapping produces.
        /// </summary>
        public bool IsText()
        {
            return Character != '░' &&
                   Character != '▒' &&
                   Character != ' ' &&
                   !char.IsControl(Character);
        }
    }
}
