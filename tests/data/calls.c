/* A 64-bit DLL for the tests: exports whose names and addresses run in different orders, and a
   call from one to another. */
__declspec(dllexport) int Counter = 1;

__declspec(dllexport) int Add3(int n)
{
    return n + 3;
}

__declspec(dllexport) __attribute__((noinline)) int Loop(int n)
{
    int total = 0;
    while (n > 0) {
        total += n * Counter;
        n--;
    }
    return total;
}

__declspec(dllexport) int Caller(int n)
{
    Counter++;
    return Loop(n) + 1;
}
