#!/usr/bin/env bash
# Starts the add-on against the stand-ins; the user's actions come one a line on standard input
# (or from the file named by B1_SCRIPT). Arguments go to the add-on as the client would give
# them: the first is the client's connection string (a development one when none is given).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
# The company database stand-in (MariaDB): started if needed and loaded fresh.
bash stubs/company-db.sh >/dev/null
dotnet build TORLAVIK.csproj -nologo -v q -clp:ErrorsOnly >&2
if [ $# -eq 0 ]; then
  set -- "0030002C0030002C00530041005000420044005F00440061007400650076002C0050004"
fi
# WinForms windows (error window, dialogs) need a display: a virtual one when there is none.
if [ -z "${DISPLAY:-}" ]; then
  exec xvfb-run -a mono bin/Debug/TORLAVIK.exe "$@"
fi
exec mono bin/Debug/TORLAVIK.exe "$@"
