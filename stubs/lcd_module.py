#!/usr/bin/env python3
"""Stand-in for the serial LCD module (a device, not rebuilt here).

It makes a pty, links its other end at a port name the program lists (default /dev/ttyUSB0),
prints that name, and answers the program's FELP frames as the program's code asks:
baud handshake (14/15), LCD info (20/21), image upload (33/34/35, kept in --image), typed
commands and page/text frames (127/36/37, logged), firmware (30/31/32, kept in --firmware)
and files (7/4/6/3/2/1/5/8) over the folder --drive, which plays the module's drive "0:".
Frame: 'F' 'E' 'L' 'P' 0 TYPE LEN PAYLOAD CRC_LO CRC_HI, CRC as lplib.crc16_compute from 10.
The host reads everything waiting as one frame, so two replies never go out within GAP
seconds of each other unless the host has sent a frame in between.
"""
import argparse
import fcntl
import os
import pty
import select
import signal
import struct
import sys
import time
import tty

GAP = 0.25
TIOCGPTPEER = 0x5441


def crc16(data, crc=10):
    crc = crc or 0xFFFF
    for b in data:
        crc = (crc >> 8) | ((crc & 0xFF) << 8)
        crc ^= b
        crc ^= (crc & 0xFF) >> 4
        crc ^= (crc << 12) & 0xFFFF
        crc ^= (crc & 0xFF) << 5
    return crc


def frame(kind, payload=b''):
    body = b'FELP\x00' + bytes([kind, len(payload)]) + bytes(payload)
    return body + struct.pack('<H', crc16(body))


def log(text):
    print(text, flush=True)


