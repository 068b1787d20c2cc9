/*
 * Builds and owns the data-acquisition objects: the constructor picks a braking sound module and a
 * receiving module for the platform, then InitNewProject creates a linked pair of DeviceOperations
 * and RecorderOperations. The class is also a configuration root node. ManuallyCreateRootProperty
 * turns the current state into a RootProperty tree. Once SetConfigurationOperations has subscribed
 * to ConfigurationLoaded, a loaded tree is written back. Both directions switch on the application
 * type: EthernetLogger uses a hand-built flat tree for a single ADMA device, while the two ADMA
 * data logger types hand the work to the operations objects' own serialization and first start a
 * fresh project. Dispose stops any running recording and then disposes both operations objects.
 */
using SelreBex;
using SelreBex.Logging;
using SelreBex.SoftwareConfiguration;
using SelreBex.SoftwareConfiguration.Attributes;
using SelreBex.SoftwareConfiguration.Interfaces;
using SelreBex.SoftwareConfiguration.Items;
using LoggerEngine.DAQCore.DataReceiving;
using LoggerEngine.DAQCore.DataWriting.ADMA;
using LoggerEngine.DAQCore.Devices;
using LoggerEngine.DAQCore.Devices.ADMA;
using System.Net;
using System.Runtime.InteropServices;

namespace LoggerEngine.DAQCore
{
    /// <summary>
    /// Main operations class for data acquisition.
    /// </summary>
    [RootNode("Project Configuration", "1.0.4.0")]
    public class DAQOperations : IDisposable, IManuallyCreateRootProperty
    {
        /// <summary>
        /// Set by Dispose(bool) so that the teardown runs only once, however many times Dispose is
        /// called.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Shared application context. It is passed to every operations object created here and
        /// read for the operating system, application type and default data folder.
        /// </summary>
        private readonly MainOperations _mainOperations;
        /// <summary>
        /// Stays null until SetConfigurationOperations is called. The load handler dereferences it,
        /// but that handler can only be reached after that call.
        /// </summary>
        private ConfigurationOperations _configurationOperations;

        /// <summary>
        /// Chosen once in the constructor and never replaced; InitNewProject does not touch it.
        /// </summary>
        internal ReceivingModuleOperations ReceivingModuleOperations { get; private set; }

        /// <summary>
        /// Gets or sets the device operations.
        /// </summary>
        [ObjectProperty("Device Operations")]
        public DeviceOperations DeviceOperations { get; private set; }
        /// <summary>
        /// Gets or sets the recorder operations.
        /// </summary>
        [ObjectProperty("Recorder Operations")]
        public RecorderOperations RecorderOperations { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DAQOperations"/> class.
        /// </summary>
        internal DAQOperations(MainOperations mainOperations)
        {
            // Must be stored before InitNewProject runs, because the new DeviceOperations and
            // RecorderOperations receive this reference.
            _mainOperations = mainOperations;

            // AddOnBrakingSoundModule is a static member of AdmaDevice, so this assignment
            // replaces the module seen by every ADMA device. This branch follows the configured
            // environment value, while the receiver choice below follows runtime detection.
            if (_mainOperations.Enviroment.OperatingSystem == OSType.WINDOWS)
            {
                AdmaDevice.AddOnBrakingSoundModule = new AddOnBrakingSoundModule(_mainOperations);
            }
            else
            {
                // Any OSType other than WINDOWS gets the dummy module, which the tree builders and
                // loaders below still read from and write to.
                AdmaDevice.AddOnBrakingSoundModule = new AddOnBrakingSoundModuleDummy();
            }

            // Any platform other than Windows or Linux throws here, so construction fails before
            // any project exists.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                ReceivingModuleOperations = new ReceivingModuleOperationsWindows(mainOperations);
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                ReceivingModuleOperations = new ReceivingModuleOperationsLinux(mainOperations);
            }
            else
            {
                // Thrown before InitNewProject, so DeviceOperations and RecorderOperations stay
                // null on unsupported platforms.
                throw new PlatformNotSupportedException();
            }

            // Creates the first project. The old instances checked inside are null at this point,
            // so nothing is disposed.
            InitNewProject();
        }
        /// <summary>
        /// Init new Project with new DeviceOperations and RecorderOperations
        /// </summary>
        public void InitNewProject()
        {
            //Prüfu standard Operations auf dispose, falls neue Operations initalisiert werden.
            if (RecorderOperations != null && RecorderOperations.Recording)
            {
                // The method returns with no exception or return value. Callers that need a fresh
                // project must stop recording first, as both ADMA data logger loaders do.
                MessageLogger.Log(string.Empty, "Can't init new project while recording.", MessageType.Error);
                return;
            }

            // Old instances are disposed before being replaced. On the first call from the
            // constructor both are null, and the null-conditional calls skip them.
            DeviceOperations?.Dispose();
            RecorderOperations?.Dispose();

            DeviceOperations = new DeviceOperations(_mainOperations, this);
            // Both objects receive this instance as their owner, so they belong to this
            // DAQOperations from here on.
            RecorderOperations = new RecorderOperations(_mainOperations, this);

            // Hands the device operations the recorder that was just created. This has to follow
            // both constructions, or the device side would keep the disposed recorder or null.
            DeviceOperations.SetRecorderOperations(RecorderOperations);
        }

