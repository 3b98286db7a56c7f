#!/bin/sh
# Builds every project, starts the points site with its stand-in server and runs all the tests under Mono.
set -e
cd "$(dirname "$0")"
002_PointManage/run-site.sh env MONO_IOMAP=all xvfb-run -a dotnet test All.slnx --no-build
