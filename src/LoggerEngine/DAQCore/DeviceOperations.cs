/*
 * Keeps the logger's device list. It creates devices with a free default address, looks them up by
 * ID or type, and removes them only while no recording runs. It also rebuilds them from a stored
 * configuration tree. Adding and removing raise DeviceAdded and DeviceRemoved so that listeners
 * can follow the list. RemoveDevice needs the recorder reference, which is set by the constructor
 * or replaced through SetRecorderOperations. Dispose disposes every device still held in the list.
 */
using SelreBex;
using SelreBex.SoftwareConfiguration;
using SelreBex.SoftwareConfiguration.Items;
using LoggerEngine.DAQCore.Devices;
using LoggerEngine.DAQCore.Devices.ADMA;
using System.Net;

namespace LoggerEngine.DAQCore
{
    public class DeviceOperations : IDisposable
    {
        private readonly MainOperations _mainOps;
        private RecorderOperations _daqRecordOperations;

        /// <summary>
        /// The attribute publishes the list under the name "Devices", and SetObjectProperties reads
        /// the same name back when loading.
        /// </summary>
        [ListProperty("Devices", PropertyDataType.OBJECT, false)]
        private List<Device> _devices = new List<Device>();

        /// <summary>
        /// Starting with an empty handler lets OnDeviceRemoved call Invoke without checking for
        /// null subscribers.
        /// </summary>
        public event EventHandler<DeviceRemovedEventArgs> DeviceRemoved = (c, d) => { };

        public event EventHandler<DeviceAddedEventArgs> DeviceAdded = (c, d) => { };

        /// <summary>
        /// True when every AdmaDevice has a counter on each of the four links and at least one of
        /// those counters is above zero. Other device types are skipped, so an empty list or a list
        /// with no AdmaDevice also gives true.
        /// </summary>
        public bool AllDevicesReceivingData
        {
            get
            {
                foreach (var dev in GetDevices())
                {
                    if (dev is AdmaDevice adma)
                    {
                        bool receiving = false;
                        foreach (var linkID in new[] { ADMADataLinkID.ADMAnet, ADMADataLinkID.AddOnBraking, ADMADataLinkID.ACOM, ADMADataLinkID.TargetData })
                        {
                            var packageCounter = adma.GeneralReceivingState.GetPackageCounter(linkID, 0);

                            // A missing counter on any link fails the whole check at once, even if
                            // an earlier link already counted packages.
                            if (packageCounter == null) return false;

                            if (packageCounter.PackageCount > 0) receiving = true;
                        }
                        if (!receiving) return false;
                    }
                }
                return true;
            }
        }

        public int DeviceCount => _devices.Count;

        /// <summary>
        /// Erstellt und Initialisiert das DeviceOpertations Objekt.
        /// </summary>
        /// <param name="mainOps">Übergeordnetes MainOperations Objekt.</param>
        internal DeviceOperations(MainOperations mainOps, DAQOperations daqOps)
        {
            _mainOps = mainOps;
            _daqRecordOperations = daqOps.RecorderOperations;

        }

        /// <summary>
        /// Fügt ein neues Gerät hinzu.
        /// </summary>
        /// <param name="deviceType">Typ des Geräts.</param>
        /// <returns>Das erstellte Gerät.</returns>
        public Device AddDevice(DeviceType deviceType = DeviceType.ADMA)
        {
            Device device = null;
            switch (deviceType)
            {
                case DeviceType.ADMA:
                    var defIP = GetNextDefaultIP(DeviceType.ADMA);
                    if (defIP == null)
                    {
                        // When no free address is left in the default range, the device still gets
                        // created, but with 0.0.0.0.
                        defIP = IPAddress.Parse("0.0.0.0");
                    }
                    device = new AdmaDevice(_mainOps, defIP);
                    // The prefix uses the ID the device holds after construction, e.g. ID 2 gives
                    // "ADMA 2".
                    device.Präfix = $"ADMA {device.ID}";
                    _devices.Add(device);
                    break;
                case DeviceType.GNSS:
                    break;
            }
            OnDeviceAdded(device);
            return device;
        }

