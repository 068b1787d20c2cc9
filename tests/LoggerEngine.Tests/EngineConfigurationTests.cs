/*
 * Starts the full engine (MainOperations) for each application type inside a temporary HOME and
 * checks what it writes and reloads. This covers its folders, its log file, the application
 * configuration and the project configuration. The constructor points HOME at a new temp folder
 * and Dispose restores the old value. Because the variable is process-wide, the class sits in the
 * HOME collection, which runs its tests one at a time. Start writes a first ApplicationConfig.xml
 * where needed. Tests then change settings through one MainOperations, save, dispose it, and start
 * a second one to see what was loaded.
 */
using System.Globalization;
using System.Net;
using LoggerEngine.DAQCore;
using LoggerEngine.DAQCore.DataWriting;
using LoggerEngine.DAQCore.Devices;
using LoggerEngine.DAQCore.Devices.ADMA;
using SelreBex;
using SelreBex.DataInterpretation.ADMA;
using SelreBex.Logging;
using SelreBex.SoftwareConfiguration;
using SelreBex.SoftwareConfiguration.Items;
using Xunit;

namespace LoggerEngine.Tests;

/// <summary>Test classes that point HOME (process-global) at a temporary folder run here, one at a time.</summary>
[CollectionDefinition("HOME", DisableParallelization = true)]
public class HomeCollection { }

[Collection("HOME")]
public sealed class EngineConfigurationTests : IDisposable
{
    /// <summary>
    /// _oldHome is null when HOME was unset. Passing null to SetEnvironmentVariable in Dispose then
    /// removes the variable again.
    /// </summary>
    private readonly string _oldHome = Environment.GetEnvironmentVariable("HOME");
    /// <summary>
    /// xUnit creates a new class instance per test, so each test gets its own folder.
    /// </summary>
    private readonly string _home = Directory.CreateTempSubdirectory("engine-home-").FullName;

