#!/usr/bin/env bash
# Builds and runs the tests under Mono and Xvfb, with the shim that lets Mono open the Papilio
# stand-in's pseudo terminal preloaded.
set -e
cd "$(dirname "$0")"
dotnet build -nologo -v q tests/Telmevik.Tests.csproj
LD_PRELOAD=$PWD/tests/bin/Debug/net48/libptyshim.so xvfb-run -a dotnet test --no-build tests/Telmevik.Tests.csproj "$@"
