#!/usr/bin/env bash
# Starts the MariaDB that stands in for SQL Server and loads the ObteLix.O2O database.
#
#   bash db/start.sh
#
# - installs mariadb-server with apt-get when /usr/sbin/mariadbd is missing;
# - keeps its own data directory ($O2O_DB_DIR, default /var/tmp/o2o-mariadb), created with
#   mariadb-install-db on first use, and passes its whole configuration on the command line
#   (no /etc/mysql files are read);
# - starts mariadbd on 127.0.0.1:$O2O_DB_PORT (default 3306) unless it is already answering;
# - creates database o2o and user o2o / password o2o (from 127.0.0.1 and localhost);
# - (re)loads db/schema.sql, then db/procedures.sql when present.
# Idempotent: a second run on a running server only reloads the schema (all tables are
# dropped and recreated, so their rows are lost) and the procedures.
#
# Connection string of the library's default:
#   Server=127.0.0.1;Port=3306;Database=o2o;User ID=o2o;Password=o2o;
set -euo pipefail

DB_DIR="${O2O_DB_DIR:-/var/tmp/o2o-mariadb}"
DB_PORT="${O2O_DB_PORT:-3306}"
DB_NAME=o2o
DB_USER=o2o
DB_PASSWORD=o2o

SCRIPT_DIR="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
DATA_DIR="$DB_DIR/data"
RUN_DIR="$DB_DIR/run"
SOCKET="$RUN_DIR/mariadbd.sock"
PID_FILE="$RUN_DIR/mariadbd.pid"
LOG_FILE="$DB_DIR/mariadbd.log"

log() { echo "db/start.sh: $*" >&2; }
die() { log "ERROR: $*"; exit 1; }

# --- 1. install ---------------------------------------------------------------------------
if [ ! -x /usr/sbin/mariadbd ]; then
    [ "$(id -u)" -eq 0 ] || die "/usr/sbin/mariadbd is missing; run as root to install mariadb-server"
    log "installing mariadb-server"
    export DEBIAN_FRONTEND=noninteractive
    apt-get update
    apt-get install -y mariadb-server
    # The package may start its own service on port 3306 and /run/mysqld; this script runs a
    # server of its own, so stop the packaged one.
    if command -v service >/dev/null 2>&1; then
        service mariadb stop >/dev/null 2>&1 || true
    fi
fi

MARIADB="$(command -v mariadb || command -v mysql || true)"
MARIADB_ADMIN="$(command -v mariadb-admin || command -v mysqladmin || true)"
INSTALL_DB="$(command -v mariadb-install-db || command -v mysql_install_db || true)"
[ -n "$MARIADB" ] || die "mariadb client not found"
[ -n "$MARIADB_ADMIN" ] || die "mariadb-admin not found"
[ -n "$INSTALL_DB" ] || die "mariadb-install-db not found"

# The server runs as mysql when started by root, otherwise as the calling user. The admin
# connection uses unix_socket authentication as that OS user (root, or the calling user).
if [ "$(id -u)" -eq 0 ]; then
    RUN_USER=mysql
    id mysql >/dev/null 2>&1 || RUN_USER=root
    ADMIN_USER=root
else
    RUN_USER="$(id -un)"
    ADMIN_USER="$RUN_USER"
fi

admin() { "$MARIADB" --no-defaults --protocol=socket --socket="$SOCKET" -u"$ADMIN_USER" --default-character-set=utf8mb4 "$@"; }
answering_socket() { [ -S "$SOCKET" ] && "$MARIADB_ADMIN" --no-defaults --protocol=socket --socket="$SOCKET" -u"$ADMIN_USER" --connect-timeout=2 ping >/dev/null 2>&1; }
answering_tcp() { "$MARIADB_ADMIN" --no-defaults --protocol=tcp -h127.0.0.1 -P"$DB_PORT" -u"$DB_USER" -p"$DB_PASSWORD" --connect-timeout=2 ping >/dev/null 2>&1; }

