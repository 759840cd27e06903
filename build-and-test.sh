#!/usr/bin/env bash
# Builds every project in the solution and runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build FENRARA.sln -c Release -nologo -v quiet
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
mono "$runner" "tests/bin${BUILD_SLOT:+.$BUILD_SLOT}/Release/net48/FENRARA.Tests.dll" -parallel none
