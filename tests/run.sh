#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono on a virtual display.
set -e -o pipefail
cd "$(dirname "$0")"
dotnet build -nologo -v q stm32gpu.Tests.csproj
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
out=$(mktemp)
status=0
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x1024x24" \
	mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" bin/Debug/net48/stm32gpu.Tests.dll | tee "$out" || status=$?
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$out" |
	awk '{ print $1 - $2 - $3 - $4 " passed, " $2 + $3 " failed, " $4 " skipped" }'
rm -f "$out"
exit $status
