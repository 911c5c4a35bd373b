#!/usr/bin/env bash
# Starts AutoFtp: with a job id it runs that job, with none it opens the job editor (under Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build 022_AutoFtp/AutoFtp.csproj -nologo -v q -clp:ErrorsOnly >&2
exe=022_AutoFtp/bin/Debug/net48/AutoFtp.exe
if [ ! -f "$exe" ]; then
  echo "AutoFtp.exe was not built." >&2
  exit 1
fi
if [ $# -eq 0 ]; then exec xvfb-run -a mono "$exe"; else exec mono "$exe" "$@"; fi
