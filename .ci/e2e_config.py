"""Puts one ADMA device (the stand-in's address) and one ACOM device into the CLI's ApplicationConfig.xml, with auto
load and auto recording on, and the serial number and alias in the file names."""
import sys
import xml.etree.ElementTree as ET

path = sys.argv[1]
tree = ET.parse(path)
root = tree.getroot()


def generic(parent, name, type_, value):
    ET.SubElement(parent, "GenericProperty", Name=name, Type=type_).text = value


for element in root.iter("GenericProperty"):
    if element.get("Name") in ("Enable auto recording", "Enable auto load device configurations"):
        element.text = "True"
for element in root.iter("ObjectProperty"):
    if element.get("Name") == "File Configuration":
        for switch in element:
            if switch.get("Name") in ("Serialnumber", "Alias"):
                switch.text = "True"
devices = next(e for e in root.iter("ListProperty") if e.get("Name") == "Devices")
for device_id, prefix in (("1", "ADMA"), ("2", "SelreBexACOM")):
    device = ET.SubElement(devices, "ObjectProperty", Name="", Type="ADMA")
    generic(device, "Default IP", "IP", "10.231.0.30")
    generic(device, "Device ID", "INT", device_id)
    generic(device, "Praefix", "STRING", prefix)
acom = ET.SubElement(device, "ObjectProperty", Name="ACOM Interface Settings", Type="ACOM Interface Settings")
for name, type_, value in (("Source IP", "IP", "10.231.0.30"), ("Source Port", "INT", "5001"), ("Destination IP", "IP", "10.231.0.1"),
                           ("Subnet", "IP", "255.255.255.0"), ("Destination Port", "INT", "3000")):
    generic(acom, name, type_, value)
tree.write(path, encoding="UTF-8", xml_declaration=True)
