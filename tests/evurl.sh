#!/usr/bin/env bash
# The job, as a user runs it from another folder: evurl registers "evu", starts evurl1.exe and waits for it.
top=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$top/src" -nologo -v q || exit 1
export TMPDIR=$(mktemp -d)
cd "$TMPDIR"
pass=0 fail=0
ok() { if "${@:2}"; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $1"; fi; }
has() { grep -qxF -- "$2" <<<"$1"; }
lacks() { ! grep -qF -- "$2" <<<"$1"; }
run() { dotnet run --project "$top/src" --no-build -- one two; }

out=$(run)
ok "registration line" has "$out" "✅ 작업 스케줄러 등록 완료"
ok "no deletion line on the first run" lacks "$out" "🗑"
ok "task runs evurl1.exe in the program's folder" has "$(cat Tasks/evu)" "Path=$top/src/bin/Debug/net10.0/evurl1.exe"
ok "task passes the two arguments and 0 100" has "$(cat Tasks/evu)" 'Arguments="one" "two" 0 100'
ok "evurl1 ran with them" has "$(cat Tasks/evu.log)" "evurl1.exe one two 0 100"
ok "evurl waited until evurl1 ended" lacks "$(cat /proc/[0-9]*/comm 2>/dev/null)" evurl1

ok "a second run deletes the task first" has "$(run)" "🗑 기존 작업 삭제 완료"
echo "$pass passed, $fail failed"
[ "$fail" = 0 ]
