#!/usr/bin/env python3
# Stand-in for the Iridium modem (a device) on COM2: AT commands with echo, +CSQ, +CREG, +CBST, an
# SBD buffer (+SBDWT fills it, +SBDIX sends it to sbd-sent.txt, +SBDD clears it), ATD joins a call
# to a new login.sh on a pty, '+++' between guard times returns to commands, ATH hangs up, and
# SIGUSR1 (pid in modem.pid) rings.
import os, pty, re, select, signal, termios, time

here = os.path.dirname(os.path.abspath(__file__))
ring = []
signal.signal(signal.SIGUSR1, lambda *_: ring.append(1))
open('modem.pid', 'w').write(str(os.getpid()))
mo, momsn, line, call, online, held, quiet = b'', 0, b'', None, False, None, time.time()


def command(cmd):
    global mo, momsn, call, online
    at = cmd.upper()
    if at == b'AT' or at.startswith(b'AT+CBST='):
        return b'OK'
    if at == b'AT+CSQ':
        return b'+CSQ:5\r\n\r\nOK'
    if at == b'AT+CREG?':
        return b'+CREG:000,001\r\n\r\nOK'
    if at.startswith(b'AT+SBDWT=') and len(cmd) <= 129:
        mo = cmd[9:]
        return b'OK'
    if at == b'AT+SBDIX':
        momsn += 1
        with open('sbd-sent.txt', 'ab') as sent:
            sent.write(mo + b'\n')
        return b'+SBDIX: 0, %d, 0, 0, 0, 0\r\n\r\nOK' % momsn
    if at in (b'AT+SBDD0', b'AT+SBDD2'):
        mo = b''
        return b'0\r\n\r\nOK'
    if at in (b'ATH', b'ATH0'):
        hangup()
        return b'OK'
    if re.fullmatch(rb'ATD[TP]?\+?[0-9]+', at) and not call:
        pid, fd = pty.fork()
        if pid == 0:
            attrs = termios.tcgetattr(0)
            attrs[3] &= ~termios.ECHO
            termios.tcsetattr(0, termios.TCSANOW, attrs)
            os.execvp('sh', ['sh', os.path.join(here, 'login.sh')])
        call, online = (pid, fd), True
        return b'CONNECT 9600'
    return b'ERROR'


def hangup():
    global call, online
    if call:
        os.kill(call[0], signal.SIGHUP)
        os.close(call[1])
        os.waitpid(call[0], 0)
    call, online = None, False


while True:
    ready = select.select([0] + ([call[1]] if online else []), [], [], 0.1)[0]
    if ring:
        ring.pop()
        os.write(1, b'\r\nRING\r\n')
    if held and time.time() - quiet >= 1:
        held, online = None, False
        os.write(1, b'\r\nOK\r\n')
    if online and call[1] in ready:
        try:
            os.write(1, os.read(call[1], 4096))
        except OSError:
            hangup()
            os.write(1, b'\r\nNO CARRIER\r\n')
    if 0 not in ready:
        continue
    data = os.read(0, 4096)
    if not data:
        break
    if online:
        if not held and data == b'+++' and time.time() - quiet >= 1:
            held = data
        else:
            os.write(call[1], (held or b'') + data)
            held = None
        quiet = time.time()
        continue
    os.write(1, data)
    for c in data:
        if c != 13:
            line += bytes([c])
            continue
        at = line.upper().find(b'AT')
        if at >= 0:
            os.write(1, b'\r\n' + command(line[at:]) + b'\r\n')
        line = b''
