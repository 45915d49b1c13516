#!/usr/bin/env bash
# Builds the example, starts the SQL Server stand-in and runs the example under Mono
# (under xvfb-run when there is no DISPLAY); the stand-in stops when the example closes.
set -e
cd "$(dirname "$0")/.."
dotnet build example/Example.csproj -c Release -v q -nologo
. stubs/start.sh
if [ -n "$DISPLAY" ]; then mono example/bin/Release/net48/Example.exe; else xvfb-run -a mono example/bin/Release/net48/Example.exe; fi
