#!/bin/bash
# The build entry of the Water Readings Review module.
#   ./run.sh build   build stubs/, src/ (into src/bin) and tests/
#   ./run.sh db      create or update the PostgreSQL database (schema and data)
#   ./run.sh test    build, create the database, run the tests under Mono
#   ./run.sh start   build, create the database, start mod-mono-server4 and Apache on 127.0.0.1, print the URL
#   ./run.sh stop    stop what start started
set -e
ROOT="$(cd "$(dirname "$0")" && pwd)"
PORT="${PORT:-8080}"
MONO_PORT="${MONO_PORT:-9000}"
RUNDIR="$ROOT/.run"
DBNAME="${WELRIRIX_DBNAME:-welririx}"
if [ "$DBNAME" != welririx ]; then
    export WELRIRIX_DB="Host=127.0.0.1;Port=5432;Database=$DBNAME;Username=welririx;Password=welririx"
fi

as_postgres() {
    (cd /tmp && su postgres -c "psql -qtA -c \"$1\"")
}

build() {
    dotnet build "$ROOT/tests/Tests.csproj" -nologo -v q -clp:ErrorsOnly
}

db() {
    # The role and the database are made by the postgres superuser; the schema and data by the role.
    as_postgres "SELECT 1 FROM pg_roles WHERE rolname='welririx'" | grep -q 1 \
        || as_postgres "CREATE ROLE welririx LOGIN PASSWORD 'welririx'"
    as_postgres "DROP DATABASE IF EXISTS $DBNAME WITH (FORCE)" 2> /dev/null
    as_postgres "CREATE DATABASE $DBNAME OWNER welririx"
    for f in stubs/sql/platform.sql src/sql/module.sql stubs/sql/sample.sql; do
        PGPASSWORD=welririx psql -h 127.0.0.1 -U welririx -d "$DBNAME" -q -v ON_ERROR_STOP=1 -f "$ROOT/$f" > /dev/null
    done
}

case "$1" in
    build) build ;;
    db) db ;;
    test)
        shift
        build
        db
        cd "$ROOT/tests/bin"
        MONO_IOMAP=all mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" Tests.dll -noappdomain "$@"
        ;;
    start)
        [ -f /usr/lib/apache2/modules/mod_mono.so ] && [ -f /usr/lib/mono/4.5/mod-mono-server4.exe ] \
            || apt-get install -y -qq apache2 libapache2-mod-mono mono-apache-server4 > /dev/null
        build
        db
        mkdir -p "$RUNDIR"
        "$0" stop > /dev/null 2>&1 || true
        MONO_IOMAP=all nohup mono /usr/lib/mono/4.5/mod-mono-server4.exe --port "$MONO_PORT" --address 127.0.0.1 \
            --applications "/:$ROOT/src" --nonstop > "$RUNDIR/mono.log" 2>&1 &
        echo $! > "$RUNDIR/mono.pid"
        cat > "$RUNDIR/apache.conf" <<CONF
Listen 127.0.0.1:$PORT
ServerName 127.0.0.1
PidFile $RUNDIR/apache.pid
ErrorLog $RUNDIR/apache-error.log
LoadModule mpm_prefork_module /usr/lib/apache2/modules/mod_mpm_prefork.so
LoadModule authz_core_module /usr/lib/apache2/modules/mod_authz_core.so
LoadModule mono_module /usr/lib/apache2/modules/mod_mono.so
User www-data
Group www-data
DocumentRoot $ROOT/src
MonoRunXSP False
MonoListenPort default $MONO_PORT
MonoListenAddress default 127.0.0.1
<Location />
    SetHandler mono
    Require all granted
</Location>
CONF
        /usr/sbin/apache2 -f "$RUNDIR/apache.conf" -k start
        echo "Water Readings Review: http://127.0.0.1:$PORT/Shell.axd?applet=Welririx.MeterManagement.Water.WaterReadingsReviewApplet"
        ;;
    stop)
        PIDS="$(cat "$RUNDIR/apache.pid" "$RUNDIR/mono.pid" 2>/dev/null || true)"
        [ -f "$RUNDIR/apache.pid" ] && /usr/sbin/apache2 -f "$RUNDIR/apache.conf" -k stop || true
        [ -f "$RUNDIR/mono.pid" ] && kill "$(cat "$RUNDIR/mono.pid")" 2>/dev/null || true
        rm -f "$RUNDIR/mono.pid"
        # Return only when they have exited, so that a start that follows can take the ports.
        for pid in $PIDS; do while kill -0 "$pid" 2>/dev/null; do sleep 0.2; done; done
        ;;
    *) echo "usage: $0 build|db|test|start|stop"; exit 2 ;;
esac
