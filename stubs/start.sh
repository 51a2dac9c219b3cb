#!/usr/bin/env bash
# Stand-in for the calling analysis program: builds SmartPublisher.exe, copies the example export to
# a fresh temporary folder (the run deletes the export's folder at its end) and starts the program
# on it under Mono the way the caller does: "<two characters><export XML path>" "<log folder>".
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/../src/SmartPublisher.csproj" -nologo -v q
run=$(mktemp -d)
mkdir -p "$run/report" "$run/log"
cp -r "$here/example" "$run/export"
sed -i "s|@EXPORT@|$run/export|g; s|@REPORT@|$run/report|g; s|@TEMPLATES@|$here|g" "$run/export/export.xml"
# Mono's file registry, seeded with the keys the program reads; a fresh copy for each run.
cp -r "$here/registry" "$run/registry"
export MONO_IOMAP=all MONO_REGISTRY_PATH="$run/registry"
cd "$here/../src/bin/Debug/net48"
xvfb-run -a mono SmartPublisher.exe "-f$run/export\\export.xml" "$run/log"
echo "report: $run/report/report.doc"
echo "log:    $run/log/SmartPublisherLog.txt"