        /// <summary>
        /// Only managed work is done, and only when disposing is true. A call with false just marks
        /// the object disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Recording is stopped before either object is disposed, so the recorder is
                    // idle when its own Dispose runs.
                    if (RecorderOperations.Recording)
                    {
                        RecorderOperations.StopRecording();
                    }
                    DeviceOperations.Dispose();
                    RecorderOperations.Dispose();
                }
                
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Runs the shared teardown. SuppressFinalize then tells the runtime that no
            // finalization is needed for this object.
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Produces the tree that gets saved for the current application type. Any application type
        /// without a case throws ArgumentException instead of returning an empty tree.
        /// </summary>
        public RootProperty ManuallyCreateRootProperty()
        {
            switch (_mainOperations.Enviroment.Application)
            {
                case ApplicationType.EthernetLogger:
                {
                    return GetRootPropertyETL();
                }
                case ApplicationType.ADMADataLoggerCLI:
                {
                    return GetRootPropertyETLCLI();
                }
                case ApplicationType.ADMADataLogger:
                {
                    return GetRootPropertyADMADataLogger();
                }
                default:
                {
                    throw new ArgumentException("Get root Property Application not valid.");
                }
            }
        }

        /// <summary>
        /// Must be called for loads to reach this object. Each call adds one more handler to the
        /// given instance, and the field keeps only the latest instance.
        /// </summary>
        public void SetConfigurationOperations(ConfigurationOperations configurationOperations)
        {
            _configurationOperations = configurationOperations;
            _configurationOperations.ConfigurationLoaded += ConfigurationOperations_ConfigurationLoaded;
        }

        /// <summary>
        /// Runs after a configuration has been loaded. It fetches the subtree registered for this
        /// object; when that is null, nothing is changed.
        /// </summary>
        private void ConfigurationOperations_ConfigurationLoaded(object sender, EventArgs e)
        {
            RootProperty rootProperty = _configurationOperations.GetRegisteredRootNode(this);
            if (rootProperty != null)
            {
                switch (_mainOperations.Enviroment.Application)
                {
                    case ApplicationType.EthernetLogger:
                        {
                            SetRootPropertyETL(rootProperty);
                            break;
                        }
                    case ApplicationType.ADMADataLoggerCLI:
                        {
                            SetRootPropertyETLCLI(rootProperty);
                            break;
                        }
                    case ApplicationType.ADMADataLogger:
                        {
                            SetRootPropertyADMADataLogger(rootProperty);
                            break;
                        }
                    default:
                        {
                            // Thrown from inside the event handler, so the exception reaches
                            // whatever raised ConfigurationLoaded.
                            throw new ArgumentException("Set root Property Application not valid.");
                        }
                }
            }
        }

