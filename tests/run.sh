#!/usr/bin/env bash
# Builds the library and its tests, starts the SQL Server stand-in and runs the tests under Mono.
set -e
cd "$(dirname "$0")/.."
dotnet build tests/Tests.csproj -c Release -v q -nologo
. stubs/start.sh
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/nunit.consolerunner/3.16.3/tools/nunit3-console.exe" tests/bin/Release/net48/Tests.dll --noresult "$@"
