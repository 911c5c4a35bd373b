#!/usr/bin/env bash
# Stands in for the FTP server of AutoFtp's jobs and the SFTP server of Elderix.Ftp.SftpClient:
# Debian's pyftpdlib (FTP) and a second OpenSSH sshd that serves SFTP only, both on 127.0.0.1.
# Starts whichever is not running; quiet and safe to call again. Needs root (it makes the SFTP user).
# Settings (same names and defaults in the tests): FTP_HOST FTP_PORT FTP_USER FTP_PASSWORD FTP_ROOT,
# SFTP_HOST SFTP_PORT SFTP_USER SFTP_PASSWORD.
set -euo pipefail
: "${FTP_HOST:=127.0.0.1}" "${FTP_PORT:=2121}" "${FTP_USER:=ftptest}" "${FTP_PASSWORD:=ftptest}"
: "${FTP_ROOT:=/tmp/torlavik-ftp}"
: "${SFTP_HOST:=127.0.0.1}" "${SFTP_PORT:=2222}" "${SFTP_USER:=ftptest}" "${SFTP_PASSWORD:=ftptest}"
state=/tmp/torlavik-sftp
up() { (: <"/dev/tcp/$1/$2") 2>/dev/null; }
wait_up() { for _ in $(seq 1 50); do up "$1" "$2" && return 0; sleep 0.2; done; echo "$3 did not start on $1:$2" >&2; exit 1; }
mkdir -p "$FTP_ROOT" "$state" /run/sshd

if ! up "$FTP_HOST" "$FTP_PORT"; then
  # Started from / so that the server never stands in a folder that is later removed.
  (cd / && setsid /usr/bin/python3 -m pyftpdlib -i "$FTP_HOST" -p "$FTP_PORT" -u "$FTP_USER" -P "$FTP_PASSWORD" \
    -d "$FTP_ROOT" -w >"$state/ftp.log" 2>&1 </dev/null &)
  wait_up "$FTP_HOST" "$FTP_PORT" "The FTP server"
fi

if ! up "$SFTP_HOST" "$SFTP_PORT"; then
  id "$SFTP_USER" >/dev/null 2>&1 || useradd -m -s /usr/sbin/nologin "$SFTP_USER"
  echo "$SFTP_USER:$SFTP_PASSWORD" | chpasswd
  [ -f "$state/host_key" ] || ssh-keygen -q -t ed25519 -N '' -f "$state/host_key"
  cat >"$state/sshd_config" <<EOF
ListenAddress $SFTP_HOST
Port $SFTP_PORT
HostKey $state/host_key
PidFile $state/sshd.pid
UsePAM no
PasswordAuthentication yes
KbdInteractiveAuthentication no
AllowUsers $SFTP_USER
Subsystem sftp internal-sftp
ForceCommand internal-sftp
EOF
  /usr/sbin/sshd -f "$state/sshd_config" -E "$state/sshd.log"
  wait_up "$SFTP_HOST" "$SFTP_PORT" "The SFTP server"
fi
