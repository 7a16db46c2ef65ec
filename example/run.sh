#!/usr/bin/env bash
# Starts the stand-in server on stubs/server-data, runs the example against it, and stops the server.
set -eu
cd "$(dirname "$0")/.."
port=${PORT:-5080}
rm -f stubs/server-data/received.jsonl example/example.db
dotnet build example/Example.csproj -v q -nologo
dotnet build stubs/DalvoVexServer/DalvoVexServer.csproj -v q -nologo
dotnet stubs/DalvoVexServer/bin/Debug/net10.0/DalvoVexServer.dll "$port" stubs/server-data &
server=$!
trap 'kill $server' EXIT
sleep 1
dotnet example/bin/Debug/net10.0/Example.dll "http://localhost:$port" example/example.db
echo "Uploaded (stubs/server-data/received.jsonl):"
cat stubs/server-data/received.jsonl
