#!/bin/sh
# Builds every part and runs all tests under Mono. The tests get a home folder of their own, so
# the configuration, licence file, certificate store and registry they use are not the user's.
set -e
cd "$(dirname "$0")"
dotnet build quabeRia.sln -c Release
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
HOME="$(mktemp -d)" mono "$runner" tests/quabeRia.Tests/bin/Release/net48/quabeRia.Tests.dll "$@"
