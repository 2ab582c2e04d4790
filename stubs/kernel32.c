/* Stand-in for Windows' kernel32.dll: only the console calls that Console32 makes.
 * The console is the Unix terminal: a standard handle is its file descriptor, and
 * WriteConsoleOutputW draws each cell at its place with ANSI colours and UTF-8 characters. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>

typedef struct { uint16_t UnicodeChar; uint16_t Attributes; } CHAR_INFO;
typedef struct { int16_t X; int16_t Y; } COORD;
typedef struct { int16_t Left; int16_t Top; int16_t Right; int16_t Bottom; } SMALL_RECT;

/* STD_INPUT_HANDLE -10, STD_OUTPUT_HANDLE -11, STD_ERROR_HANDLE -12 become fds 0, 1, 2. */
intptr_t GetStdHandle(int32_t nStdHandle)
{
    if (nStdHandle <= -10 && nStdHandle >= -12)
        return -10 - nStdHandle;
    return -1;
}

/* A terminal has no fullscreen mode. */
int SetConsoleDisplayMode(intptr_t hConsole, uint32_t flags, COORD *newSize)
{
    (void)hConsole; (void)flags; (void)newSize;
    return 0;
}

/* Console colour bits are 1 blue, 2 green, 4 red, 8 bright; ANSI numbers red 1, green 2, blue 4. */
static int ansi(int color)
{
    int base = ((color & 1) << 2) | (color & 2) | ((color & 4) >> 2);
    return (color & 8) ? 90 + base : 30 + base;
}

static char *put_utf8(char *p, uint16_t c)
{
    if (c < 0x80) {
        *p++ = (char)c;
    } else if (c < 0x800) {
        *p++ = (char)(0xC0 | (c >> 6));
        *p++ = (char)(0x80 | (c & 0x3F));
    } else {
        *p++ = (char)(0xE0 | (c >> 12));
        *p++ = (char)(0x80 | ((c >> 6) & 0x3F));
        *p++ = (char)(0x80 | (c & 0x3F));
    }
    return p;
}

int WriteConsoleOutputW(intptr_t hConsole, const CHAR_INFO *buffer, COORD size, COORD from, SMALL_RECT *region)
{
    /* The region is inclusive; clip it to what the buffer holds from the given corner. */
    int right = region->Right, bottom = region->Bottom;
    if (right > region->Left + size.X - from.X - 1) right = region->Left + size.X - from.X - 1;
    if (bottom > region->Top + size.Y - from.Y - 1) bottom = region->Top + size.Y - from.Y - 1;
    region->Right = (int16_t)right;
    region->Bottom = (int16_t)bottom;
    if (right < region->Left || bottom < region->Top)
        return 1;

    int cols = right - region->Left + 1, rows = bottom - region->Top + 1;
    char *out = malloc((size_t)rows * (16 + (size_t)cols * 24) + 8), *p = out;
    if (!out)
        return 0;
    for (int y = 0; y < rows; y++) {
        int last = -1;
        p += sprintf(p, "\x1b[%d;%dH", region->Top + y + 1, region->Left + 1);
        for (int x = 0; x < cols; x++) {
            const CHAR_INFO *cell = &buffer[(from.Y + y) * size.X + from.X + x];
            int attr = cell->Attributes & 0xFF;
            if (attr != last)
                p += sprintf(p, "\x1b[%d;%dm", ansi(attr & 0xF), ansi(attr >> 4) + 10);
            last = attr;
            p = put_utf8(p, cell->UnicodeChar);
        }
    }
    p += sprintf(p, "\x1b[0m");
    for (char *q = out; q < p; ) {
        ssize_t n = write((int)hConsole, q, (size_t)(p - q));
        if (n <= 0) {
            free(out);
            return 0;
        }
        q += n;
    }
    free(out);
    return 1;
}
