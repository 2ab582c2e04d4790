#!/bin/sh
# Builds the stand-ins for Windows' kernel32.dll and user32.dll into the folder given
# (Tidbit.csproj runs this on every build and copies the results beside Tidbit.dll).
set -e
here=$(dirname "$0")
out=${1:-$here}
mkdir -p "$out"
gcc -shared -fPIC -O2 -o "$out/libkernel32.so" "$here/kernel32.c"
gcc -shared -fPIC -O2 -o "$out/libuser32.so" "$here/user32.c"