        /// <summary>
        /// The EthernetLogger tree holds fixed keys: ADMA, Path Configuration, Recorder
        /// Configuration and Sound Configuration. SetRootPropertyETL reads them back by the same
        /// literal names, so a key changed here must be changed there too.
        /// </summary>
        private RootProperty GetRootPropertyETL()
        {
            string rootName = AttributHelper.GetRootAttributName(this);
            // Name and version come from the RootNode attribute on this class. A missing version
            // throws instead of writing an unversioned tree.
            Version rootVersion = AttributHelper.GetRootAttributVersion(this) ?? throw new ArgumentNullException("rootVersion");
            RootProperty rootNode = new RootProperty(rootName, rootVersion);

            //ADMA
            if (DeviceOperations.DeviceCount == 0)
            {
                // Building the tree can change state: with no devices present, an ADMA device is
                // added and given a default IP, so a later save includes it.
                AdmaDevice device = (AdmaDevice)DeviceOperations.AddDevice(DeviceType.ADMA);
                device.DefaultIP = IPAddress.Parse("192.168.88.30");
            }

            // Takes the first device and casts it to AdmaDevice. If the first device is some other
            // type, the cast throws InvalidCastException.
            AdmaDevice admaDevice = (AdmaDevice)DeviceOperations.GetDevices()[0];



            ObjectProperty admaDeviceOperations = new ObjectProperty("ADMA");
            // The only device setting in this layout is DefaultIP, read back under the same key in
            // SetRootPropertyETL.
            admaDeviceOperations.Add(new GenericProperty<IPAddress>("DefaultIP", admaDevice.DefaultIP));
           
            rootNode.Add(admaDeviceOperations);

            ObjectProperty pathConfigurationProperty = new ObjectProperty("Path Configuration");

            pathConfigurationProperty.Add(new GenericProperty<string>("Basepath", RecorderOperations.GlobalFilePathConfiguration.BasePath));

            //Folder Configuration
            ObjectProperty folderPropertyConfiguration = new ObjectProperty("Folder Configuration");
            // Each flags value is split into separate bools, one per flag. For example,
            // AddTimeSubfolder = Date | Time saves Date = true and Time = true, and the loader
            // rebuilds the value bit by bit.
            folderPropertyConfiguration.Add(new GenericProperty<bool>("Date", RecorderOperations.GlobalFilePathConfiguration.AddTimeSubfolder.HasFlag(TimeDescriptionFlags.Date)));
            folderPropertyConfiguration.Add(new GenericProperty<bool>("Time", RecorderOperations.GlobalFilePathConfiguration.AddTimeSubfolder.HasFlag(TimeDescriptionFlags.Time)));
            folderPropertyConfiguration.Add(new GenericProperty<bool>("Serialnumber", RecorderOperations.GlobalFilePathConfiguration.AddDeviceDescriptionSubfolder.HasFlag(DeviceDescriptionFlags.SerialNumber)));
            folderPropertyConfiguration.Add(new GenericProperty<bool>("Alias", RecorderOperations.GlobalFilePathConfiguration.AddDeviceDescriptionSubfolder.HasFlag(DeviceDescriptionFlags.Alias)));
            pathConfigurationProperty.Add(folderPropertyConfiguration);

            //File Configuration
            ObjectProperty fileConfiguration = new ObjectProperty("File Configuration");
            // The string is saved as it stands, and the loader assigns it back unchanged.
            fileConfiguration.Add(new GenericProperty<string>("Custom filename", RecorderOperations.GlobalFilePathConfiguration.CustomFilename));

            fileConfiguration.Add(new GenericProperty<bool>("Date", RecorderOperations.GlobalFilePathConfiguration.AddTimeFilename.HasFlag(TimeDescriptionFlags.Date)));

            fileConfiguration.Add(new GenericProperty<bool>("Time", RecorderOperations.GlobalFilePathConfiguration.AddTimeFilename.HasFlag(TimeDescriptionFlags.Time)));
            fileConfiguration.Add(new GenericProperty<bool>("Serialnumber", RecorderOperations.GlobalFilePathConfiguration.AddDeviceDescriptionFilename.HasFlag(DeviceDescriptionFlags.SerialNumber)));
            fileConfiguration.Add(new GenericProperty<bool>("Alias", RecorderOperations.GlobalFilePathConfiguration.AddDeviceDescriptionFilename.HasFlag(DeviceDescriptionFlags.Alias)));
            // AddFileCounter is a plain bool, so it is copied without any flag handling.
            fileConfiguration.Add(new GenericProperty<bool>("Counter", RecorderOperations.GlobalFilePathConfiguration.AddFileCounter));
            pathConfigurationProperty.Add(fileConfiguration);
            rootNode.Add(pathConfigurationProperty);

            // Recorder Configuration
            ObjectProperty recorderSettingsNode = new ObjectProperty("Recorder Configuration");

            // Walks the static list of standard link IDs. Only six IDs have a case in the switch,
            // so any other ID in the list adds no property.
            foreach (ADMADataLinkID linkID in AdmaDevice.StandardAsciiWriterDataLinkIDs)
            {
                bool enabled = false;
                // Channel 0 is asked for. A missing writer counts as disabled rather than
                // throwing.
                AdmaScheduledAsciiWriter admaScheduledAsciiWriter = admaDevice.GetStandardASCIIWriter(linkID, 0u);
                if (admaScheduledAsciiWriter != null)
                {
                    enabled = admaScheduledAsciiWriter.Enabled;
                }
                switch (linkID)
                {
                    case ADMADataLinkID.ADMAnet:
                        {
                            recorderSettingsNode.Add(new GenericProperty<bool>("Record ADMAnet ASCII", enabled));
                            break;
                        }
                    case ADMADataLinkID.AddOnBraking:
                        {
                            recorderSettingsNode.Add(new GenericProperty<bool>("Record AddOnBraking ASCII", enabled));
                            break;
                        }
                    case ADMADataLinkID.AddOnDelta:
                        {
                            recorderSettingsNode.Add(new GenericProperty<bool>("Record AddOnDelta ASCII", enabled));
                            break;
                        }
                    case ADMADataLinkID.AddOnLatDev:
                        {
                            recorderSettingsNode.Add(new GenericProperty<bool>("Record AddOnLatDev ASCII", enabled));
                            break;
                        }
                    case ADMADataLinkID.TargetData:
                        {
                            recorderSettingsNode.Add(new GenericProperty<bool>("Record TargetData ASCII", enabled));
                            break;
                        }
                    case ADMADataLinkID.SRData:
                        {
                            recorderSettingsNode.Add(new GenericProperty<bool>("Record SR ASCII", enabled));
                            break;
                        }
                }
            }

            //Bin
            bool writeAdmaBin = false;

            // The binary writers follow the same pattern: a missing writer is saved as false.
            AdmaScheduledBinWriter admaScheduledBinWriter = admaDevice.GetAdmaBinWriter();
            if (admaScheduledBinWriter != null)
            {
                writeAdmaBin = admaScheduledBinWriter.Enabled; 
            }

            recorderSettingsNode.Add(new GenericProperty<bool>("Record ADMA Binary", writeAdmaBin));

            bool writeGnssBin = false;

            AdmaScheduledGnssBinWriter admaScheduledGnssBinWriter = admaDevice.GetGnssBinWriter();
            if(admaScheduledGnssBinWriter != null)
            {
                writeGnssBin = admaScheduledGnssBinWriter.Enabled;
            }

            recorderSettingsNode.Add(new GenericProperty<bool>("Record GNSS Binary", writeGnssBin));

            //Braking Table "1.0.4.0"
            bool writeBrakingTable = false;

            // The braking table flag is written under the current root version, and the loader
            // reads it without a version check.
            AdmaScheduledBrakingTableWriter admaScheduledBrakingTableWriter = admaDevice.GetBrakingTableWriter();
            if (admaScheduledBrakingTableWriter != null)
            {
                writeBrakingTable = admaScheduledBrakingTableWriter.Enabled;
            }

            recorderSettingsNode.Add(new GenericProperty<bool>("Record AddOnBraking Table", writeBrakingTable));

            rootNode.Add(recorderSettingsNode);

            // Switches on the automated recorder while the tree is being built. The call goes
            // through _mainOperations.DAQOperations rather than through this instance's
            // RecorderOperations.
            _mainOperations.DAQOperations.RecorderOperations.EnableAutomatedRecorder();


            //Sounds
            ObjectProperty soundConfigurationNode = new ObjectProperty("Sound Configuration");

            // The sound node is filled from the static module by RootNodeConverter, so it reflects
            // whichever module the constructor installed.
            RootNodeConverter.AppendNodeContent(soundConfigurationNode, AdmaDevice.AddOnBrakingSoundModule);

            rootNode.Add(soundConfigurationNode);



            return rootNode;
        }

