/* A 64-bit DLL for the tests, built without a C runtime: a delay import (USER32's MessageBeep),
   a load-config directory and a CodeView debug entry. */
typedef int BOOL;
__declspec(dllimport) BOOL __stdcall MessageBeep(unsigned int type);
__declspec(dllimport) void *__stdcall LoadLibraryA(const char *name);
__declspec(dllimport) void *__stdcall GetProcAddress(void *module, const char *name);
extern char __ImageBase;

/* The head of IMAGE_LOAD_CONFIG_DIRECTORY64: Size, TimeDateStamp, versions, global flags and the
   critical section timeout, then the 64-bit fields up to the security cookie */
struct LoadConfig {
    unsigned int Size, TimeDateStamp;
    unsigned short MajorVersion, MinorVersion;
    unsigned int GlobalFlagsClear, GlobalFlagsSet, CriticalSectionDefaultTimeout;
    unsigned long long DeCommitFreeBlockThreshold, DeCommitTotalFreeThreshold, LockPrefixTable;
    unsigned long long MaximumAllocationSize, VirtualMemoryThreshold, ProcessAffinityMask;
    unsigned int ProcessHeapFlags;
    unsigned short CSDVersion, DependentLoadFlags;
    unsigned long long EditList, SecurityCookie;
};
const struct LoadConfig _load_config_used = { sizeof(struct LoadConfig), 0, 0, 0, 0, 0, 1000 };

/* What the linker's delay-load thunks call: loads the DLL that the descriptor names and puts the
   address of the function whose import address table slot is given into that slot. */
void *__delayLoadHelper2(const unsigned int *descriptor, void **slot)
{
    void **iat = (void **)(&__ImageBase + descriptor[3]);
    unsigned long long *names = (unsigned long long *)(&__ImageBase + descriptor[4]);
    unsigned long long name = names[slot - iat];
    void *module = LoadLibraryA(&__ImageBase + descriptor[1]);
    *slot = GetProcAddress(module, (name >> 63) ? (const char *)(name & 0xFFFF) : &__ImageBase + name + 2);
    return *slot;
}

__declspec(dllexport) int Beep3(void)
{
    return MessageBeep(0) ? 3 : 0;
}

BOOL __stdcall DllMain(void *instance, unsigned int reason, void *reserved)
{
    return 1;
}
