#!/bin/sh
# Builds every project and runs all the tests under Mono.
set -e
cd "$(dirname "$0")"
dotnet build All.slnx
MONO_IOMAP=all xvfb-run -a dotnet test All.slnx --no-build
