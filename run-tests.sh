#!/usr/bin/env bash
# Builds Enterprise.sln and runs every test project under tests/ with xunit.console under Mono (inside Xvfb,
# since some tests open WinForms controls).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Enterprise.sln -nologo -v:q -clp:ErrorsOnly
runner="$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)"
assemblies=()
for proj in tests/*/*.Tests.csproj; do
  name="$(basename "$proj" .csproj)"
  assemblies+=("$(dirname "$proj")/bin/Debug/$name.dll")
done
xvfb-run -a mono "$runner" "${assemblies[@]}" -parallel none -noshadow
