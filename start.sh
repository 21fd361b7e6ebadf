#!/bin/bash
# Starts the NetNet web application on http://127.0.0.1:8080/ (MariaDB, RabbitMQ, fastcgi-mono-server4, nginx).
# ./start.sh stop ends what it started.
set -e
cd "$(dirname "$0")"
ROOT=$PWD
RUN=/tmp/netnet-run
mkdir -p $RUN
stop() {
    [ -f $RUN/nginx.pid ] && kill $(cat $RUN/nginx.pid) 2>/dev/null || true
    [ -f $RUN/fastcgi.pid ] && kill $(cat $RUN/fastcgi.pid) 2>/dev/null || true
    [ -f $RUN/bank.pid ] && kill $(cat $RUN/bank.pid) 2>/dev/null || true
    rm -f $RUN/*.pid
}
if [ "$1" = "stop" ]; then stop; echo "stopped"; exit 0; fi
stop
dotnet build NetNet.csproj -nologo -v q
bash .ci/services.sh
MONO_MESSAGING_PROVIDER=Mono.Messaging.RabbitMQ.RabbitMQMessagingProvider,Mono.Messaging.RabbitMQ \
    nohup fastcgi-mono-server4 /applications=/:$ROOT/web /socket=tcp:127.0.0.1:9000 /logfile=$RUN/fastcgi.log \
    > $RUN/fastcgi.out 2>&1 &
echo $! > $RUN/fastcgi.pid
cat > $RUN/nginx.conf <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { }
http {
    access_log $RUN/nginx-access.log;
    server {
        listen 127.0.0.1:8080;
        root $ROOT/web;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
nginx -c $RUN/nginx.conf
echo "NetNet answers on http://127.0.0.1:8080/ (logs in $RUN)"
