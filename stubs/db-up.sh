#!/usr/bin/env bash
# Stand-in for the SQL Server the program was written for: MariaDB on 127.0.0.1:3306 (user root,
# no password), with the ERP's own tables and rows (stubs/erp/*.sql). Idempotent: a second run
# finds the server up and leaves it; a server it starts begins with a fresh data dir, so the
# migrations and the ERP rows are always those of this checkout.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
datadir="${TELLETOR_DB_DIR:-/var/tmp/telletor-mariadb}"
sock="$datadir/mysqld.sock"

if mariadb-admin --protocol=tcp -h127.0.0.1 -P3306 -uroot ping >/dev/null 2>&1; then
  exit 0
fi
if ! command -v mariadbd >/dev/null 2>&1; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi
rm -rf "$datadir"
mkdir -p "$datadir"
mariadb-install-db --user=root --datadir="$datadir" --lower-case-table-names=1 \
  --auth-root-authentication-method=normal --skip-test-db >/dev/null
nohup mariadbd --user=root --datadir="$datadir" --socket="$sock" --bind-address=127.0.0.1 --port=3306 \
  --lower-case-table-names=1 --skip-name-resolve --max-connections=500 \
  --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
  --log-error="$datadir/error.log" --pid-file="$datadir/mysqld.pid" >/dev/null 2>&1 &
for _ in $(seq 1 60); do
  mariadb-admin --protocol=tcp -h127.0.0.1 -P3306 -uroot ping >/dev/null 2>&1 && break
  sleep 1
done
mariadb-admin --protocol=tcp -h127.0.0.1 -P3306 -uroot ping >/dev/null
for f in "$here"/erp/*.sql; do
  [ -e "$f" ] && mariadb --protocol=tcp -h127.0.0.1 -P3306 -uroot < "$f"
done
exit 0
