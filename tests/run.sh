#!/usr/bin/env bash
# Builds every project, runs the tests under Mono, and ends with the line "N passed, N failed".
set -u
cd "$(dirname "$0")/.."
dotnet build GlobalAutoCorrect.slnx -nologo -v quiet || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# Mono's HKEY_LOCAL_MACHINE, where GacRegister writes the serial, in a folder of this run's own.
export MONO_REGISTRY_PATH="$(mktemp -d)"
trap 'rm -rf "$MONO_REGISTRY_PATH"' EXIT
mono "$runner" bin/Tests.dll -noshadow -xml bin/TestResults.xml "$@"
status=$?
passed=$(grep -o ' passed="[0-9]*"' bin/TestResults.xml | head -1 | grep -o '[0-9]*')
failed=$(grep -o ' failed="[0-9]*"' bin/TestResults.xml | head -1 | grep -o '[0-9]*')
echo "${passed:-0} passed, ${failed:-0} failed"
[ "$status" -eq 0 ] && [ "${failed:-1}" -eq 0 ] && [ "${passed:-0}" -gt 0 ]
