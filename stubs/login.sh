#!/bin/sh
# Stand-in for the remote POSIX host's login (a server): asks for a user and password, then runs
# an interactive sh with prompt '$ ' in its home folder, $PWD/home, and asks again after exit.
# Settings: LOGIN_USERS (names), LOGIN_PASSWORD.
users=" ${LOGIN_USERS:-floatuser testuser} "
mkdir -p home && cd home || exit 1
while printf 'login: ' && read -r user; do
  [ -n "$user" ] || continue
  printf 'Password: '
  read -r password || exit
  case "$users" in
    *" $user "*) if [ "$password" = "${LOGIN_PASSWORD:-<password>}" ]; then HOME=$PWD PS1='$ ' sh -i 2>&1; continue; fi ;;
  esac
  echo 'Login incorrect'
done
