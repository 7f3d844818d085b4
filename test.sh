#!/bin/bash
# Starts the site, tests its jobs with curl, stops what it started; prints N passed, N failed
cd "$(dirname "$0")"
./start.sh > /dev/null || exit 1
trap 'nginx -p "$PWD" -c nginx.conf -s stop; kill $(cat fastcgi.pid)' EXIT
pass=0 fail=0
check() { if [ "$2" ]; then pass=$((pass+1)); else fail=$((fail+1)); echo "FAILED: $1"; fi; }
hex() { printf %s "$1" | od -An -v -tx1 | tr -d ' \n'; }
setting() { grep -o "$1\" value=\"[^\"]*" src/Web.config | cut -d'"' -f3; }
LOG=src/App_Data/PG.log
# request ARGS: sets P to the response, L to the log lines it wrote
request() { n=$(cat $LOG 2>/dev/null | wc -l); P=$(curl -si "http://127.0.0.1:8080/RequestFederal.aspx?$Q&$1"); L=$(tail -n +$((n+1)) $LOG); }
mysql pg -e "DELETE FROM tblBankProductMapping WHERE sProductId LIKE 'TEST%'; INSERT INTO tblBankProductMapping VALUES ('FED','TEST1','k3y'),('FED','TEST2','')"
Q="BankId=FED&MD=P&PID=M1&PRN=R$$&ITC=I&AMT=10.00&CRN=INR&USER_LANG_ID=EN&STATFLG=H&UserType=1&AppType=2&CG=Y&RU=https://shop/r"
H=$(printf %s "M1|R$$|I|10.00" | openssl dgst -sha256 -hmac k3y | cut -d' ' -f2)
TEXT="Action.ShoppingMall.Login.Init=Y&$Q&HASH=$H"

request "ProductId=TEST1&BankURL=https://bank/pay"
ENC=$(echo "$P" | grep 'id="enc"' | grep -o 'value="[^"]*' | cut -c8-)
PLAIN=$(echo "$ENC" | openssl enc -d -aes-256-cbc -a -A -K $(hex "$(setting KEY)") -iv $(hex "$(setting IV)"))
check "send a payment request" "$([[ $P == *'action="https://bank/pay?"'* && $PLAIN == "$TEXT" && $L == *"Request :$TEXT"* ]] && echo y)"
request "ProductId=TEST1&BankURL=https://bank/pay%3F"
check "BankURL ending in ? stays" "$([[ $P == *'action="https://bank/pay?"'* ]] && echo y)"
request "ProductId=TEST2&BankURL=https://bank/pay"
check "empty key" "$([[ $P == *'Location: /Error.aspx'* && $L == *'Kindly check Federal keys in configuration'* ]] && echo y)"
request "ProductId=TEST3&BankURL=https://bank/pay"
check "unmapped product" "$([[ $P == *'Location: /Error.aspx'* && $L == *Exception* ]] && echo y)"
check "Error.aspx message" "$(curl -s http://127.0.0.1:8080/Error.aspx | grep 'could not be sent')"
echo "$pass passed, $fail failed"
[ $fail = 0 ]
