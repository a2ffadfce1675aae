#!/usr/bin/env bash
# Builds (build.sh installs the Debian and NuGet packages it needs) and runs every test under Mono.
set -euo pipefail
cd "$(dirname "$0")"
bash build.sh
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
set +e
mono "$runner" tests/bin/Release/Tests.dll -noshadow | tee tests/bin/Release/results.txt
status=${PIPESTATUS[0]}
set -e
summary=$(grep -E 'Total: [0-9]+' tests/bin/Release/results.txt | tail -n 1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
failed=$(sed -E 's/.*Errors: ([0-9]+), Failed: ([0-9]+).*/\1 + \2/' <<<"$summary")
echo "$((total - failed)) passed, $((failed)) failed"
exit "$status"
