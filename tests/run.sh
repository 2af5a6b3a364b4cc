#!/usr/bin/env bash
# Builds the solution and runs all tests under Xvfb, with the test servers on 127.0.0.1:
# vsftpd for plain FTP with explicit TLS, a second vsftpd for implicit TLS, and OpenSSH's sshd for SFTP.
# The servers are stopped afterwards. Needs root (it adds a local test user) and the Debian packages in README.
set -eu
root=$(cd "$(dirname "$0")/.." && pwd)
work=$(mktemp -d)
pids=()
stop() {
    for pid in "${pids[@]}"; do kill "$pid" 2>/dev/null || true; done
    rm -rf "$work"
}
trap stop EXIT

# Settings the tests read.
export DESTINATION_TEST_HOST=127.0.0.1
export DESTINATION_TEST_FTP_PORT=${DESTINATION_TEST_FTP_PORT:-2121}
export DESTINATION_TEST_FTPS_IMPLICIT_PORT=${DESTINATION_TEST_FTPS_IMPLICIT_PORT:-2990}
export DESTINATION_TEST_SFTP_PORT=${DESTINATION_TEST_SFTP_PORT:-2222}
export DESTINATION_TEST_USER=destinationtest
export DESTINATION_TEST_PASSWORD=Destination-Test-1
# The folder on the servers, in the user's home (the root of the FTP servers).
export DESTINATION_TEST_FOLDER=backup

user=$DESTINATION_TEST_USER
id "$user" >/dev/null 2>&1 || useradd -m -s /bin/sh "$user"
echo "$user:$DESTINATION_TEST_PASSWORD" | chpasswd
home=$(getent passwd "$user" | cut -d: -f6)
mkdir -p "$home/$DESTINATION_TEST_FOLDER"
chown "$user:" "$home/$DESTINATION_TEST_FOLDER"

openssl req -x509 -nodes -newkey rsa:2048 -days 2 -subj "/CN=$DESTINATION_TEST_HOST" \
    -keyout "$work/ftp.key" -out "$work/ftp.crt" 2>/dev/null
# The FTP destination accepts only a certificate that the platform trusts: Mono's store of this run trusts the servers' one.
export XDG_CONFIG_HOME=$work/config
cert-sync --user "$work/ftp.crt" >/dev/null
mkdir -p /var/run/vsftpd/empty
ftp_config() { # port, implicit_ssl
    cat <<CONF
listen=YES
listen_address=$DESTINATION_TEST_HOST
listen_port=$1
background=NO
anonymous_enable=NO
local_enable=YES
write_enable=YES
local_umask=022
chroot_local_user=YES
allow_writeable_chroot=YES
seccomp_sandbox=NO
isolate=NO
isolate_network=NO
pam_service_name=vsftpd
secure_chroot_dir=/var/run/vsftpd/empty
ssl_enable=YES
implicit_ssl=$2
ssl_ciphers=HIGH
require_ssl_reuse=NO
strict_ssl_read_eof=NO
force_local_logins_ssl=NO
force_local_data_ssl=NO
rsa_cert_file=$work/ftp.crt
rsa_private_key_file=$work/ftp.key
CONF
}
ftp_config "$DESTINATION_TEST_FTP_PORT" NO > "$work/ftp.conf"
ftp_config "$DESTINATION_TEST_FTPS_IMPLICIT_PORT" YES > "$work/ftps.conf"
vsftpd "$work/ftp.conf" & pids+=($!)
vsftpd "$work/ftps.conf" & pids+=($!)

mkdir -p /run/sshd
ssh-keygen -q -t ed25519 -N '' -f "$work/ssh_host_key"
cat > "$work/sshd_config" <<CONF
Port $DESTINATION_TEST_SFTP_PORT
ListenAddress $DESTINATION_TEST_HOST
HostKey $work/ssh_host_key
PidFile $work/sshd.pid
PasswordAuthentication yes
KbdInteractiveAuthentication no
UsePAM no
Subsystem sftp internal-sftp
CONF
/usr/sbin/sshd -D -f "$work/sshd_config" & pids+=($!)

xvfb-run -a dotnet test "$root/Destinations.sln" "$@"
