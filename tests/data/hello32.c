/* A 32-bit program: the browser says it is not a 64-bit executable. */
int main(void) { return 0; }
