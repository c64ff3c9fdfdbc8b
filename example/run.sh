#!/usr/bin/env bash
# Builds the stand-ins and the example, starts the stand-ins on 127.0.0.1, runs the example in example/run/, then stops them.
set -e
cd "$(dirname "$0")/.."
dotnet build stubs -nologo -v q
dotnet build example -nologo -v q
rm -rf example/run && mkdir -p example/run
mono stubs/bin/Debug/net48/Stubs.exe 18601 mesuser mespass example/run/outbox.txt 18602 dipuser dippass 18603 > example/run/stubs.log &
trap "kill $!" EXIT
for i in $(seq 50); do grep -q listening example/run/stubs.log && break; sleep 0.2; done
cd example/run && mono ../bin/Debug/net48/Example.exe
echo "outbox:" && cat outbox.txt
