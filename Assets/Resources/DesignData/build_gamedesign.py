#!/usr/bin/env python3
"""Builds GameDesign.bytes, the design-data asset read by src/GameDesign.cs, from tables/*.csv.

Each table is one sheet, named <offset>_<design file>_<sheet>.csv; the offset is the absolute byte
position GameDesign.cs seeks to for that sheet. The first line names the columns in the order
GameDesign.cs reads them, each with its type: i32 (Int32), f32 (Single) or str (Int16 length then
ASCII chars). A sheet without columns has the header "(no columns)" and one "-" line per row.

A sheet is written as Int32 column count, Int32 row count, then its rows, little-endian. Bytes
between a sheet's end and the next offset are zero: each sheet seeks to its own offset, so they
are never read. Usage: python3 build_gamedesign.py  (Python 3 standard library only)

Keys read by src/DesignHelper.cs: unit keys are SOLDIER_CLASS names ('_' optional, so BOMBBAT is
BOMB_BAT); text keys are LANGUAGE_TEXT_ID strings (Summary.name/desc hold a unit's keys); unit
sheets, Main_Base, Main_Tower, Time_Upgrade are kingdom levels 1..3, Unlock and Group_Division
player levels 1..15; Daily_Reward.Day is "vip-day"; iap.id_store is the store id of a gem pack or
a tome (SHOP_ITEM_ID name in lower case), or treasure_xp, treasure_trophy, golden_avatar,
sticker_<STICKER_SET>; treasure chances are cumulative thresholds; "reduce"/"slow" amounts are
positive percents (DesignHelper makes them signed).
"""
import csv
import glob
import os
import struct
import sys

HERE = os.path.dirname(os.path.abspath(__file__))
NO_COLUMNS = ['(no columns)']


def encode(kind, text, where):
    if kind == 'i32':
        return struct.pack('<i', int(text))
    if kind == 'f32':
        return struct.pack('<f', float(text))
    if kind == 'str':
        data = text.encode('ascii')  # ReadChars counts chars: only ASCII keeps 1 byte per char
        return struct.pack('<h', len(data)) + data
    sys.exit('%s: unknown column type %r' % (where, kind))


def build_sheet(path):
    with open(path, newline='', encoding='ascii') as f:
        lines = [r for r in csv.reader(f) if r]
    header, rows = lines[0], lines[1:]
    columns = [] if header == NO_COLUMNS else [h.rsplit(':', 1) for h in header]
    name = os.path.basename(path)
    if not rows:
        sys.exit('%s: a sheet needs at least one row (UnLoad fails on an empty sheet)' % name)
    data = bytearray(struct.pack('<ii', len(columns), len(rows)))
    for n, row in enumerate(rows, 2):
        if columns and len(row) != len(columns):
            sys.exit('%s line %d: %d values for %d columns' % (name, n, len(row), len(columns)))
        for (column, kind), text in zip(columns, row):
            data += encode(kind, text, '%s line %d, %s' % (name, n, column))
    return data


def main():
    paths = sorted(glob.glob(os.path.join(HERE, 'tables', '*.csv')))
    sheets = [(int(os.path.basename(p).split('_', 1)[0]), p) for p in paths]
    out = bytearray()
    for i, (offset, path) in enumerate(sheets):
        if len(out) > offset:
            sys.exit('%s: previous sheet runs past offset %d' % (os.path.basename(path), offset))
        out += bytes(offset - len(out))
        out += build_sheet(path)
        if i + 1 < len(sheets) and len(out) > sheets[i + 1][0]:
            sys.exit('%s: %d bytes too long for its span' % (os.path.basename(path), len(out) - sheets[i + 1][0]))
    with open(os.path.join(HERE, 'GameDesign.bytes'), 'wb') as f:
        f.write(out)
    print('GameDesign.bytes: %d sheets, %d bytes' % (len(sheets), len(out)))


if __name__ == '__main__':
    main()
