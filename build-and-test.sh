#!/usr/bin/env bash
# Builds the solution and runs every test assembly with NUnit's console runner under Mono (in Xvfb,
# for the GUI tests), then prints one closing line "N passed, N failed" read from the runner's result file.
set -uo pipefail
cd "$(dirname "$0")"

dotnet build EvraRen.sln -nologo -clp:ErrorsOnly || exit 1

packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/nunit.consolerunner/3.16.3/tools/nunit3-console.exe"
mapfile -t assemblies < <(find . -path '*/Tests/bin/Debug/net48/*.Tests.dll' -not -path '*/obj/*' | sort)
if [ ${#assemblies[@]} -eq 0 ]; then
  echo "no test assemblies"; exit 1
fi

export MONO_IOMAP=all LD_LIBRARY_PATH="$PWD/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
results="$PWD/TestResults"
rm -rf "$results"; mkdir -p "$results/home"
# The tests run with a fresh home folder: the programs keep their settings, presets and Mono's dialog
# state there, and a run must not depend on what an earlier one left.
export HOME="$results/home"
# One runner process per test assembly, each test run in-process: WinForms under Mono keeps one X
# connection a process, and the runner's agent processes sometimes lose their remoting link.
for assembly in "${assemblies[@]}"; do
  name=$(basename "$assembly" .dll)
  # Mono's X11 set-up now and then hangs before any test runs: a runner that ends by the timeout is run once more.
  for try in 1 2; do
    timeout 300 xvfb-run -a mono "$runner" "$assembly" --inprocess --result="$results/$name.xml" --noheader
    [ $? -ne 124 ] && break
    rm -f "$results/$name.xml"
  done
done

python3 - "$results" "${assemblies[@]}" <<'PY'
import os, sys, xml.etree.ElementTree as ET
folder, assemblies = sys.argv[1], sys.argv[2:]
passed = failed = 0
for assembly in assemblies:
    path = os.path.join(folder, os.path.basename(assembly)[:-4] + '.xml')
    try:
        run = ET.parse(path).getroot()
    except (OSError, ET.ParseError):
        print(f"no result for {assembly}")
        failed += 1
        continue
    passed += int(run.get('passed'))
    failed += int(run.get('failed'))
print(f"{passed} passed, {failed} failed")
sys.exit(1 if failed or passed == 0 else 0)
PY
