#!/usr/bin/env bash
# Starts Debian's dovecot on 127.0.0.1 with a test mailbox, for the getemail example and the 009 tests.
# usage: mailserver.sh <folder> <imap port> <imaps port> <pop3 port> <pop3s port> [message files...]
# User "test@example.test", password "secret". Each message file given is put in the inbox, oldest first.
# Stop it with: kill $(cat <folder>/run/master.pid)
set -euo pipefail
dir=$(mkdir -p "$1" && cd "$1" && pwd); shift
imap=$1 imaps=$2 pop3=$3 pop3s=$4; shift 4
mkdir -p "$dir/run" "$dir/mail/test@example.test/"{new,cur,tmp}
openssl req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=localhost -keyout "$dir/key.pem" -out "$dir/cert.pem" 2>/dev/null
echo 'test@example.test:{PLAIN}secret' > "$dir/passwd"
n=0
for m in "$@"; do n=$((n+1)); cp "$m" "$dir/mail/test@example.test/new/$((1000000000+n)).M$n.test"; done
cat > "$dir/dovecot.conf" <<CONF
base_dir = $dir/run
log_path = $dir/dovecot.log
protocols = imap pop3
listen = 127.0.0.1
ssl = yes
ssl_cert = <$dir/cert.pem
ssl_key = <$dir/key.pem
ssl_dh = </usr/share/dovecot/dh.pem
disable_plaintext_auth = no
auth_mechanisms = plain login
first_valid_uid = 8
mail_location = maildir:$dir/mail/%u
pop3_uidl_format = %08Xu%08Xv
passdb {
  driver = passwd-file
  args = scheme=PLAIN username_format=%u $dir/passwd
}
userdb {
  driver = static
  args = uid=mail gid=mail home=$dir/home/%u
}
service imap-login {
  inet_listener imap {
    port = $imap
  }
  inet_listener imaps {
    port = $imaps
    ssl = yes
  }
}
service pop3-login {
  inet_listener pop3 {
    port = $pop3
  }
  inet_listener pop3s {
    port = $pop3s
    ssl = yes
  }
}
CONF
chown -R mail:mail "$dir/mail"
chmod 755 "$dir"
dovecot -c "$dir/dovecot.conf"
for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/$pop3) 2>/dev/null && exit 0; sleep 0.1; done
echo "dovecot did not start; see $dir/dovecot.log" >&2; exit 1
