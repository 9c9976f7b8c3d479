/* Stands in for coredll.dll, the Windows CE system library, with only the functions that RalsaTix's jobs call.
   This machine has no other CE windows, no sound device, no idle timer, no power manager and no right to set the clock; its keyboard
   is real, and the device ID, platform and model come from this machine.
   Built by .ci/run (cc -shared -fPIC) into bin/libcoredll.so; RalsaTix.exe.config and garsaTra.CF.Util.dll.config map
   coredll.dll to it. */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <sys/utsname.h>

/* FindWindow: no window of another program is open here. */
void *FindWindow(const uint16_t *className, const uint16_t *windowName) { return 0; }

/* SendMessage: there is no window to send to. */
intptr_t SendMessage(void *hWnd, int msg, intptr_t wParam, intptr_t lParam) { return 0; }

/* SetLocalTime: the program may not set this machine's clock; refused (FALSE). */
int SetLocalTime(const void *systemTime) { return 0; }

/* GetKeyboardStatus: KBDI_KEYBOARD_PRESENT | KBDI_KEYBOARD_ENABLED; this machine has a keyboard. */
int GetKeyboardStatus(void) { return 0x0001 | 0x0002; }

/* PlaySound: no sound device; nothing is played (FALSE). */
int PlaySound(const void *sound, void *hmod, int flags) { return 0; }

/* SystemIdleTimerReset: this machine has no idle timer that would suspend it. */
void SystemIdleTimerReset(void) { }

/* SetPowerRequirement: no power manager keeps a device lit here; the request is refused (NULL handle). */
void *SetPowerRequirement(const uint16_t *device, int state, int flags, void *systemState, int stateFlags) { return 0; }

/* ReleasePowerRequirement: nothing was granted, so nothing to release (ERROR_INVALID_PARAMETER). */
uint32_t ReleasePowerRequirement(void *handle) { return 87; }

/* Copies text into a UTF-16 buffer of size characters. */
static int CopyWide(const char *text, uint16_t *buffer, unsigned size)
{
    unsigned i = 0;
    if (size == 0) return 0;
    for (; text[i] && text[i] != '\n' && i + 1 < size; i++) buffer[i] = (uint8_t)text[i];
    buffer[i] = 0;
    return 1;
}

/* SystemParametersInfoW: SPI_GETPLATFORMTYPE (0x101) is this machine's system name (uname), SPI_GETOEMINFO
   (0x102) its model as the firmware names it; anything else fails (FALSE). */
int SystemParametersInfoW(unsigned action, unsigned uiParam, void *pvParam, unsigned fWinIni)
{
    if (action == 0x101) {
        struct utsname u;
        return uname(&u) == 0 && CopyWide(u.sysname, pvParam, uiParam);
    }
    if (action == 0x102) {
        char model[200] = "";
        FILE *f = fopen("/sys/class/dmi/id/product_name", "r");
        if (!f) return 0;
        if (!fgets(model, sizeof model, f)) model[0] = 0;
        fclose(f);
        return model[0] && CopyWide(model, pvParam, uiParam);
    }
    return 0;
}

/* GetDeviceUniqueID: an ID of this machine for the application data given, as CE makes one per application:
   the bytes of /etc/machine-id mixed with the application data (FNV-1a), 20 bytes at most. */
int GetDeviceUniqueID(const uint8_t *appData, int cbAppData, int version, uint8_t *output, uint32_t *cbOutput)
{
    char id[64] = "";
    FILE *f = fopen("/etc/machine-id", "r");
    if (f) { if (!fgets(id, sizeof id, f)) id[0] = 0; fclose(f); }
    uint32_t n = (*cbOutput > 0 && *cbOutput < 20) ? *cbOutput : 20;
    uint32_t h = 2166136261u;
    for (uint32_t i = 0; i < n; i++) {
        for (size_t j = 0; j < strlen(id); j++) h = (h ^ (uint8_t)id[j]) * 16777619u;
        for (int j = 0; j < cbAppData; j++) h = (h ^ appData[j]) * 16777619u;
        h = (h ^ i) * 16777619u;
        output[i] = (uint8_t)(h >> 24);
    }
    *cbOutput = n;
    return 0; /* S_OK */
}
