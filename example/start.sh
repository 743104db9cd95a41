#!/usr/bin/env bash
# Starts the portal stand-in on a loopback port, points PORTAL_URL at it, then runs the game host,
# which reads typed lines on standard input and ends at the end of its input.
set -e
cd "$(dirname "$0")/.."
dotnet build example/Example.csproj -nologo -v q -clp:ErrorsOnly >&2
dotnet build stubs/Portal/Portal.csproj -nologo -v q -clp:ErrorsOnly >&2
port=${PORTAL_PORT:-8087}
dotnet stubs/Portal/bin/Debug/net10.0/Portal.dll "$port" >&2 &
portal=$!
trap 'kill $portal 2>/dev/null' EXIT
for i in $(seq 100); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.1; done
export PORTAL_URL=http://127.0.0.1:$port
dotnet example/bin/Debug/net10.0/Example.dll