        /// <summary>
        /// Entfernt ein existierendes Gerät.
        /// </summary>
        /// <param name="device">Das zu entfernende Gerät.</param>
        /// <returns>Gibt an, ob das Gerät erfolgreich entfernt wurde.</returns>
        public bool RemoveDevice(Device device)
        {
            // The event is raised before the device leaves the list, so handlers still find it
            // there. The device is disposed last. Removal is refused while the recorder reports
            // Recording.
            if (_devices.Contains(device) && !_daqRecordOperations.Recording)
            {
                OnDeviceRemoved(device);
                _devices.Remove(device);
                device.Dispose();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gibt alle ADMA Geräte zurück.
        /// </summary>
        /// <returns>Liste der ADMA Geräte.</returns>
        public List<AdmaDevice> GetADMADevices()
        {
            var list = GetDevices();
            var admalist = new List<AdmaDevice>();
            foreach (Device d in list)
            {
                // Filtering goes by the DeviceType property, not the runtime type, so the cast
                // relies on the two agreeing.
                if (d.DeviceType == DeviceType.ADMA)
                {
                    admalist.Add((AdmaDevice)d);
                }
            }
            return admalist;
        }

        public AdmaDevice GetADMADevice(int id)
        {
            var d = GetDevice(id);
            if (d == null) return null;
            if (d.DeviceType == DeviceType.ADMA)
            {
                return (AdmaDevice)d;
            }
            return null;
        }

        public List<Device> GetDevices()
        {
            // Callers get a new list and can sort or change it without touching the stored one;
            // GetNextID sorts it.
            return _devices.AsEnumerable().ToList();
        }

        public Device GetDevice(int id)
        {
            // When IDs repeat, the device added first wins.
            var result = _devices.FindAll(d => d.ID == id);
            if (result == null || result.Count == 0)
            {
                return null;
            }
            return result[0];
        }

        internal IPAddress GetNextDefaultIP(DeviceType deviceType = DeviceType.ADMA)
        {
            if (deviceType == DeviceType.ADMA)
            {
                return GetNextADMADefaultIP();
            }
            return null;
        }

        /// <summary>
        /// Returns the lowest positive ID not in use by scanning the IDs in sorted order. For IDs
        /// 1, 2, 4, the counter goes 1 to 2 to 3, then meets 4 and stops, giving 3. For IDs 1, 2, 3
        /// it gives 4, and for no devices it gives 1. Repeated or non-positive IDs match neither
        /// branch and are passed over.
        /// </summary>
        internal int GetNextID()
        {
            var devices = GetDevices();
            devices.Sort((obj1, obj2) => obj1.ID.CompareTo(obj2.ID));
            var i = 1;
            for (int c = 0; c < devices.Count; c++)
            {
                var dev = devices[c];
                if (dev.ID == i)
                {
                    i++;
                    continue;
                }
                else if (dev.ID > i)
                {
                    break;
                }
            }
            return i;
        }

        internal bool IsIDUsed(int id)
        {
            return GetDevices().Exists(obj => obj.ID == id);
        }

        internal void SetRecorderOperations(RecorderOperations recOperations)
        {
            _daqRecordOperations = recOperations;
        }

        /// <summary>
        /// Candidates are tried in the order .30, .130, .131 and so on up to .254. For example, if
        /// .30 and .130 are taken, the result is 192.168.88.131. The result is null once the last
        /// octet reaches 255.
        /// </summary>
        private IPAddress GetNextADMADefaultIP()
        {
            // 192.168.88.30
            var defaultStartAddress = IPAddress.Parse("192.168.88.30");

            // An empty list of any device type means nothing can collide, so the start address is
            // returned without checking.
            if (DeviceCount == 0) return defaultStartAddress;

            var deviceIPs = GetADMADevices().Select(dev => dev.DefaultIP).ToList();

            var addr = defaultStartAddress.GetAddressBytes();

            while (addr[3] < 255)
            {
                var newAddress = new IPAddress(addr);

                // Contains compares addresses by value, so the candidate only needs to match a
                // device's DefaultIP, not be the same object.
                if (deviceIPs.Contains(newAddress))
                {
                    if (addr[3] == 30) addr[3] = 130;
                    else addr[3]++;
                    continue;
                }

                return newAddress;
            }

            return null;
        }

        protected void OnDeviceAdded(Device device)
        {
            DeviceAdded.Invoke(this, new DeviceAddedEventArgs(device));
        }

        protected void OnDeviceRemoved(Device device)
        {
            DeviceRemoved.Invoke(this, new DeviceRemovedEventArgs(device));
        }

        /// <summary>
        /// Each object entry creates its device through AddDevice, so DeviceAdded fires and a
        /// default address is assigned before the stored values are applied. Existing devices are
        /// kept and the loaded ones are appended. Entries that are not ObjectProperty are skipped.
        /// </summary>
        public void SetObjectProperties(ObjectProperty objectProperty, Version configVersion)
        {
            ListProperty devProp = (ListProperty)PropertyHelper.GetProperty(objectProperty, "Devices");

            // SUB Properties on DEviceProperty
            devProp.GetSubProperties();

            foreach (var deviceEntry in devProp.GetSubProperties())
            {
                if (deviceEntry is ObjectProperty deviceNode)
                {
                    switch (deviceNode.ObjectType)
                    {
                        case "ADMA":
                            var new_ADMA = AddDevice(DeviceType.ADMA);

                            new_ADMA.SetObjectProperties(deviceNode, configVersion);

                            break;
                        case "GNSS":
                            var new_GNSS = AddDevice(DeviceType.GNSS);

                            new_GNSS.SetObjectProperties(deviceNode, configVersion);
                            break;
                        default:
                            {
                                // Devices created from earlier entries stay in the list when an
                                // unknown type stops the load.
                                throw new ArgumentException("Devicetype unknown");
                            }
                    }
                }
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Makes repeated Dispose calls do nothing after the first.
        /// </summary>
        private bool disposedValue = false; // So findet er überflüssige Aufrufe

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Devices are disposed only when called with true, as the public Dispose does.
                if (disposing)
                {
                    foreach (var device in _devices)
                    {
                        device.Dispose();
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie oben in Dispose(bool disposing) Bereinigungscode ein.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