    public EngineConfigurationTests() => Environment.SetEnvironmentVariable("HOME", _home);

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("HOME", _oldHome);
        // The recursive delete removes everything the engine wrote there, including logs,
        // configurations and recordings.
        Directory.Delete(_home, true);
    }

    /// <summary>
    /// Starts the engine. EthernetLogger and ADMADataLogger get a first configuration with auto load off: their defaults
    /// add a device at the code's fixed address and would call it.
    /// </summary>
    private MainOperations Start(ApplicationType type)
    {
        // Any type other than EthernetLogger maps to the adma-data-logger folder here, but the
        // path is used only for the two types the next check names.
        string setups = AppFolder(type == ApplicationType.EthernetLogger ? "ethernet-logger" : "adma-data-logger") + "/Setups";
        // The file is written only when missing. The second Start in a save-and-load test
        // therefore keeps the configuration the first engine saved.
        if ((type == ApplicationType.EthernetLogger || type == ApplicationType.ADMADataLogger) && !File.Exists(setups + "/ApplicationConfig.xml"))
        {
            Directory.CreateDirectory(setups);
            // This XML sets "Enable load last project" to True, which the last-project test relies
            // on, and "Enable auto load device configurations" to False.
            File.WriteAllText(setups + "/ApplicationConfig.xml", """
                <Root Version="1.0.1.0"><SettingProperty Version="1.0.2" Name="Application Configuration">
                <GenericProperty Name="Application Language" Type="CULTUREINFO">en-US</GenericProperty>
                <GenericProperty Name="Enable global log file" Type="BOOL">True</GenericProperty>
                <GenericProperty Name="Enable auto recording" Type="BOOL">False</GenericProperty>
                <GenericProperty Name="Enable load last project" Type="BOOL">True</GenericProperty>
                <GenericProperty Name="Enable auto load device configurations" Type="BOOL">False</GenericProperty>
                <GenericProperty Name="Enable auto restart recording" Type="BOOL">True</GenericProperty>
                <EnumProperty Name="File override behaviour" EnumValues="AddDateTime;Ask;Overwrite">AddDateTime</EnumProperty>
                <ListProperty Name="Project Paths" /></SettingProperty></Root>
                """);
        }
        return new(type, new Version(1, 0, 0, 0));
    }

    /// <summary>
    /// Each application type has a fixed subfolder under the temp HOME, named as in the InlineData
    /// of the first test.
    /// </summary>
    private string AppFolder(string name) => Path.Combine(_home, "selrebex", name);

    [Theory]
    [InlineData(ApplicationType.EthernetLogger, "ethernet-logger")]
    [InlineData(ApplicationType.ADMADataLoggerCLI, "adma-data-logger-CLI")]
    [InlineData(ApplicationType.ADMADataLogger, "adma-data-logger")]
    [InlineData(ApplicationType.MATLABDataLogger, "MATLAB-data-logger")]
    public void EngineStartsWithItsFoldersAndConfigurationAndRaisesErrorsAndWarnings(ApplicationType type, string folder)
    {
        // The Guids make the texts unique, so the handlers ignore any other message, from the
        // engine or from other tests.
        string errorText = $"error {Guid.NewGuid()}", warningText = $"warning {Guid.NewGuid()}";
        var error = new TaskCompletionSource();
        var warning = new TaskCompletionSource();
        using (var main = Start(type))
        {
            // Handlers filter by text and use TrySetResult, so a repeated matching message does
            // not throw.
            main.ErrorOccured += (_, e) => { if (e.Message.Text == errorText) error.TrySetResult(); };
            main.WarningOccured += (_, e) => { if (e.Message.Text == warningText) warning.TrySetResult(); };
            // Messages go through the static MessageLogger and are expected to come back as the
            // engine's ErrorOccured and WarningOccured events. The five-second waits allow them to
            // arrive late.
            MessageLogger.Log("test", errorText, MessageType.Error);
            MessageLogger.Log("test", warningText, MessageType.Warning);
            Assert.True(error.Task.Wait(5000));
            Assert.True(warning.Task.Wait(5000));
        }
        // The folder and file checks run after the using block, once the engine is disposed.
        Assert.True(Directory.Exists(Path.Combine(AppFolder(folder), "Setups")));
        Assert.Contains("Main Operations started", File.ReadAllText(Path.Combine(AppFolder(folder), "Data", "Log.txt")));
        // Only the last InlineData type is expected to have no ApplicationConfig.xml. Start writes
        // one itself only for EthernetLogger and ADMADataLogger, so for ADMADataLoggerCLI the
        // engine must create it.
        Assert.Equal(type != ApplicationType.MATLABDataLogger, File.Exists(Path.Combine(AppFolder(folder), "Setups", "ApplicationConfig.xml")));
    }

    [Fact]
    public void GlobalLogIsCutWhenFullAndTakesTheNextLines()
    {
        // Not in a using block. Dispose runs on a task with a ten-second limit, so a shutdown that
        // hangs fails the test instead of blocking it.
        var main = Start(ApplicationType.MATLABDataLogger);
        string log = Path.Combine(AppFolder("MATLAB-data-logger"), "Data", "Log.txt"), last = $"last {Guid.NewGuid()}";
        // A 900,000-character line is followed by a 200,000-character line that starts with a
        // unique marker. After the cut, the expected file size holds the second line but not the
        // first.
        MessageLogger.Log("test", new string('a', 900_000), MessageType.Notification);
        MessageLogger.Log("test", last + new string('b', 200_000), MessageType.Notification);
        for (int i = 0; i < 20; i++) MessageLogger.Log("test", "fills the batch", MessageType.Notification);

        // the file holds the last line alone once the cut has taken the long one out
        Assert.True(SpinWait.SpinUntil(() => new FileInfo(log) is { Exists: true, Length: > 200_000 and < 900_000 }, 10000));
        // The engine must shut down within ten seconds before the file is read.
        Assert.True(Task.Run(main.Dispose).Wait(10000));
        // The marker must still be in the file after Dispose, so the newer long line was kept and
        // the older one dropped.
        Assert.Contains(last, File.ReadAllText(log));
    }

    [Fact]
    public void DevicesGetDistinctIdsAndDefaultIpsAndStayWhileRecording()
    {
        using var main = Start(ApplicationType.MATLABDataLogger);
        DeviceOperations devices = main.DAQOperations.DeviceOperations;
        var added = new List<Device>();
        var removed = new List<Device>();
        devices.DeviceAdded += (_, e) => added.Add(e.Device);
        devices.DeviceRemoved += (_, e) => removed.Add(e.Device);

        var first = (AdmaDevice)devices.AddDevice(DeviceType.ADMA);
        var second = (AdmaDevice)devices.AddDevice(DeviceType.ADMA);
        Assert.Equal([first, second], added);
        // The first two devices are expected to get IDs 1 and 2, in order of adding.
        Assert.Equal([1, 2], devices.GetADMADevices().Select(d => d.ID));
        Assert.NotEqual(first.DefaultIP, second.DefaultIP);

        IPAddress secondIP = second.DefaultIP;
        Assert.True(devices.RemoveDevice(second));
        Assert.Equal([second], removed);
        // After removing the ID 2 device, the next one added is expected to take the freed ID 2
        // and its default IP, not a new ID 3.
        var third = (AdmaDevice)devices.AddDevice(DeviceType.ADMA);
        Assert.Equal((2, secondIP), (third.ID, third.DefaultIP));

        string gsci = Path.Combine(AppContext.BaseDirectory, "TestData", "adma_sample.gsci");
        foreach (AdmaDevice adma in devices.GetADMADevices())
        {
            // Each device loads and applies the sample settings before recording starts.
            adma.SetSettingInProgressByGSCIFile(gsci);
            adma.ApplySettings();
        }
        // The base path ends with the directory separator and points into the temp HOME, so
        // recordings land in the folder Dispose deletes.
        main.DAQOperations.RecorderOperations.GlobalFilePathConfiguration.BasePath = _home + Path.DirectorySeparatorChar;
        main.DAQOperations.RecorderOperations.StartRecording();
        Assert.True(main.DAQOperations.RecorderOperations.Recording);
        // While recording, RemoveDevice returns false and keeps the device. After StopRecording
        // the same call succeeds, and removed then lists second before first.
        Assert.False(devices.RemoveDevice(first));
        main.DAQOperations.RecorderOperations.StopRecording();
        Assert.True(devices.RemoveDevice(first));
        Assert.Equal([second, first], removed);
    }

    [Fact]
    public void ApplicationSettingsSurviveSaveAndLoad()
    {
        // Project files are created empty before SetProjectPath. The reloaded list is compared
        // after Order, so the stored order is not checked.
        string[] projects = [Path.Combine(_home, "a.gspf"), Path.Combine(_home, "b.gspf")];
        using (var main = Start(ApplicationType.ADMADataLogger))
        {
            ApplicationConfiguration config = main.ApplicationConfiguration;
            // Each setting except EnableAutoLoadDeviceSettings differs from the value in Start's
            // XML, so a reload that fell back to that file would fail.
            config.AppLanguage = new CultureInfo("de-DE");
            config.EnableGlobalLogFile = false;
            config.EnableAutoRecording = true;
            config.EnableLoadLastProject = false;
            config.EnableAutoLoadDeviceSettings = false;
            config.EnableAutoRestartRecording = false;
            config.OverrideBehaviour = FileOverrideBehaviour.Overwrite;
            foreach (string project in projects)
            {
                File.WriteAllText(project, string.Empty);
                config.SetProjectPath(project);
            }
            // The second Start finds this saved file and does not write its own first
            // configuration.
            Assert.True(config.SaveOperations.Save(true));
        }
        using (var main = Start(ApplicationType.ADMADataLogger))
        {
            ApplicationConfiguration config = main.ApplicationConfiguration;
            Assert.Equal("de-DE", config.AppLanguage.Name);
            Assert.Equal((false, true, false, false, false), (config.EnableGlobalLogFile, config.EnableAutoRecording,
                config.EnableLoadLastProject, config.EnableAutoLoadDeviceSettings, config.EnableAutoRestartRecording));
            Assert.Equal(FileOverrideBehaviour.Overwrite, config.OverrideBehaviour);
            Assert.Equal(projects, config.GetProjectPaths().Order());
        }
    }

    /// <summary>
    /// The same address as ETH1 in the sample settings.
    /// </summary>
    private static readonly IPAddress DeviceIP = IPAddress.Parse("10.231.0.30");

    /// <summary>Sets what every layout holds to values that differ from the defaults.</summary>
    private void ChangeProject(MainOperations main, AdmaDevice adma)
    {
        adma.DefaultIP = DeviceIP;
        adma.GetAdmaBinWriter().Enabled = false;
        adma.GetStandardASCIIWriter(ADMADataLinkID.SRData).Enabled = true;
        FilePathConfiguration paths = main.DAQOperations.RecorderOperations.GlobalFilePathConfiguration;
        paths.BasePath = Path.Combine(_home, "records") + Path.DirectorySeparatorChar;
        paths.CustomFilename = "drive";
        paths.AddFileCounter = false;
        paths.AddTimeSubfolder = TimeDescriptionFlags.Time;
        paths.AddDeviceDescriptionSubfolder = DeviceDescriptionFlags.Alias;
        paths.AddTimeFilename = TimeDescriptionFlags.Date;
        paths.AddDeviceDescriptionFilename = DeviceDescriptionFlags.SerialNumber;
        // The saved configuration keeps auto load off, as Start's first configuration does.
        main.ApplicationConfiguration.EnableAutoLoadDeviceSettings = false;
    }

    private void AssertProjectChanged(MainOperations main, AdmaDevice adma)
    {
        Assert.Equal(DeviceIP, adma.DefaultIP);
        Assert.False(adma.GetAdmaBinWriter().Enabled);
        Assert.True(adma.GetStandardASCIIWriter(ADMADataLinkID.SRData).Enabled);
        FilePathConfiguration paths = main.DAQOperations.RecorderOperations.GlobalFilePathConfiguration;
        Assert.Equal((Path.Combine(_home, "records") + Path.DirectorySeparatorChar, "drive", false), (paths.BasePath, paths.CustomFilename, paths.AddFileCounter));
        Assert.Equal((TimeDescriptionFlags.Time, DeviceDescriptionFlags.Alias, TimeDescriptionFlags.Date, DeviceDescriptionFlags.SerialNumber),
            (paths.AddTimeSubfolder, paths.AddDeviceDescriptionSubfolder, paths.AddTimeFilename, paths.AddDeviceDescriptionFilename));
    }

    /// <summary>
    /// Expects the sound module to be the dummy type, yet the saved file must still hold a "Sound
    /// Configuration" object under "Project Configuration". The file is read with a bare
    /// ConfigurationOperations, so that root appears as unregistered.
    /// </summary>
    private static void AssertSoundNodeSaved(string file, ConfigurationFileType type)
    {
        Assert.Equal("AddOnBrakingSoundModuleDummy", AdmaDevice.AddOnBrakingSoundModule.GetType().Name);
        var reader = new ConfigurationOperations();
        Assert.True(reader.Load(file, type));
        Assert.NotNull(reader.GetUnregisteredRootNode("Project Configuration").GetObjectProperty("Sound Configuration"));
    }

    [Fact]
    public void EthernetLoggerProjectSurvivesInApplicationConfig()
    {
        using (var main = Start(ApplicationType.EthernetLogger))
        {
            // For the Ethernet logger, the device and path changes are saved through the
            // application configuration, and the reload finds them in ApplicationConfig.xml.
            ChangeProject(main, (AdmaDevice)main.DAQOperations.DeviceOperations.AddDevice(DeviceType.ADMA));
            Assert.True(main.ApplicationConfiguration.SaveOperations.Save(true));
        }
        AssertSoundNodeSaved(Path.Combine(AppFolder("ethernet-logger"), "Setups", "ApplicationConfig.xml"), ConfigurationFileType.XML);
        using (var main = Start(ApplicationType.EthernetLogger))
        {
            AdmaDevice adma = main.DAQOperations.DeviceOperations.GetADMADevices().Single();
            AssertProjectChanged(main, adma);
            Assert.Equal((1, "ADMA 1"), (adma.ID, adma.Präfix));
        }
    }

    [Fact]
    public void CliDevicesPathsAndRecorderSwitchesSurviveInApplicationConfig()
    {
        string file = Path.Combine(AppFolder("adma-data-logger-CLI"), "Setups", "ApplicationConfig.xml");
        using (var main = Start(ApplicationType.ADMADataLoggerCLI))
        {
            ChangeProject(main, (AdmaDevice)main.DAQOperations.DeviceOperations.AddDevice(DeviceType.ADMA));
            Assert.True(main.ApplicationConfiguration.SaveOperations.Save(true));
        }
        // the CLI keeps its writer switches as one "Recorder Configuration" for all devices, edited in the file
        static string Switch(string name, bool on) => $"<GenericProperty Name=\"{name}\" Type=\"BOOL\">{on}</GenericProperty>";
        // The saved file does not carry the writer switches ChangeProject set on the device. It
        // holds the shared switches as SR ASCII False and ADMA Binary True, and these edits turn
        // them into the values AssertProjectChanged expects. bool.ToString gives the True/False
        // form used in the file.
        string saved = File.ReadAllText(file);
        File.WriteAllText(file, saved.Replace(Switch("Record SR ASCII", false), Switch("Record SR ASCII", true))
            .Replace(Switch("Record ADMA Binary", true), Switch("Record ADMA Binary", false)));
        using (var main = Start(ApplicationType.ADMADataLoggerCLI))
        {
            AssertProjectChanged(main, main.DAQOperations.DeviceOperations.GetADMADevices().Single());
            // Writing the unedited text back and calling Load on the running engine applies the
            // shared switches again, now turning the binary writer on and SR ASCII off on the
            // device.
            File.WriteAllText(file, saved);
            Assert.True(main.ApplicationConfiguration.SaveOperations.Load());
            AdmaDevice adma = main.DAQOperations.DeviceOperations.GetADMADevices().Single();
            Assert.Equal((true, false), (adma.GetAdmaBinWriter().Enabled, adma.GetStandardASCIIWriter(ADMADataLinkID.SRData).Enabled));
        }
    }

    [Fact]
    public void AdmaDataLoggerProjectFileIsLoadedAsLastProject()
    {
        string project = Path.Combine(_home, "drive.gspf");
        // Three TargetData channel IDs after the first two. The reload must return exactly this
        // list in this order.
        List<uint> channels = new ADMAInterpreter().GetChannelIDs(FormatID.TargetData).Skip(2).Take(3).ToList();
        using (var main = Start(ApplicationType.ADMADataLogger))
        {
            var adma = (AdmaDevice)main.DAQOperations.DeviceOperations.AddDevice(DeviceType.ADMA);
            ChangeProject(main, adma);
            // SetID is expected to succeed for a free ID.
            Assert.True(adma.SetID(5));
            adma.Präfix = "Front";
            adma.GetStandardASCIIWriter(ADMADataLinkID.TargetData).SetChannelIDstoWrite(channels.ToList());
            main.DAQOperations.RecorderOperations.GlobalFilePathConfiguration.CustomFoldername = "run";
            // The second device is added after the first moved to ID 5, so ID 1 is free, and the
            // reload expects this device to have ID 1.
            var acom = (AdmaDevice)main.DAQOperations.DeviceOperations.AddDevice(DeviceType.ADMA);
            (acom.Präfix, acom.DefaultIP) = ("SelreBexACOM", IPAddress.Parse("10.231.0.1"));
            // The project goes to its own binary file. The application configuration is saved
            // after it, so that configuration is expected to name this file as the last project.
            // With load last project on, the second Start opens it.
            Assert.True(main.ProjectConfiguration.Save(project, ConfigurationFileType.Binary, true));
            Assert.True(main.ApplicationConfiguration.SaveOperations.Save(true));
        }
        AssertSoundNodeSaved(project, ConfigurationFileType.Binary);
        using (var main = Start(ApplicationType.ADMADataLogger))
        {
            Assert.Equal(project, main.ProjectConfiguration.ConfigurationFile.FullName);
            // Devices are expected in the order they were added, with the ID 5 device first.
            List<AdmaDevice> devices = main.DAQOperations.DeviceOperations.GetADMADevices();
            AssertProjectChanged(main, devices[0]);
            Assert.Equal((5, "Front"), (devices[0].ID, devices[0].Präfix));
            Assert.Equal(channels, devices[0].GetStandardASCIIWriter(ADMADataLinkID.TargetData).GetChannelIDsToWrite());
            Assert.Equal("run", main.DAQOperations.RecorderOperations.GlobalFilePathConfiguration.CustomFoldername);
            Assert.Equal((1, "SelreBexACOM", IPAddress.Parse("10.231.0.1")), (devices[1].ID, devices[1].Präfix, devices[1].DefaultIP));
        }
    }
}
