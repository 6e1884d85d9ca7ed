#!/bin/sh
# The installer's step for the deployed default light resources: Resources/Defaults/<Type>/<file> beside rentazo.exe go to
# <CommonApplicationData>\rentaZo\Resources\Defaults\<Type>\, where ClientResourceManager (147) reads them (file names per
# ResourceHandlerBase.SetDefaultResourceParams: "<lang>#def-<Type>.<ext>" for per-language types).
# The files at the top of Defaults go to <CommonApplicationData>\rentaZo\ itself: AutoUpdateSettings.xml (105's
# AutoUpdateSettings.ReadFromFile) and the Unicode character data the symbol shortcuts read (147's UnicodeInventory:
# UnicodeJamo.dat, UnicodeBlocks.dat "first..last; block; group", UnicodeData.dat "code;name;category", the BMP's,
# from the Unicode Character Database).
# Under Mono CommonApplicationData is /usr/share, and the program joins the rest with backslashes: run plainly, each "\"
# stays inside one folder name (/usr/share/rentaZo\Resources\Defaults\SegRules); run with MONO_IOMAP=all, "\" is a
# separator (/usr/share/rentaZo/Resources/Defaults/SegRules). Install for the way the program is run.
# Usage: install-defaults.sh [folder of rentazo.exe]   (MONO_IOMAP=all in the environment: the nested form)
set -e
src="${1:-$(dirname "$0")/..}/Resources/Defaults"
[ -d "$src" ] || src="$(dirname "$0")/Defaults"
common="${COMMON_APPDATA:-/usr/share}"
for typedir in "$src"/*/; do
	type=$(basename "$typedir")
	if [ -n "$MONO_IOMAP" ]; then dest="$common/rentaZo/Resources/Defaults/$type"; else dest="$common/rentaZo\\Resources\\Defaults\\$type"; fi
	mkdir -p "$dest"
	cp -f "$typedir"* "$dest/"
done
mkdir -p "$common/rentaZo"
for file in "$src"/*; do
	if [ -f "$file" ]; then cp -f "$file" "$common/rentaZo/"; fi
done
