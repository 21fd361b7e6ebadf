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
# the bank stand-in (stubs/bank/bank.py) on 127.0.0.1:8090
if ! (exec 3<>/dev/tcp/127.0.0.1/8090) 2>/dev/null; then
    mkdir -p /tmp/netnet-run
    nohup python3 stubs/bank/bank.py 8090 > /tmp/netnet-run/bank.log 2>&1 &
    echo $! > /tmp/netnet-run/bank.pid
    for i in $(seq 1 20); do (exec 3<>/dev/tcp/127.0.0.1/8090) 2>/dev/null && break; sleep 0.5; done
fi
true
