/* A small 64-bit DLL for the tests: exports, imports, a resource, relocations and TLS. */
#include <windows.h>

__thread int ThreadCounter = 1;
static const char *Greeting = "Hello from sample.dll";

__declspec(dllexport) int AddNumbers(int a, int b)
{
    return a + b;
}

__declspec(dllexport) int CountDown(int n)
{
    int total = 0;
    while (n > 0) {
        total += n;
        n--;
    }
    return total + ThreadCounter;
}

__declspec(dllexport) void ShowGreeting(void)
{
    MessageBoxA(NULL, Greeting, "sample", MB_OK);
    Sleep(AddNumbers(1, 2));
}

BOOL WINAPI DllMain(HINSTANCE instance, DWORD reason, LPVOID reserved)
{
    return TRUE;
}
