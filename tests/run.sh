#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono on a virtual display.
set -e
cd "$(dirname "$0")"
dotnet build -nologo -v q stm32gpu.Tests.csproj
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x1024x24" \
	mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" bin/Debug/net48/stm32gpu.Tests.dll
