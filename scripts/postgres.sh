#!/usr/bin/env bash
# Starts Debian's PostgreSQL 15 cluster "main" (creating it if missing) and prepares the sample
# database used by the example and tests: role/database "belveza" (password "belveza") with a
# "customers" table that is recreated on every run. Idempotent, non-interactive; run as root.
# Connection string: Host=127.0.0.1;Port=5432;Username=belveza;Password=belveza;Database=belveza
set -euo pipefail

PG_VERSION=15
PG_CLUSTER=main
PG_PORT=5432

if [ "$(id -u)" -ne 0 ]; then
    echo "postgres.sh: must run as root" >&2
    exit 1
fi
if ! command -v pg_ctlcluster >/dev/null; then
    echo "postgres.sh: PostgreSQL is not installed (apt-get install -y postgresql)" >&2
    exit 1
fi
cd /  # psql as postgres cannot read root's cwd

cluster_status() {
    pg_lsclusters -h 2>/dev/null | awk -v v="$PG_VERSION" -v c="$PG_CLUSTER" '$1==v && $2==c {print $4}'
}

if [ -z "$(cluster_status)" ]; then
    pg_createcluster "$PG_VERSION" "$PG_CLUSTER" --port="$PG_PORT"
fi
if [ "$(cluster_status)" != "online" ]; then
    pg_ctlcluster "$PG_VERSION" "$PG_CLUSTER" start
fi

for _ in $(seq 1 30); do
    if pg_isready -q -h 127.0.0.1 -p "$PG_PORT"; then
        break
    fi
    sleep 1
done
pg_isready -h 127.0.0.1 -p "$PG_PORT"

psql_admin() {
    runuser -u postgres -- psql -X -q -v ON_ERROR_STOP=1 -p "$PG_PORT" "$@" </dev/null
}

psql_admin -d postgres -c "
DO \$\$
BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'belveza') THEN
        CREATE ROLE belveza LOGIN PASSWORD 'belveza';
    ELSE
        ALTER ROLE belveza LOGIN PASSWORD 'belveza';
    END IF;
END
\$\$;"

if [ "$(psql_admin -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname = 'belveza'")" != "1" ]; then
    psql_admin -d postgres -c "CREATE DATABASE belveza OWNER belveza"
fi

psql_admin -d belveza -c "
SET client_min_messages = warning;
SET ROLE belveza;
DROP TABLE IF EXISTS customers;
CREATE TABLE customers (id int PRIMARY KEY, name text NOT NULL, age int, city text);
INSERT INTO customers (id, name, age, city) VALUES
    (1, 'Alice Martin', 34, 'Amsterdam'),
    (2, 'Bob Jansen', 27, 'Rotterdam'),
    (3, 'Carla de Vries', 45, 'Utrecht'),
    (4, 'Daan Peters', 52, 'Eindhoven');"

# Check TCP + password authentication exactly as the example connects.
PGPASSWORD=belveza psql -X -w -h 127.0.0.1 -p "$PG_PORT" -U belveza -d belveza -tAc "SELECT count(*) FROM customers" >/dev/null
echo "postgres.sh: PostgreSQL $PG_VERSION/$PG_CLUSTER is up on 127.0.0.1:$PG_PORT, database belveza ready"
