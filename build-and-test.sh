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
result="$PWD/TestResult.xml"
rm -f "$result"
# In-process (one AppDomain per assembly): the agent processes sometimes lose their remoting link under Mono.
xvfb-run -a mono "$runner" "${assemblies[@]}" --inprocess --domain=Multiple --result="$result" --noheader

python3 - "$result" <<'PY'
import sys, xml.etree.ElementTree as ET
run = ET.parse(sys.argv[1]).getroot()
passed, failed = int(run.get('passed')), int(run.get('failed'))
print(f"{passed} passed, {failed} failed")
sys.exit(1 if failed or passed == 0 else 0)
PY