class Module:
    def __init__(self, args):
        self.args = args
        self.queue = []          # frames waiting to go out
        self.last_tx = 0.0
        self.rx_since_tx = True
        self.rate_index = None   # while set, 15 [index] repeats until the host's 15
        self.next_15 = 0.0
        self.blobs = {30: None, 33: None}   # transfer under way: (size, bytes so far)
        self.upload = None       # file being written through 6/3/2
        self.download = None     # file being read through 1/5

    def send(self, kind, payload=b''):
        out = frame(kind, payload)
        if kind == self.args.bad_crc:
            # Line noise on this one reply: only the CRC's high byte is wrong.
            out, self.args.bad_crc = out[:-1] + bytes([out[-1] ^ 0xFF]), None
        self.queue.append(out)

    def path(self, name):
        name = name.decode('latin-1').rstrip('\0')
        name = name[2:] if name.startswith('0:') else name
        return os.path.join(self.args.drive, name.lstrip('/'))

    def handle(self, kind, p):
        a = self.args
        if kind == 14:
            self.send(14, b'\x00')
            self.rate_index, self.next_15 = p[0], 0.0
            log('rate index %d' % p[0])
        elif kind == 15:
            self.rate_index = None
            self.queue = [q for q in self.queue if q[5] != 15]
            log('handshake %s' % ('done' if p[:1] == b'\x00' else 'refused'))
        elif kind == 20:
            self.send(20, b'\x00')
            self.send(21, struct.pack('<HHBBBBH', a.width, a.height, 5, 6, 5, 1, a.flash))
        elif kind == 21:
            pass
        elif 30 <= kind <= 35:
            # 30/31/32 carry a firmware and 33/34/35 a project image: size, packets, end.
            start = kind // 3 * 3
            blob = self.blobs[start]
            path, what = (a.firmware, 'firmware') if start == 30 else (a.image, 'image')
            if kind == start:
                # The host repeats 30 every tick until its first answer; only the first starts a transfer.
                if not (blob and not blob[1]):
                    self.blobs[start] = (struct.unpack('<I', p[:4])[0], bytearray())
                    self.send(kind, b'\x00')
            elif blob and kind == start + 1:
                blob[1].extend(p)
                self.send(kind, b'\x00')
            elif blob:
                with open(path, 'wb') as f:
                    f.write(blob[1])
                log('%s %d of %d bytes -> %s' % (what, len(blob[1]), blob[0], path))
                self.blobs[start] = None
        elif kind == 127:
            log('cmd %s' % p.rstrip(b'\0').decode('latin-1'))
        elif kind == 36:
            log('page %s' % p[1:1 + p[0]].decode('latin-1'))
        elif kind == 37:
            page = p[1:1 + p[0]]
            obj = p[2 + p[0]:2 + p[0] + p[1 + p[0]]]
            i = 2 + p[0] + p[1 + p[0]]
            log('text %s.%s=%s' % (page.decode('latin-1'), obj.decode('latin-1'), p[i + 1:i + 1 + p[i]].decode('latin-1')))
        elif kind == 7:
            used = sum(os.path.getsize(os.path.join(d, f)) for d, _, fs in os.walk(a.drive) for f in fs)
            total = a.card * 2048
            self.send(7, struct.pack('<BII', 0, total, max(0, total - (used + 511) // 512)))
        elif kind == 4:
            for d, _, fs in sorted(os.walk(a.drive)):
                for f in sorted(fs):
                    rel = os.path.relpath(os.path.join(d, f), a.drive).replace(os.sep, '/')
                    self.send(4, ('0:/' + rel).encode('latin-1'))
        elif kind == 6:
            try:
                os.makedirs(os.path.dirname(self.path(p)), exist_ok=True)
                self.upload = (self.path(p), open(self.path(p), 'wb'))
                self.send(6, b'\x00')
            except OSError:
                self.send(6, b'\x01')
        elif kind == 3 and self.upload:
            self.upload[1].write(p)
            self.send(3, b'\x00')
        elif kind == 2 and self.upload:
            self.upload[1].close()
            size = os.path.getsize(self.upload[0])
            log('stored %s, %d bytes' % (self.upload[0], size))
            self.send(2, struct.pack('<BI', 0, size))
            self.upload = None
        elif kind == 1:
            try:
                self.download = open(self.path(p), 'rb')
                self.send(1, struct.pack('<BI', 0, os.path.getsize(self.path(p))))
            except OSError:
                self.send(1, b'\x01')
        elif kind == 5 and self.download:
            chunk = self.download.read(240)
            self.send(5, chunk)
            if len(chunk) < 240:
                self.download.close()
                self.download = None
        elif kind == 8:
            try:
                os.remove(self.path(p))
                log('deleted %s' % self.path(p))
                self.send(8, b'\x00')
            except OSError:
                self.send(8, b'\x01')
        else:
            log('frame %d ignored' % kind)

    def feed(self, buf):
        """Takes every whole frame with a good CRC from buf; other bytes are dropped."""
        while True:
            start = buf.find(b'FELP')
            if start < 0:
                del buf[:max(0, len(buf) - 3)]
                return
            del buf[:start]
            if len(buf) < 9 or len(buf) < 9 + buf[6]:
                return
            n = 9 + buf[6]
            if crc16(buf[:n - 2]) != struct.unpack('<H', buf[n - 2:n])[0]:
                del buf[:1]
                continue
            kind, payload = buf[5], bytes(buf[7:n - 2])
            del buf[:n]
            self.rx_since_tx = True
            self.handle(kind, payload)

    def due(self, now):
        if self.rate_index is not None and now >= self.next_15:
            self.send(15, bytes([self.rate_index]))
            self.next_15 = now + 0.5
        if self.queue and (self.rx_since_tx or now >= self.last_tx + GAP):
            return self.queue.pop(0)
        return None


def main():
    ap = argparse.ArgumentParser(description='Stand-in for the serial LCD module on a pty.')
    ap.add_argument('--port', default='/dev/ttyUSB0', help='link made to the pty; pick this port in the program')
    ap.add_argument('--width', type=int, default=480)
    ap.add_argument('--height', type=int, default=272)
    ap.add_argument('--flash', type=int, default=128, help='flash size in megabits')
    ap.add_argument('--card', type=int, default=64, help='drive size in MiB')
    ap.add_argument('--drive', default='lcd_drive', help='folder that plays the drive 0:')
    ap.add_argument('--image', default='lcd_image.bin', help='where an uploaded project image is kept')
    ap.add_argument('--firmware', default='lcd_firmware.bin', help='where an uploaded firmware is kept')
    ap.add_argument('--bad-crc', type=int, help='send the first reply of this frame type with its CRC high byte wrong')
    args = ap.parse_args()
    os.makedirs(args.drive, exist_ok=True)

    master, other = pty.openpty()
    # The peer of this very master: where two devpts are mounted, the slave's name can lead elsewhere.
    slave = fcntl.ioctl(master, TIOCGPTPEER, os.O_RDWR | os.O_NOCTTY)
    os.close(other)
    tty.setraw(slave)          # kept open, so the program can close and reopen the port
    if os.path.islink(args.port):
        os.remove(args.port)
    os.symlink('/proc/%d/fd/%d' % (os.getpid(), slave), args.port)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    log('LCD module stand-in on %s (%dx%d, %d Mbit flash)' % (args.port, args.width, args.height, args.flash))
    module, buf = Module(args), bytearray()
    try:
        while True:
            if select.select([master], [], [], 0.01)[0]:
                buf.extend(os.read(master, 4096))
                module.feed(buf)
            out = module.due(time.monotonic())
            if out:
                os.write(master, out)
                module.last_tx, module.rx_since_tx = time.monotonic(), False
    finally:
        os.remove(args.port)


if __name__ == '__main__':
    main()
