#!/usr/bin/env bash
# Starts or stops the stand-ins for the hosts the code was written for, all on 127.0.0.1:
#   MariaDB in MSSQL mode (SQL Server behind DAC), database dbo with ZendaTec/schema.sql
#     and the SQL files given after "start";
#   aiosmtpd with its Mailbox handler (SMTP server), mail into $HOSTS_DIR/mail/new;
#   stubs/SqlServer (SQL Server behind System.Data.SqlClient), handing statements to MariaDB.
# Ports are settings: MARIADB_PORT, SMTP_PORT, TDS_PORT. Usage: hosts.sh start [data.sql ...] | stop
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
D=${HOSTS_DIR:-/tmp/zendatec-hosts}
MARIADB_PORT=${MARIADB_PORT:-13306}
SMTP_PORT=${SMTP_PORT:-2525}
TDS_PORT=${TDS_PORT:-14330}
sql() { mariadb --no-defaults -uroot --socket="$D/sock" "$@"; }

if [ "${1:-}" = stop ]; then
  [ -f "$D/smtp.pid" ] && kill "$(cat "$D/smtp.pid")" 2>/dev/null || true
  [ -f "$D/tds.pid" ] && kill "$(cat "$D/tds.pid")" 2>/dev/null || true
  mariadb-admin --no-defaults -uroot --socket="$D/sock" shutdown 2>/dev/null || true
  exit 0
fi
[ "${1:-}" = start ] || { echo "usage: $0 start [data.sql ...] | stop" >&2; exit 2; }
shift

"$0" stop
rm -rf "$D" && mkdir -p "$D"
mariadb-install-db --no-defaults --user=root --datadir="$D/data" --skip-test-db >"$D/install.log" 2>&1
mariadbd --no-defaults --user=root --datadir="$D/data" --bind-address=127.0.0.1 --port="$MARIADB_PORT" \
  --socket="$D/sock" --skip-name-resolve --character-set-server=utf8mb4 --sql-mode=MSSQL \
  --log-error="$D/err.log" &
for _ in $(seq 60); do mariadb-admin --no-defaults -uroot --socket="$D/sock" ping >/dev/null 2>&1 && break; sleep 0.5; done
sql -e "CREATE DATABASE dbo; CREATE USER 'zendatec'@'127.0.0.1' IDENTIFIED BY 'zendatec';
        GRANT ALL ON dbo.* TO 'zendatec'@'127.0.0.1';"
for f in "$here/../ZendaTec/schema.sql" "$@"; do sql dbo <"$f"; done

/usr/bin/python3 -m aiosmtpd -n -l "127.0.0.1:$SMTP_PORT" -c aiosmtpd.handlers.Mailbox "$D/mail" >"$D/smtp.log" 2>&1 &
echo $! >"$D/smtp.pid"
mono "$here/SqlServer/bin/Debug/net48/SqlServer.exe" "$TDS_PORT" \
  "Server=127.0.0.1;Port=$MARIADB_PORT;Database=dbo;User ID=zendatec;Password=zendatec" >"$D/tds.log" 2>&1 &
echo $! >"$D/tds.pid"
for port in "$SMTP_PORT" "$TDS_PORT"; do
  for _ in $(seq 60); do (echo >"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.5; done
done
