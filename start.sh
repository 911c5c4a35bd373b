#!/usr/bin/env bash
# Starts the add-on against the stand-ins; the user's actions come one a line on standard input.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build TORLAVIK.csproj -nologo -v q -clp:ErrorsOnly >&2
if [ ! -f bin/Debug/TORLAVIK.exe ]; then
  echo "The add-on's start (SBO.MainClass) is not in the build yet (issue 23)." >&2
  exit 1
fi
exec mono bin/Debug/TORLAVIK.exe "$@"