        /// <summary>
        /// Mirror of GetRootPropertyETL: it reads the same literal keys and applies them to the
        /// first device and to the global file path configuration.
        /// </summary>
        private void SetRootPropertyETL(RootProperty rootNode)
        {
            if (DeviceOperations.DeviceCount == 0)
            {
                // A device added here gets no default IP. That is harmless because the next
                // statements overwrite it from the tree.
                DeviceOperations.AddDevice(DeviceType.ADMA);
            }

            // The same first-device cast as in the getter, so it throws if that device is not an
            // ADMA device.
            AdmaDevice admaDevice = (AdmaDevice)DeviceOperations.GetDevices()[0];

            admaDevice.DefaultIP = PropertyHelper.GetPropertyValueIPAddress(PropertyHelper.GetObjectProperty(rootNode, "ADMA"), "DefaultIP");



            ObjectProperty generalPathNode = PropertyHelper.GetObjectProperty(rootNode, "Path Configuration");

            //Basepath
            string basePath = PropertyHelper.GetPropertyValueString(generalPathNode, "Basepath");
            // A null or empty saved base path falls back to the environment's default data folder.
            if (basePath == null || basePath == string.Empty)
            {
                //set basepath with default data folder path
                basePath = _mainOperations.Enviroment.DefaultDataFolderPath;
            }
            // Adds a trailing separator, so "data" becomes "data/" on Linux. Path pieces appended
            // later then sit inside the folder instead of being glued onto its name.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar))
            {
                basePath = basePath + Path.DirectorySeparatorChar;
            }
            RecorderOperations.GlobalFilePathConfiguration.BasePath = basePath;

            //Folder Configuration
            ObjectProperty folderPathNode = PropertyHelper.GetObjectProperty(generalPathNode, "Folder Configuration");

                //Time Folder Configuration
                if (PropertyHelper.GetPropertyValueBool(folderPathNode, "Date"))
                {
                    // Each bool sets or clears one bit and leaves the other bits alone. The same
                    // pattern is repeated for every folder and file flag below.
                    RecorderOperations.GlobalFilePathConfiguration.AddTimeSubfolder |= TimeDescriptionFlags.Date;
                }
                else
                {
                    RecorderOperations.GlobalFilePathConfiguration.AddTimeSubfolder &= ~TimeDescriptionFlags.Date;
                }

                if (PropertyHelper.GetPropertyValueBool(folderPathNode, "Time"))
                {
                    RecorderOperations.GlobalFilePathConfiguration.AddTimeSubfolder |= TimeDescriptionFlags.Time;
                }
                else
                {
                    RecorderOperations.GlobalFilePathConfiguration.AddTimeSubfolder &= ~TimeDescriptionFlags.Time;
                }

                //Device Configuration
                if (PropertyHelper.GetPropertyValueBool(folderPathNode, "Serialnumber"))
                {
                    RecorderOperations.GlobalFilePathConfiguration.AddDeviceDescriptionSubfolder |= DeviceDescriptionFlags.SerialNumber;
                }
                else
                {
                    RecorderOperations.GlobalFilePathConfiguration.AddDeviceDescriptionSubfolder &= ~DeviceDescriptionFlags.SerialNumber;
                }

                if (PropertyHelper.GetPropertyValueBool(folderPathNode, "Alias"))
                {
                    RecorderOperations.GlobalFilePathConfiguration.AddDeviceDescriptionSubfolder |= DeviceDescriptionFlags.Alias;
                }
                else
                {
                    RecorderOperations.GlobalFilePathConfiguration.AddDeviceDescriptionSubfolder &= ~DeviceDescriptionFlags.Alias;
                }

            //File Configuration
            ObjectProperty filePathNode = PropertyHelper.GetObjectProperty(generalPathNode, "File Configuration");

                // The saved string goes straight into CustomFilename with no empty or null
                // fallback, unlike the base path.
                RecorderOperations.GlobalFilePathConfiguration.CustomFilename = PropertyHelper.GetPropertyValueString(filePathNode, "Custom filename");

                //Time
                if (PropertyHelper.GetPropertyValueBool(filePathNode, "Date"))
                {
                    RecorderOperations.GlobalFilePathConfiguration.AddTimeFilename |= TimeDescriptionFlags.Date;
                }
                else
                {
                    RecorderOperations.GlobalFilePathConfiguration.AddTimeFilename &= ~TimeDescriptionFlags.Date;
                }

                if (PropertyHelper.GetPropertyValueBool(filePathNode, "Time"))
                {
                    RecorderOperations.GlobalFilePathConfiguration.AddTimeFilename |= TimeDescriptionFlags.Time;
                }
                else
                {
                    RecorderOperations.GlobalFilePathConfiguration.AddTimeFilename &= ~TimeDescriptionFlags.Time;
                }

                //Device Configuration
                if (PropertyHelper.GetPropertyValueBool(filePathNode, "Serialnumber"))
                {
                    RecorderOperations.GlobalFilePathConfiguration.AddDeviceDescriptionFilename |= DeviceDescriptionFlags.SerialNumber;
                }
                else
                {
                    RecorderOperations.GlobalFilePathConfiguration.AddDeviceDescriptionFilename &= ~DeviceDescriptionFlags.SerialNumber;
                }

                if (PropertyHelper.GetPropertyValueBool(filePathNode, "Alias"))
                {
                    RecorderOperations.GlobalFilePathConfiguration.AddDeviceDescriptionFilename |= DeviceDescriptionFlags.Alias;
                }
                else
                {
                    RecorderOperations.GlobalFilePathConfiguration.AddDeviceDescriptionFilename &= ~DeviceDescriptionFlags.Alias;
                }


                //Counter
                RecorderOperations.GlobalFilePathConfiguration.AddFileCounter = PropertyHelper.GetPropertyValueBool(filePathNode, "Counter");

            ObjectProperty recorderConfigurationNode = PropertyHelper.GetObjectProperty(rootNode, "Recorder Configuration");

            // One saved switch drives two writers: "Record ADMAnet ASCII" turns the ADMAnet and
            // ACOM ASCII writers on or off together.
            AdmaScheduledAsciiWriter admaASCIIWriter = admaDevice.GetStandardASCIIWriter(ADMADataLinkID.ADMAnet, 0u);
            AdmaScheduledAsciiWriter acomASCIIWriter = admaDevice.GetStandardASCIIWriter(ADMADataLinkID.ACOM, 0u);
            if (PropertyHelper.GetPropertyValueBool(recorderConfigurationNode, "Record ADMAnet ASCII"))
            {
                admaASCIIWriter.Enabled = true;
                acomASCIIWriter.Enabled = true;
            }
            else
            {
                admaASCIIWriter.Enabled = false;
                acomASCIIWriter.Enabled = false;
            }
            // Channel 0 of the AddOnBraking link follows its own saved switch.
            admaDevice.GetStandardASCIIWriter(ADMADataLinkID.AddOnBraking, 0u).Enabled = PropertyHelper.GetPropertyValueBool(recorderConfigurationNode, "Record AddOnBraking ASCII");

            // Read with no version gate, so this key is expected to be present in every tree that
            // reaches this point.
            admaDevice.GetBrakingTableWriter().Enabled = PropertyHelper.GetPropertyValueBool(recorderConfigurationNode, "Record AddOnBraking Table");

            // The AddOnDelta switch also applies to every AddOnMultiDelta channel. Each key from
            // that link's channel list gets its own writer, and all of them are set to the same
            // value.
            bool writeASCII = PropertyHelper.GetPropertyValueBool(recorderConfigurationNode, "Record AddOnDelta ASCII");
            admaDevice.GetStandardASCIIWriter(ADMADataLinkID.AddOnDelta, 0u).Enabled = writeASCII;
            foreach (uint id in AdmaDevice.ADMALinkKeys[ADMADataLinkID.AddOnMultiDelta].GetChannelKeys())
            {
                admaDevice.GetStandardASCIIWriter(ADMADataLinkID.AddOnMultiDelta, id).Enabled = writeASCII;
            }

            // Both binary writers are taken from the tree as they stand, with no null check on the
            // writers.
            admaDevice.GetAdmaBinWriter().Enabled = PropertyHelper.GetPropertyValueBool(recorderConfigurationNode, "Record ADMA Binary");
            admaDevice.GetGnssBinWriter().Enabled = PropertyHelper.GetPropertyValueBool(recorderConfigurationNode, "Record GNSS Binary");

            // Standard ASCII
            if (rootNode.RootVersion.CompareTo(new("1.0.1.0")) >= 0)
            {
                admaDevice.GetStandardASCIIWriter(ADMADataLinkID.AddOnLatDev, 0u).Enabled = PropertyHelper.GetPropertyValueBool(recorderConfigurationNode, "Record AddOnLatDev ASCII");
                admaDevice.GetStandardASCIIWriter(ADMADataLinkID.TargetData, 0u).Enabled = PropertyHelper.GetPropertyValueBool(recorderConfigurationNode, "Record TargetData ASCII");

                string name;
                if (rootNode.RootVersion.CompareTo(new("1.0.2.0")) >= 0)
                {
                    name = "Record SR ASCII";
                }
                else
                {
                    name = "Record Steering Robot ASCII";
                }
                admaDevice.GetStandardASCIIWriter(ADMADataLinkID.SRData, 0u).Enabled = PropertyHelper.GetPropertyValueBool(recorderConfigurationNode, name);
            }

            // As in the getter, the automated recorder is switched on every time this layout is
            // applied.
            _mainOperations.DAQOperations.RecorderOperations.EnableAutomatedRecorder();



            // The sound module reads its own node and gets the root version, so it can handle
            // older layouts itself.
            AdmaDevice.AddOnBrakingSoundModule.SetObjectProperties(PropertyHelper.GetObjectProperty(rootNode, "Sound Configuration"), rootNode.RootVersion);
            // Braking sound is switched on for the device after every load, whatever the saved
            // sound node contains.
            admaDevice.AddOnBrakingSoundEnabled = true;
        }

