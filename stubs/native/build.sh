#!/usr/bin/env bash
# Builds the native stand-ins for the Windows kernel32/user32 calls (for Mono on Linux) into the
# folder given as argument 1: libkernel32stub.so and libuser32stub.so.
set -euo pipefail
out=${1:?usage: build.sh OUTPUT_DIR}
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$out"
for lib in kernel32stub user32stub; do
    gcc -std=gnu11 -O2 -Wall -Wextra -fPIC -shared -o "$out/lib$lib.so" "$here/$lib.c"
done
