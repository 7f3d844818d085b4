#!/bin/bash
# Builds the site, loads db/schema.sql into MariaDB and serves src/ on 127.0.0.1:8080
set -e
cd "$(dirname "$0")"
dotnet build src/Site.csproj
service mariadb start
mysql -e "CREATE DATABASE IF NOT EXISTS pg; CREATE USER IF NOT EXISTS pg IDENTIFIED BY 'pg'; GRANT EXECUTE ON pg.* TO pg"
mysql pg < db/schema.sql
fastcgi-mono-server4 /applications=/:$PWD/src /socket=tcp:127.0.0.1:9000 > fastcgi.log 2>&1 &
echo $! > fastcgi.pid
nginx -p "$PWD" -c nginx.conf
for i in {1..30}; do curl -sf 127.0.0.1:8080/Error.aspx > /dev/null && break; sleep 1; done
echo http://127.0.0.1:8080/RequestFederal.aspx
