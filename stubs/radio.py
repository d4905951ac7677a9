#!/usr/bin/env python3
"""Stand-in radio, not the real one: plays the radio on a pseudo-terminal for tests and tries.

    python3 stubs/radio.py PATH [--password TEXT] [--dump FILE]

Links a pseudo-terminal at PATH and answers the programming protocol (shared/design.md) from its
own memory: 1024-byte blocks, 0x00 until written, but for the password (block 0x0008 bytes 0..11,
the text 0xFF-padded) and the 40 boot picture blocks, which are kept apart. It prints a line per
frame. With --dump, each session's end writes the blocks a write reaches to FILE, in write order:
0x0008..0x000B, 0x0010..0x003F, 0x0358, then the picture.
"""
import argparse
import os
import pty
import signal
import sys
import tty

START = bytes([0x34, 0x52, 0x05, 0x10, 0x9B])
END = bytes([0x34, 0x52, 0x05, 0xEE, 0x79])
WRITE_BASE = {0x90: 0x0008, 0x91: 0x0010, 0x99: 0x0358}
DUMP_BLOCKS = list(range(0x0008, 0x000C)) + list(range(0x0010, 0x0040)) + [0x0358]


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("path")
    parser.add_argument("--password", default="")
    parser.add_argument("--dump")
    args = parser.parse_args()

    blocks, picture = {}, {}

    def block(table, addr):
        return table.setdefault(addr, bytearray(1024))

    password = args.password.encode("gbk")[:12]
    block(blocks, 0x0008)[0:12] = password + b"\xff" * (12 - len(password))

    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.lexists(args.path):
        os.remove(args.path)
    os.symlink(os.ttyname(slave), args.path)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    print("radio at", args.path, flush=True)

    buf, session = b"", False
    try:
        while True:
            buf += os.read(master, 4096)
            while buf:
                if buf[0] == 0x34:
                    if len(buf) < 5:
                        break
                    command, buf = buf[:5], buf[5:]
                    if command == START:
                        session = True
                        os.write(master, b"\x06")
                        print("start", flush=True)
                    elif command == END and session:
                        session = False
                        print("end", flush=True)
                        if args.dump:
                            with open(args.dump + ".tmp", "wb") as f:
                                for addr in DUMP_BLOCKS:
                                    f.write(block(blocks, addr))
                                for n in range(40):
                                    f.write(block(picture, n))
                            os.replace(args.dump + ".tmp", args.dump)
                elif session and buf[0] == 0x52:
                    if len(buf) < 4:
                        break
                    request, buf = buf[:4], buf[4:]
                    if sum(request[:3]) & 0xFF != request[3]:
                        print("read: bad sum", flush=True)
                        continue
                    addr = request[1] << 8 | request[2]
                    frame = request[:3] + bytes(block(blocks, addr))
                    os.write(master, frame + bytes([sum(frame) & 0xFF]))
                    print("read 0x%04x" % addr, flush=True)
                elif session and (buf[0] in WRITE_BASE or buf[0] == 0x9A):
                    if len(buf) < 1028:
                        break
                    frame, buf = buf[:1028], buf[1028:]
                    n = frame[1] << 8 | frame[2]
                    good = sum(frame[:1027]) & 0xFF == frame[1027]
                    if good and frame[0] == 0x9A:
                        block(picture, n)[:] = frame[3:1027]
                    elif good:
                        block(blocks, WRITE_BASE[frame[0]] + n)[:] = frame[3:1027]
                    os.write(master, b"\x06" if good else b"\x15")
                    print("write 0x%02x 0x%04x%s" % (frame[0], n, "" if good else " bad sum"), flush=True)
                else:
                    buf = buf[1:]
    finally:
        if os.path.islink(args.path):
            os.remove(args.path)


if __name__ == "__main__":
    main()
