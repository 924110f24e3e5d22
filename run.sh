#!/usr/bin/env bash
# Prepares this machine (Debian, as root) and then runs the tests or starts the program:
#   bash run.sh test               builds and runs the NUnit tests under Xvfb
#   bash run.sh start [NIP KLUCZ]  starts SGT_Eksport_Kh on the current display
# Installs with apt-get what is missing, starts MariaDB, loads stubs/baza.sql, restores and builds.
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v mariadbd >/dev/null \
    || ! command -v xauth >/dev/null || [ ! -d /usr/share/fonts/truetype/dejavu ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete xvfb xauth mariadb-server fonts-dejavu-core >/dev/null
fi
mysqladmin ping >/dev/null 2>&1 || service mariadb start >/dev/null
mysql < stubs/baza.sql

case "${1:-}" in
    test)
        dotnet build tests/SGT_Eksport_Kh.Tests -nologo -v q
        xvfb-run -a -s "-screen 0 1280x1024x24 -noreset" mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/nunit.consolerunner/3.16.3/tools/nunit3-console.exe" \
            tests/SGT_Eksport_Kh.Tests/bin/Debug/net48/SGT_Eksport_Kh.Tests.dll --noresult
        ;;
    start)
        dotnet build src/SGT_Eksport_Kh -nologo -v q
        shift
        exec mono src/SGT_Eksport_Kh/bin/Debug/net48/SGT_Eksport_Kh.exe "$@"
        ;;
    *)
        echo "usage: bash run.sh test | bash run.sh start [NIP KLUCZ]" >&2
        exit 2
        ;;
esac
