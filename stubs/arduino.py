#!/usr/bin/env python3
"""Stand-in for the Arduino Mega 2560 with an AT89C2051 in its socket: a plain replacement of the
device, not the real firmware. It offers a pseudo-terminal, linked at the path given on the command
line (such as /dev/ttyACM0), answers each command of the programmer's protocol, and keeps the chip's
2048 bytes of flash and its lock bits while it runs. Each response goes out as a length byte and
then the packet. Usage: python3 stubs/arduino.py /dev/ttyACM0"""
import os, pty, sys, tty

FLASH_SIZE = 2048
CHUNK = 16
flash = bytearray(b"\xff" * FLASH_SIZE)
lock1 = lock2 = False
counter = 0

master, slave = pty.openpty()
tty.setraw(slave)
link = sys.argv[1]
if os.path.islink(link):
    os.remove(link)
os.symlink(os.ttyname(slave), link)


def read(count):
    data = b""
    while len(data) < count:
        data += os.read(master, count - len(data))
    return data


def answer(command):
    global counter, flash, lock1, lock2
    if command == 0x11:
        return bytes([0x11, 0x1E, 0x21])
    if command == 0x14:
        counter = 0
        return bytes([0x14])
    if command == 0x12:
        data = flash[counter:counter + CHUNK]
        if lock2:
            data = b"\xff" * len(data)
        packet = bytes([0x12, counter >> 8, counter & 0xFF, len(data)]) + data
        counter += len(data)
        return packet
    if command == 0x21:
        data = read(read(1)[0])
        if not lock1:
            flash[counter:counter + len(data)] = data
        counter += len(data)
        return bytes([0x21, counter >> 8, counter & 0xFF])
    if command == 0x16:
        flash = bytearray(b"\xff" * FLASH_SIZE)
        lock1 = lock2 = False
        return bytes([0x16])
    if command == 0x17:
        lock1 = True
        return bytes([0x17])
    if command == 0x18:
        lock2 = True
        return bytes([0x18])
    if command == 0x13:
        return bytes([0x13])
    return bytes([0xFF, command])


while True:
    packet = answer(read(1)[0])
    os.write(master, bytes([len(packet)]) + packet)
