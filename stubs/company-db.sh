#!/usr/bin/env bash
# Stand-in for the client's company database server (HANA): starts Debian's MariaDB on
# 127.0.0.1:3306 when it is not running and loads a fresh company (stubs/SAPbobsCOM/company.sql).
# Run as root (developer machines and CI). Installs nothing: `apt-get install mariadb-server` first.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
datadir=/var/lib/mysql
sock=/run/mysqld/mysqld.sock
sql() { mariadb --protocol=socket -S "$sock" -uroot -N -B "$@"; }

up() { sql -e 'SELECT @@lower_case_table_names' 2>/dev/null; }

state="$(up || true)"
if [ -n "$state" ] && [ "$state" != "1" ]; then
  # A server started by the package (without lower-case table names): restart it our way.
  mariadb-admin --protocol=socket -S "$sock" -uroot shutdown >/dev/null 2>&1 || true
  for _ in $(seq 1 60); do up >/dev/null || break; sleep 0.5; done
  state=""
fi
if [ -z "$state" ]; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  if [ ! -d "$datadir/mysql" ]; then
    mariadb-install-db --user=mysql --datadir="$datadir" --skip-test-db >/dev/null 2>&1
  fi
  (cd / && nohup mysqld_safe --user=mysql --datadir="$datadir" --socket="$sock" \
    --lower-case-table-names=1 --bind-address=127.0.0.1 --port=3306 >/dev/null 2>&1 &)
  for _ in $(seq 1 60); do
    state="$(up || true)"; [ -n "$state" ] && break; sleep 0.5
  done
  [ "$state" = "1" ] || { echo "company-db: MariaDB did not start" >&2; exit 1; }
fi

# The company database named in B1_DB (default b1company) is made anew.
db=$(printf '%s' "${B1_DB:-}" | tr ';' '\n' | sed -n 's/^ *Database *= *//Ip' | head -n 1)
db=${db:-b1company}

sql <<SQL
CREATE USER IF NOT EXISTS 'b1'@'localhost' IDENTIFIED BY 'b1';
CREATE USER IF NOT EXISTS 'b1'@'127.0.0.1' IDENTIFIED BY 'b1';
GRANT ALL PRIVILEGES ON *.* TO 'b1'@'localhost' WITH GRANT OPTION;
GRANT ALL PRIVILEGES ON *.* TO 'b1'@'127.0.0.1' WITH GRANT OPTION;
DROP DATABASE IF EXISTS \`$db\`;
DROP DATABASE IF EXISTS sbocommon;
CREATE DATABASE \`$db\` CHARACTER SET utf8mb4;
CREATE DATABASE sbocommon CHARACTER SET utf8mb4;
SQL
sql "$db" < "$here/SAPbobsCOM/company.sql"
