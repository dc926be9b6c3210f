#!/bin/bash
# Installs/starts MariaDB on 127.0.0.1:3306, sets root password "password" and loads db/schema.sql (safe to re-run).
set -e
cd "$(dirname "$0")"
if ! command -v mariadbd >/dev/null && ! command -v mysqld >/dev/null && [ ! -x /usr/sbin/mariadbd ] && [ ! -x /usr/sbin/mysqld ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
# Make sure TCP networking is on and bound to 127.0.0.1:3306.
if grep -rqsE '^\s*skip[-_]networking' /etc/mysql/; then
  grep -rlsE '^\s*skip[-_]networking' /etc/mysql/ | xargs sed -i -E 's/^\s*(skip[-_]networking)/# \1/'
  mysqladmin ping >/dev/null 2>&1 && { service mariadb stop || mysqladmin shutdown || true; }
fi
printf '[mysqld]\nbind-address = 127.0.0.1\nport = 3306\n' > /etc/mysql/mariadb.conf.d/99-game-server.cnf
if ! mysqladmin ping >/dev/null 2>&1; then
  service mariadb start || { mkdir -p /run/mysqld; chown mysql:mysql /run/mysqld; (mysqld_safe >/dev/null 2>&1 &); }
  for i in $(seq 30); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
  mysqladmin ping >/dev/null
fi
mysql -uroot <<'SQL'
ALTER USER 'root'@'localhost' IDENTIFIED VIA unix_socket OR mysql_native_password USING PASSWORD('password');
CREATE USER IF NOT EXISTS 'root'@'127.0.0.1' IDENTIFIED BY 'password';
ALTER USER 'root'@'127.0.0.1' IDENTIFIED BY 'password';
GRANT ALL PRIVILEGES ON *.* TO 'root'@'127.0.0.1' WITH GRANT OPTION;
FLUSH PRIVILEGES;
SQL
mysql -uroot < schema.sql
echo "MariaDB ready on 127.0.0.1:3306 (root/password), database 'user' loaded."
