#!/usr/bin/env bash
# Builds the site and the tests, then runs them with xunit's console runner under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Tests.csproj -nologo -v q
export MONO_IOMAP=all
mono bin/xunit.console.exe bin/Tests.dll -parallel none
