#!/bin/sh
# Builds every part and runs all tests under Mono. The tests get a home folder of their own, so
# the configuration, licence file, certificate store and registry they use are not the user's.
set -e
cd "$(dirname "$0")"
dotnet build quabeRia.sln -c Release
cd tests/quabeRia.Tests/bin/Release/net48
HOME="$(mktemp -d)" mono xunit.console.exe quabeRia.Tests.dll -noappdomain "$@"