# --- 2. data directory --------------------------------------------------------------------
mkdir -p "$DB_DIR" "$RUN_DIR"
if [ ! -d "$DATA_DIR/mysql" ]; then
    log "initialising $DATA_DIR"
    rm -rf "$DATA_DIR"
    mkdir -p "$DATA_DIR"
    [ "$RUN_USER" = root ] || [ "$(id -u)" -ne 0 ] || chown -R "$RUN_USER" "$DB_DIR"
    "$INSTALL_DB" --no-defaults --user="$RUN_USER" --datadir="$DATA_DIR" \
        --auth-root-authentication-method=socket --skip-test-db \
        --lower-case-table-names=1 >"$DB_DIR/install-db.log" 2>&1 \
        || { cat "$DB_DIR/install-db.log" >&2; die "mariadb-install-db failed"; }
fi
[ "$RUN_USER" = root ] || [ "$(id -u)" -ne 0 ] || chown -R "$RUN_USER" "$DB_DIR"

# --- 3. start -----------------------------------------------------------------------------
if answering_socket; then
    log "server already answering on $SOCKET"
else
    if answering_tcp; then
        die "another server answers on 127.0.0.1:$DB_PORT (not the one of $DB_DIR); stop it or set O2O_DB_PORT"
    fi
    log "starting mariadbd (data $DATA_DIR, port $DB_PORT, log $LOG_FILE)"
    # --no-defaults must come first: the whole configuration is given here.
    setsid nohup /usr/sbin/mariadbd --no-defaults \
        --user="$RUN_USER" \
        --datadir="$DATA_DIR" \
        --port="$DB_PORT" \
        --bind-address=127.0.0.1 \
        --socket="$SOCKET" \
        --pid-file="$PID_FILE" \
        --log-error="$LOG_FILE" \
        --lower-case-table-names=1 \
        --character-set-server=utf8mb4 \
        --collation-server=utf8mb4_general_ci \
        --log-bin-trust-function-creators=1 \
        </dev/null >>"$LOG_FILE" 2>&1 &
    SERVER_PID=$!
    for _ in $(seq 1 60); do
        if answering_socket; then break; fi
        if ! kill -0 "$SERVER_PID" 2>/dev/null; then
            tail -n 30 "$LOG_FILE" >&2 || true
            die "mariadbd exited during start-up"
        fi
        sleep 1
    done
    answering_socket || { tail -n 30 "$LOG_FILE" >&2 || true; die "mariadbd did not answer within 60 s"; }
    log "mariadbd is up (pid $SERVER_PID)"
fi

# --- 4. database and user -----------------------------------------------------------------
admin <<SQL
CREATE DATABASE IF NOT EXISTS \`$DB_NAME\` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
DROP USER IF EXISTS ''@'localhost';
CREATE USER IF NOT EXISTS '$DB_USER'@'127.0.0.1' IDENTIFIED BY '$DB_PASSWORD';
CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASSWORD';
ALTER USER '$DB_USER'@'127.0.0.1' IDENTIFIED BY '$DB_PASSWORD';
ALTER USER '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASSWORD';
GRANT ALL PRIVILEGES ON \`$DB_NAME\`.* TO '$DB_USER'@'127.0.0.1';
GRANT ALL PRIVILEGES ON \`$DB_NAME\`.* TO '$DB_USER'@'localhost';
FLUSH PRIVILEGES;
SQL

# --- 5. schema and procedures -------------------------------------------------------------
log "loading $SCRIPT_DIR/schema.sql"
admin "$DB_NAME" <"$SCRIPT_DIR/schema.sql" || die "loading schema.sql failed"
if [ -f "$SCRIPT_DIR/procedures.sql" ]; then
    log "loading $SCRIPT_DIR/procedures.sql"
    admin "$DB_NAME" <"$SCRIPT_DIR/procedures.sql" || die "loading procedures.sql failed"
fi

answering_tcp || die "user $DB_USER cannot connect over 127.0.0.1:$DB_PORT"
log "ready: Server=127.0.0.1;Port=$DB_PORT;Database=$DB_NAME;User ID=$DB_USER;Password=$DB_PASSWORD;"
