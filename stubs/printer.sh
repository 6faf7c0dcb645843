#!/usr/bin/env bash
# Printer stand-in: starts a CUPS server with the cups-pdf queue "PDF" as the default printer,
# so that Mono's printing finds one printer; printed pages land as PDF files in $HOME/PDF/.
# Needs root and the Debian packages cups and printer-driver-cups-pdf. Safe to run twice.
# lpstat -r exits 0 either way: its text tells whether the scheduler runs.
running() { lpstat -r 2>/dev/null | grep -q "scheduler is running"; }
if ! running; then
  setsid /usr/sbin/cupsd -f >/dev/null 2>&1 &
  for i in $(seq 1 150); do running && break; sleep 0.2; done
fi
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
lpstat -d
