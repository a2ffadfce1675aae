#!/usr/bin/env bash
# Installs the Debian packages that are missing, builds src/, stubs/ and tests/, then assembles
# the site folder site/ from src/ and stubs/ (the database in site/App_Data is kept).
set -euo pipefail
cd "$(dirname "$0")"
for tool in mono fastcgi-mono-server4 nginx sqlite3; do
  if ! command -v "$tool" >/dev/null; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-complete mono-fastcgi-server4 nginx-light sqlite3
    break
  fi
done
dotnet build tests/Tests.csproj -c Release -nologo -v q
mkdir -p site/bin
cp src/bin/Release/garmeLia.dll stubs/mojoPortal/bin/Release/mojoPortal.dll site/bin/
for part in src stubs/site; do
  [ -d "$part" ] || continue
  (cd "$part" && find . \( -name bin -o -name obj \) -prune -o -type f ! -name '*.cs' ! -name '*.csproj' -print0 \
    | xargs -0 -r cp --parents -t "$OLDPWD/site")
done
