#!/bin/bash
# Runs the given command with the MongoDB stand-in (stubs/MongoServer) listening on
# 127.0.0.1:27017: builds and starts it unless something already listens there, and stops it
# again after the command if it started it.
root="$(cd "$(dirname "$0")/.." && pwd)"
if ! (echo > /dev/tcp/127.0.0.1/27017) 2>/dev/null; then
    dotnet build "$root/stubs/MongoServer/MongoServer.csproj" -c Release -v q -nologo || exit 1
    dotnet "$root/stubs/MongoServer/bin/Release/net10.0/MongoServer.dll" > /tmp/mongo-stand-in.log 2>&1 &
    pid=$!
    trap 'kill $pid' EXIT
    for i in $(seq 100); do (echo > /dev/tcp/127.0.0.1/27017) 2>/dev/null && break; sleep 0.2; done
fi
"$@"
