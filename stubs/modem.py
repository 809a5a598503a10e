#!/usr/bin/env python3
# Stand-in for the Iridium modem (a device) on COM2, on socat's far end: AT commands with echo,
# +CSQ, +CREG, +CBST, an SBD buffer (+SBDWT fills it, +SBDIX sends it to sbd-sent.txt in the
# working folder, +SBDD clears it), ATD joins a call to a new login.sh on a pty, '+++' between guard
# times returns to commands, ATH hangs up, and SIGUSR1 rings as an incoming call.
import os, pty, re, select, signal, termios, time

GUARD = 1.0
here = os.path.dirname(os.path.abspath(__file__))
state = {'ring': False}
signal.signal(signal.SIGUSR1, lambda *_: state.update(ring=True))
mo, momsn, line, call, online, held, quiet = b'', 0, b'', None, False, None, time.time()


def out(data):
    os.write(1, data)


def command(cmd):
    global mo, momsn, call, online
    at = cmd.upper()
    if at in (b'AT', b'ATE1') or at.startswith(b'AT+CBST='):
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
    if re.fullmatch(rb'ATD[TP]?\+?[0-9]+', at) and call is None:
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
    fds = [0] + ([call[1]] if online else [])
    ready = select.select(fds, [], [], 0.1)[0]
    if state['ring']:
        state['ring'] = False
        out(b'\r\nRING\r\n')
    if held and time.time() - quiet >= GUARD:
        held, online = None, False
        out(b'\r\nOK\r\n')
    if online and call[1] in ready:
        try:
            out(os.read(call[1], 4096))
        except OSError:
            hangup()
            out(b'\r\nNO CARRIER\r\n')
    if 0 not in ready:
        continue
    data = os.read(0, 4096)
    if not data:
        break
    if online:
        if held is None and data == b'+++' and time.time() - quiet >= GUARD:
            held = data
        else:
            os.write(call[1], (held or b'') + data)
            held = None
        quiet = time.time()
        continue
    out(data)
    for c in data:
        if c != 13:
            line += bytes([c])
            continue
        at = line.upper().find(b'AT')
        if at >= 0:
            out(b'\r\n' + command(line[at:]) + b'\r\n')
        line = b''
