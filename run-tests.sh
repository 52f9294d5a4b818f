#!/usr/bin/env bash
# Builds the solution and runs the tests under Mono, installing Mono from Debian's packages where
# it is missing. Tests that create controls need a display, so the runner goes under Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel libgdiplus xvfb xauth
fi
XDG_CONFIG_HOME=$(mktemp -d); export XDG_CONFIG_HOME
dotnet build CBCHB.slnx -nologo -v quiet
packages=$(dotnet nuget locals global-packages --list | sed 's/^[^:]*: *//')
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/CBCHB.Tests/bin/Debug/net48/CBCHB.Tests.dll -parallel none
