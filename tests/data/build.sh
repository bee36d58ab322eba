#!/bin/sh
# Rebuilds the test images from their sources with Debian's mingw-w64 cross compilers
# (apt-get install mingw-w64). The built files are kept beside this script.
set -e
cd "$(dirname "$0")"
x86_64-w64-mingw32-windres sample.rc -O coff -o sample.res
x86_64-w64-mingw32-gcc -O1 -shared -s -o sample.dll sample.c sample.res -Wl,--dynamicbase
x86_64-w64-mingw32-gcc -O1 -shared -s -o calls.dll calls.c
i686-w64-mingw32-gcc -O1 -s -o hello32.exe hello32.c
rm -f sample.res
