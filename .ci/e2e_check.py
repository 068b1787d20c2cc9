"""Checks what the CLI recorded from the ADMA stand-in: one line per job, then "e2e: N passed, M failed"."""
import glob
import os
import struct
import sys

data, gsci, exited = sys.argv[1], sys.argv[2], sys.argv[3]
SERIAL, ALIAS = "27-230", "StandIn"
results = []


def check(job, test):
    try:
        ok, why = test()
    except Exception as e:  # a missing file or an unreadable value fails the job
        ok, why = False, f"{type(e).__name__}: {e}"
    results.append(ok)
    print(f"{'PASS' if ok else 'FAIL'} {job}: {why}")


def one(pattern):
    files = glob.glob(os.path.join(data, "**", pattern), recursive=True)
    if len(files) != 1:
        raise FileNotFoundError(f"{len(files)} files match {pattern}")
    return files[0]


def ascii_table(path):
    lines = open(path, encoding="utf-8").read().split("\n")
    start = lines.index("Data:")
    names = lines[start + 1].split(",")
    rows = [line.split(",") for line in lines[start + 3:] if line]
    return lines[:start], names, rows, lines[-1] == ""


def column(names, rows, name):
    return [float(row[names.index(name)]) for row in rows]


def settings_applied():
    log = open(os.path.join(data, "Log.txt"), encoding="utf-8").read()
    named = [f for f in glob.glob(os.path.join(data, "**", "*"), recursive=True) if SERIAL in f and ALIAS in os.path.basename(f)]
    return f"[SN: {SERIAL}]" in log and len(named) > 5, f"{len(named)} files named with {SERIAL} and {ALIAS}"


def admanet_values():
    header, names, rows, _ = ascii_table(one(f"*{ALIAS}*_ADMAnet.gsda"))
    times = column(names, rows, "INS_Time_msec")
    speeds = column(names, rows, "INS_Vel_Hor_X")
    lat = column(names, rows, "INS_Lat_Abs")
    ok = (f"SN: {SERIAL}" in header and f"Alias: {ALIAS}" in header and len(rows) > 1000
          and all(b - a == 10 for a, b in zip(times, times[1:]))
          and 0 <= min(speeds) < 1 and 27 < max(speeds) < 28.5 and all(48.7 < v < 48.9 for v in lat))
    return ok, f"{len(rows)} samples, INS time every 10 ms, speed {min(speeds):.2f}..{max(speeds):.2f} m/s, latitude {lat[0]:.4f}"


def acom_values():
    header, names, rows, _ = ascii_table(one("*_ACOM.gsda"))
    lat = column(names, rows, "Latitude")
    times = column(names, rows, "Time")
    steps = [b - a for a, b in zip(times, times[1:])]
    ok = ("Data format: ACOM Data" in header and len(rows) > 1000 and all(0.850 < v < 0.853 for v in lat)
          and all(step == 10 or step < 0 for step in steps))
    return ok, f"{len(rows)} samples, time every 10 ms (of the minute), latitude {lat[0]:.5f} rad"


def binary_packets():
    raw = open(one(f"*{ALIAS}*_ADMA.gsdb"), "rb").read()
    count = raw.count(b"GBIN")
    return count > 1000, f"{len(raw)} bytes, {count} GBIN packets (besides the add-on packets without that header)"


def gnss_logs():
    raw = open(one(f"*{ALIAS}*.gps"), "rb").read()
    logs, at = 0, 0
    while at < len(raw):
        if raw[at:at + 3] != b"\xaa\x44\x12":
            return False, f"no log at byte {at}"
        length = raw[at + 3] + struct.unpack_from("<H", raw, at + 8)[0]
        crc = 0
        for byte in raw[at:at + length]:
            crc ^= byte
            for _ in range(8):
                crc = (crc >> 1) ^ 0xEDB88320 if crc & 1 else crc >> 1
        if crc != struct.unpack_from("<I", raw, at + length)[0]:
            return False, f"bad CRC at byte {at}"
        logs, at = logs + 1, at + length + 4
    return logs >= 20, f"{logs} complete logs with valid CRCs"


def braking_result():
    lines = open(one(f"*{ALIAS}*_BrakingTable.csv"), encoding="utf-8").read().splitlines()
    names, rows = lines[0].split(";"), [line.split(";") for line in lines[2:]]
    distances = [float(row[names.index("Ext Trig Main Braking Distance")]) for row in rows]
    ok = rows and all(abs(d - 42.87) < 0.05 for d in distances) and all(row[names.index("Quality")] == "AutoGood" for row in rows)
    return ok, f"{len(rows)} braking results, distances {distances}"


def configuration_text():
    return open(one(f"*{ALIAS}*.gsci"), "rb").read() == open(gsci, "rb").read(), "the extracted .gsci equals the stand-in's settings"


def device_log():
    text = open(one(f"*{ALIAS}*_DeviceLog.txt"), encoding="utf-8").read()
    wanted = ["Start recording", "Braking occured", "Stop recording", "Record duration"]
    return all(w in text for w in wanted), f"holds {', '.join(w for w in wanted if w in text)}"


def files_closed():
    complete = all(ascii_table(f)[3] for f in glob.glob(os.path.join(data, "**", "*.gsda"), recursive=True))
    return exited == "0" and complete, f"the CLI exited with {exited}; every .gsda ends with a whole line"


check("J5 settings from the stand-in applied", settings_applied)
check("J7 ADMAnet samples in the .gsda", admanet_values)
check("J9 ACOM samples in the .gsda", acom_values)
check("J12 binary packets in the .gsdb", binary_packets)
check("J10 GNSS logs in the .gps", gnss_logs)
check("J8 braking result in the braking table", braking_result)
check("J11 configuration text in the .gsci", configuration_text)
check("J12 run messages in the DeviceLog", device_log)
check("J15 files closed and complete after the CLI exits", files_closed)
print(f"e2e: {sum(results)} passed, {len(results) - sum(results)} failed")
sys.exit(0 if all(results) else 1)
