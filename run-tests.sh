#!/usr/bin/env bash
# Builds Enterprise.sln and runs every test project under tests/ with xunit.console under Mono (inside Xvfb,
# since some tests open WinForms controls).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Enterprise.sln -nologo -v:q -clp:ErrorsOnly
runner="$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)"
assemblies=()
for proj in $(grep -o 'tests\\[^"]*\.Tests\.csproj' Enterprise.sln | tr '\\' /); do
  name="$(basename "$proj" .csproj)"
  assemblies+=("$(dirname "$proj")/bin/Debug/$name.dll")
done
results="$(mktemp -d)"
status=0
xvfb-run -a mono "$runner" "${assemblies[@]}" -parallel none -noshadow -xml "$results/results.xml" || status=$?
python3 - "$results/results.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
runs = ET.parse(sys.argv[1]).getroot().findall("assembly")
count = lambda key: sum(int(a.get(key, 0)) for a in runs)
print("%d passed, %d failed, %d skipped" % (count("passed"), count("failed") + count("errors"), count("skipped")))
PY
rm -rf "$results"
exit $status