        /// <summary>
        /// CLI layout: a list holds one node per device, followed by the recorder operations and
        /// the shared recorder configuration.
        /// </summary>
        private RootProperty GetRootPropertyETLCLI()
        {
            string rootName = AttributHelper.GetRootAttributName(this);
            Version rootVersion = AttributHelper.GetRootAttributVersion(this) ?? throw new ArgumentNullException("rootVersion");
            RootProperty rootNode = new RootProperty(rootName, rootVersion);

            ObjectProperty deviceOperations = new ObjectProperty("Device Operations");
            ListProperty deviceList = new ListProperty("Devices");

            foreach (Device device in DeviceOperations.GetDevices())
            {
                // Nodes start with an empty type. Only ADMA and GNSS set one, so other device
                // types are listed as empty, untyped nodes.
                ObjectProperty deviceNode = new ObjectProperty("");
                switch (device.DeviceType)
                {
                    case DeviceType.ADMA:
                        {
                            // ADMA Configuration
                            deviceNode.ObjectType = "ADMA";
                            // Only ADMA devices carry a setting here. GNSS nodes contain just
                            // their type.
                            deviceNode.Add(new GenericProperty<IPAddress>("Default IP", (device as AdmaDevice).DefaultIP));
                            break;
                        }
                    case DeviceType.GNSS:
                        {
                            // GNSS Configuration
                            deviceNode.ObjectType = "GNSS";
                            break;
                        }
                }
                deviceList.Add(deviceNode);
            }
            deviceOperations.Add(deviceList);


            // Recorder Operations
            ObjectProperty recorderOperations = new ObjectProperty("Recorder Operations");
            // The recorder's properties are filled in by RootNodeConverter instead of by hand.
            RootNodeConverter.AppendNodeContent(recorderOperations, RecorderOperations);

            // Recorder Config
            ObjectProperty recorderSettingsNode = new ObjectProperty("Recorder Configuration");
            // The RecorderConfiguration singleton is nested inside the recorder node, so the whole
            // process's recorder settings are saved together with this project.
            RootNodeConverter.AppendNodeContent(recorderSettingsNode, RecorderConfiguration.Instance);
            recorderOperations.Add(recorderSettingsNode);

            rootNode.Add(deviceOperations);
            rootNode.Add(recorderOperations);

            return rootNode;
        }

