#!/usr/bin/env bash
# Builds the whole solution and runs every test under Mono.
set -uo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
# The company database stand-in (MariaDB): started if needed, loaded fresh.
bash stubs/company-db.sh >/dev/null || exit 1
# The FTP and SFTP servers of the file-transfer tests: started if needed.
bash stubs/ftp-servers.sh || exit 1
# Forms cached as XML by an earlier build are made anew from code.
rm -rf "$HOME/.config/TORLAVIK/Cache"
dotnet build Torlavik.sln -nologo -v q -clp:ErrorsOnly || exit 1
rm -f tests/bin/results.xml
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll -parallel none -noappdomain -xml tests/bin/results.xml "$@"
rc=$?
# The plain closing line: counts from the runner's own report.
python3 - <<'PY' || true
import xml.etree.ElementTree as E
a = E.parse('tests/bin/results.xml').getroot().find('assembly')
print(f"{int(a.get('passed'))} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed, {a.get('skipped')} skipped")
PY
exit $rc
