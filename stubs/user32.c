/* Stand-in for Windows' user32.dll: only the EnumDisplaySettings call that DisplayInfo makes.
 * There is no display to ask here, so it reports a single display mode, at 60 Hz. */
#include <stddef.h>
#include <string.h>

/* Mirrors DisplayInfo.DEVMODE as Mono marshals it (ANSI strings of 32 bytes). */
typedef struct {
    char dmDeviceName[32];
    short dmSpecVersion, dmDriverVersion, dmSize, dmDriverExtra;
    int dmFields, dmPositionX, dmPositionY, dmDisplayOrientation, dmDisplayFixedOutput;
    short dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
    char dmFormName[32];
    short dmLogPixels;
    int dmBitsPerPel, dmPelsWidth, dmPelsHeight, dmDisplayFlags, dmDisplayFrequency;
    int dmICMMethod, dmICMIntent, dmMediaType, dmDitherType, dmReserved1, dmReserved2;
    int dmPanningWidth, dmPanningHeight;
} DEVMODE;

_Static_assert(offsetof(DEVMODE, dmDisplayFrequency) == 120, "DEVMODE layout");

int EnumDisplaySettings(const char *deviceName, int modeNum, DEVMODE *devMode)
{
    (void)deviceName;
    if (modeNum != 0)
        return 0;
    devMode->dmDisplayFrequency = 60;
    return 1;
}
