#!/usr/bin/env bash
# Builds everything and runs all tests under Mono, starting its own Xvfb (unless DISPLAY is set) and the local PostgreSQL when it is not running.
set -euo pipefail
cd "$(dirname "$0")/.."
if [ -z "${DISPLAY:-}" ]; then
    # A socket left by a stopped Xvfb must not count as a display: start one on the first free number.
    rm -f /tmp/belveza-xvfb.display
    Xvfb -displayfd 3 -screen 0 1280x1024x24 3>/tmp/belveza-xvfb.display >/dev/null 2>&1 &
    xvfb=$!
    trap 'kill $xvfb 2>/dev/null || true' EXIT
    for _ in $(seq 50); do [ -s /tmp/belveza-xvfb.display ] && break; sleep 0.2; done
    export DISPLAY=":$(head -1 /tmp/belveza-xvfb.display)"
fi
bash scripts/postgres.sh
dotnet build Belveza.slnx -nologo -v q
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
set +e
MONO_IOMAP=all timeout 1200 mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow -parallel none | tee /tmp/belveza-tests.log
status=${PIPESTATUS[0]}
set -e
summary=$(grep -oE "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" /tmp/belveza-tests.log | tail -1)
total=$(echo "$summary" | sed -E 's/Total: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
if [ -n "$summary" ]; then echo "tests: $((total - failed - skipped)) passed, $failed failed, $skipped skipped"; fi
exit "$status"
