#!/bin/bash
# Creates the MariaDB user netnet/netnet and loads each db/<name>.sql into a fresh database netnet_<name>.
set -e
cd "$(dirname "$0")"
sql="CREATE OR REPLACE USER 'netnet'@'localhost' IDENTIFIED BY 'netnet'; CREATE OR REPLACE USER 'netnet'@'127.0.0.1' IDENTIFIED BY 'netnet';"
for f in *.sql; do
    n=netnet_${f%.sql}
    sql="$sql DROP DATABASE IF EXISTS $n; CREATE DATABASE $n CHARACTER SET utf8mb4;"
    sql="$sql GRANT ALL ON $n.* TO 'netnet'@'localhost', 'netnet'@'127.0.0.1';"
done
mysql -e "$sql"
for f in *.sql; do mysql "netnet_${f%.sql}" < "$f"; done