        /// <summary>
        /// Applies a CLI-layout tree by replacing the current project rather than changing it in
        /// place.
        /// </summary>
        private void SetRootPropertyETLCLI(RootProperty rootNode)
        {
            //Start new project to avoid old behaviors
            if (RecorderOperations.Recording)
            {
                // Recording has to stop first. Otherwise InitNewProject would log an error and
                // return, and the settings below would be applied to the old objects.
                RecorderOperations.StopRecording();
            }
            InitNewProject();

            // Device and recorder objects read their own nodes and receive the saved version, so
            // each can handle older layouts itself.
            DeviceOperations.SetObjectProperties(PropertyHelper.GetObjectProperty(rootNode, "Device Operations"), rootNode.RootVersion);
            RecorderOperations.SetObjectProperties(PropertyHelper.GetObjectProperty(rootNode, "Recorder Operations"), rootNode.RootVersion);
        }

        /// <summary>
        /// The whole object is serialized by RootNodeConverter. The static sound module is then
        /// added by hand, because it is not a property of this instance.
        /// </summary>
        private RootProperty GetRootPropertyADMADataLogger()
        {
            string rootName = AttributHelper.GetRootAttributName(this);
            Version rootVersion = AttributHelper.GetRootAttributVersion(this) ?? throw new ArgumentNullException("rootVersion");
            RootProperty rootNode = new RootProperty(rootName, rootVersion);

            RootNodeConverter.AppendNodeContent(rootNode, this);

            // Sounds
            ObjectProperty soundConfigurationNode = new ObjectProperty("Sound Configuration");

            RootNodeConverter.AppendNodeContent(soundConfigurationNode, AdmaDevice.AddOnBrakingSoundModule);

            rootNode.Add(soundConfigurationNode);

            return rootNode;
        }

        private void SetRootPropertyADMADataLogger(RootProperty rootNode)
        {
            //Start new project to avoid old behaviors
            if (RecorderOperations.Recording)
            {
                RecorderOperations.StopRecording();
            }
            // Because recording was stopped just above, InitNewProject is not refused and always
            // builds new DeviceOperations and RecorderOperations before the settings are applied.
            InitNewProject();

            // Node names are obtained through AttributHelper from this class's property names
            // instead of string literals, the same way the converter names them when it builds the
            // tree.
            DeviceOperations.SetObjectProperties(PropertyHelper.GetObjectProperty(rootNode, AttributHelper.GetPropertyName(this, nameof(DeviceOperations))), rootNode.RootVersion);
            RecorderOperations.SetObjectProperties(PropertyHelper.GetObjectProperty(rootNode, AttributHelper.GetPropertyName(this, nameof(RecorderOperations))), rootNode.RootVersion);
            // The sound settings go to the static module, so they change the braking sound for
            // every ADMA device.
            AdmaDevice.AddOnBrakingSoundModule.SetObjectProperties(PropertyHelper.GetObjectProperty(rootNode, "Sound Configuration"), rootNode.RootVersion);
        }
    }
}
