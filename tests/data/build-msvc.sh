#!/bin/sh
# Rebuilds delayed.dll and classes.dll (with classes.pdb) with Debian's clang and lld for the MSVC
# target, without a C runtime (apt-get install clang lld llvm). The built files are kept beside
# this script.
set -e
cd "$(dirname "$0")"
tmp=$(mktemp -d)
printf 'LIBRARY KERNEL32.dll\nEXPORTS\nLoadLibraryA\nGetProcAddress\n' > "$tmp/kernel32.def"
printf 'LIBRARY USER32.dll\nEXPORTS\nMessageBeep\n' > "$tmp/user32.def"
llvm-dlltool -m i386:x86-64 -d "$tmp/kernel32.def" -l "$tmp/kernel32.lib"
llvm-dlltool -m i386:x86-64 -d "$tmp/user32.def" -l "$tmp/user32.lib"
clang --target=x86_64-pc-windows-msvc -O1 -c delayed.c -o "$tmp/delayed.obj"
lld-link /dll /nodefaultlib /entry:DllMain /out:delayed.dll /implib:"$tmp/delayed.lib" "$tmp/delayed.obj" "$tmp/kernel32.lib" "$tmp/user32.lib" /delayload:USER32.dll /debug /pdb:"$tmp/delayed.pdb" /pdbaltpath:delayed.pdb
clang --target=x86_64-pc-windows-msvc -O1 -fno-rtti -fno-exceptions -g -gcodeview -c classes.cpp -o "$tmp/classes.obj"
lld-link /dll /nodefaultlib /entry:DllMain /out:classes.dll /implib:"$tmp/classes.lib" "$tmp/classes.obj" /debug /pdb:classes.pdb /pdbaltpath:classes.pdb
rm -rf "$tmp"
