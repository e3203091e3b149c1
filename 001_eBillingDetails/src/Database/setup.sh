#!/bin/bash
# Installs MariaDB from Debian when missing, starts it, and creates the ebilling database and its user
# from ebilling.sql when the database is missing. With --reset the database is loaded again from the seed.
set -e
cd "$(dirname "$0")"
if ! command -v mariadbd >/dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi
if ! mariadb-admin ping --silent >/dev/null 2>&1; then
    service mariadb start >/dev/null 2>&1 || (mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld && (mysqld_safe >/dev/null 2>&1 &))
    for i in $(seq 1 60); do mariadb-admin ping --silent >/dev/null 2>&1 && break; sleep 1; done
fi
if [ "$1" = "--reset" ] || ! mariadb -e "USE ebilling" >/dev/null 2>&1; then
    mariadb -e "DROP DATABASE IF EXISTS ebilling; CREATE DATABASE ebilling CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
        CREATE USER IF NOT EXISTS 'ebilling'@'localhost' IDENTIFIED BY 'ebilling';
        CREATE USER IF NOT EXISTS 'ebilling'@'127.0.0.1' IDENTIFIED BY 'ebilling';
        GRANT ALL PRIVILEGES ON ebilling.* TO 'ebilling'@'localhost';
        GRANT ALL PRIVILEGES ON ebilling.* TO 'ebilling'@'127.0.0.1';"
    mariadb ebilling < ebilling.sql
fi
