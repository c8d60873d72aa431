#!/usr/bin/python3
"""Makes <out>/<name>.xls from the tabs in <out>/src/<name>/, for each <name>. <out> is the
folder given, or data/ when none is.

Each tab is a CSV file named <order>_<sheet>.csv; the sheets go into the workbook in that order.
A cell that reads as a number is written as a number, TRUE and FALSE as booleans, an empty cell
is left empty, and anything else is text. Needs Debian's python3-xlwt:
    apt-get install python3-xlwt && /usr/bin/python3 data/make_xls.py [tests/Engine.Tests/data]
"""
import csv, os, sys, xlwt

here = sys.argv[1] if len(sys.argv) > 1 else os.path.dirname(os.path.abspath(__file__))
for book in sorted(os.listdir(os.path.join(here, "src"))):
    folder = os.path.join(here, "src", book)
    wb = xlwt.Workbook()
    for tab in sorted(os.listdir(folder), key=lambda f: int(f.split("_", 1)[0])):
        ws = wb.add_sheet(tab.split("_", 1)[1][:-len(".csv")])
        with open(os.path.join(folder, tab), newline="") as f:
            for r, row in enumerate(csv.reader(f)):
                for c, cell in enumerate(row):
                    if cell == "":
                        continue
                    if cell in ("TRUE", "FALSE"):
                        ws.write(r, c, cell == "TRUE")
                        continue
                    try:
                        ws.write(r, c, float(cell))
                    except ValueError:
                        ws.write(r, c, cell)
    wb.save(os.path.join(here, book + ".xls"))
