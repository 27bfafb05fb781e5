#!/usr/bin/env bash
# Builds every project, the native stand-ins included, and runs the tests under Mono inside Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Warp3.slnx -c Release -nologo -v q
out=tests/Warp3.Tests/bin/Release/net48
export MONO_IOMAP=all
set +e
xvfb-run -a mono "$out/xunit.console.exe" "$out/Warp3.Tests.dll" -noshadow | tee "$out/test-output.txt"
rc=${PIPESTATUS[0]}
set -e
summary=$(grep -E "Total: [0-9]+" "$out/test-output.txt" | tail -n 1)
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
echo "$((total - failed - errors - skipped)) passed, $((failed + errors)) failed"
exit $rc
