set -e
[ -x /usr/sbin/sshd ] || { apt-get update; DEBIAN_FRONTEND=noninteractive apt-get install -y openssh-server; }
ssh-keygen -A
mkdir -p /run/sshd ~/.ssh
pgrep -f 'sshd -p 2222' >/dev/null || /usr/sbin/sshd -p 2222 -o ListenAddress=127.0.0.1
id sftptest >/dev/null 2>&1 || useradd -m sftptest
echo sftptest:sftptest | chpasswd
rm -rf /home/sftptest/*
ssh-keyscan -p 2222 localhost >> ~/.ssh/known_hosts
