#!/usr/bin/env bash
# Builds and starts Telmevik with its stand-ins: the Papilio stand-in board on a pseudo terminal
# (pick /dev/ttyUSB-standin in the port dialog) and the shim that lets Mono open it.
set -e
cd "$(dirname "$0")"
dotnet build -v q -nologo Telmevik.csproj
out=$PWD/bin/Debug/net48
port=/dev/ttyUSB-standin
socat PTY,link=$port,raw,echo=0 EXEC:"mono $out/PapilioBoard.exe" &
board=$!
while [ ! -e $port ]; do sleep 0.1; done
# Holds the line open, so that a port the program closes can be opened again.
sleep infinity 3<>$port &
holder=$!
trap 'kill $board $holder' EXIT
LD_PRELOAD=$out/libptyshim.so mono $out/Telmevik.exe
