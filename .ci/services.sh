#!/bin/bash
# Starts MariaDB and RabbitMQ when they are not running, and loads db/ when it is not loaded.
cd "$(dirname "$0")/.."
if ! mysqladmin ping >/dev/null 2>&1; then
    (service mariadb start || (mysqld_safe >/dev/null 2>&1 &)) >/dev/null 2>&1
    for i in $(seq 1 30); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
fi
if ! rabbitmqctl status >/dev/null 2>&1; then
    (service rabbitmq-server start || rabbitmq-server -detached) >/dev/null 2>&1
    for i in $(seq 1 60); do rabbitmqctl status >/dev/null 2>&1 && break; sleep 1; done
fi
[ -f db/load.sh ] && bash db/load.sh
true
