#!/usr/bin/env bash
# ./run.sh test           installs what is missing, builds and runs the tests
# ./run.sh example TEXT   builds and starts the example, showing TEXT
set -euo pipefail
cd "$(dirname "$0")"

missing=()
for package in mono-devel libgdiplus xvfb xauth; do
	dpkg -s "$package" >/dev/null 2>&1 || missing+=("$package")
done
if [ ${#missing[@]} -gt 0 ]; then
	apt-get update -q
	DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${missing[@]}"
fi

case "${1:-}" in
test)
	dotnet build tests -c Release -nologo -v q
	packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
	log=$(mktemp)
	status=0
	xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
		tests/bin/Release/net48/Barcodes.DataMatrixCF.Tests.dll | tee "$log" || status=$?
	# The plain closing line: passed and failed
	sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" |
		{ read -r total errors failed skipped; echo "tests: $((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"; }
	exit "$status"
	;;
example)
	shift
	dotnet build example -c Release -nologo -v q
	if [ -n "${DISPLAY:-}" ]; then
		mono example/bin/Release/net48/Example.exe "$@"
	else
		xvfb-run -a mono example/bin/Release/net48/Example.exe "$@"
	fi
	;;
*)
	echo "usage: ./run.sh test | ./run.sh example TEXT" >&2
	exit 2
	;;
esac
