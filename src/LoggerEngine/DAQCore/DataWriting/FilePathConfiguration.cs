/*
 * Holds the settings that decide where recordings are stored and how their folders and files are
 * named, and maps them to and from a configuration property tree. ManuallyAppendProperties writes
 * the base path plus a "Folder Configuration" and a "File Configuration" group, and turns each
 * flag bit into its own bool entry. SetObjectProperties reads the same names back and rebuilds the
 * flag values bit by bit. Both methods must keep the same property names and groups, or a saved
 * configuration will not load again.
 */
using System;
using SelreBex.SoftwareConfiguration.Interfaces;
using SelreBex.SoftwareConfiguration.Items;

namespace LoggerEngine.DAQCore.DataWriting;

public class FilePathConfiguration : IManuallyAppendProperties
{
    /// <summary>
    /// Root directory for recordings; FilePathFactory trims SPACE characters from its ends before
    /// joining it with the generated folder and file name.
    /// </summary>
    public string BasePath { get; set; } = string.Empty;

    public string CustomFilename { get; set; } = string.Empty;

    /// <summary>
    /// Cleaned and placed in the folder name after date and time; an empty value, or one made only
    /// of invalid characters, adds nothing.
    /// </summary>
    public string CustomFoldername { get; set; } = string.Empty;

    /// <summary>
    /// When set, FilePathFactory appends the file counter padded to at least three digits, so 7
    /// becomes 007.
    /// </summary>
    public bool AddFileCounter { get; set; }

    /// <summary>
    /// Date and time parts of the folder name; each set bit adds one part, with Date before Time.
    /// </summary>
    public TimeDescriptionFlags AddTimeSubfolder { get; set; }

    public DeviceDescriptionFlags AddDeviceDescriptionSubfolder { get; set; }

    public TimeDescriptionFlags AddTimeFilename { get; set; }

    public DeviceDescriptionFlags AddDeviceDescriptionFilename { get; set; }

    public void ManuallyAppendProperties(Node root)
    {
        // These names are the keys SetObjectProperties looks up, so renaming an entry on one side
        // stops saved configurations from loading.
        root.Add(new GenericProperty<string>("Basepath", BasePath, false, false));

        var folderConfig = new ObjectProperty("Folder Configuration", false, false);
        // Each flag bit becomes its own bool entry; only the Date, Time, SerialNumber and Alias
        // bits are written out.
        folderConfig.Add( new GenericProperty<bool>( "Date", AddTimeSubfolder.HasFlag( TimeDescriptionFlags.Date ), false, false ) );
        folderConfig.Add( new GenericProperty<bool>( "Time", AddTimeSubfolder.HasFlag( TimeDescriptionFlags.Time ), false, false ) );
        folderConfig.Add( new GenericProperty<bool>( "Serialnumber", AddDeviceDescriptionSubfolder.HasFlag( DeviceDescriptionFlags.SerialNumber ), false, false ) );
        folderConfig.Add( new GenericProperty<bool>( "Alias", AddDeviceDescriptionSubfolder.HasFlag( DeviceDescriptionFlags.Alias ), false, false ) );
        root.Add(folderConfig);

        var fileConfig = new ObjectProperty("File Configuration", false, false);
        fileConfig.Add( new GenericProperty<string>( "Custom filename", CustomFilename, false, false ) );
        // The custom folder name is stored in the file group, and SetObjectProperties reads it
        // back from that group.
        fileConfig.Add( new GenericProperty<string>( "Custom foldername", CustomFoldername, false, false ) );
        fileConfig.Add( new GenericProperty<bool>( "Date", AddTimeFilename.HasFlag( TimeDescriptionFlags.Date ), false, false ) );
        fileConfig.Add( new GenericProperty<bool>( "Time", AddTimeFilename.HasFlag( TimeDescriptionFlags.Time ), false, false ) );
        fileConfig.Add( new GenericProperty<bool>( "Serialnumber", AddDeviceDescriptionFilename.HasFlag( DeviceDescriptionFlags.SerialNumber ), false, false ) );
        fileConfig.Add( new GenericProperty<bool>( "Alias", AddDeviceDescriptionFilename.HasFlag( DeviceDescriptionFlags.Alias ), false, false ) );
        fileConfig.Add( new GenericProperty<bool>( "Counter", AddFileCounter, false, false ) );
        root.Add( fileConfig );
    }

    public void SetObjectProperties( ObjectProperty objectProperty, Version configVersion)
    {
        BasePath = PropertyHelper.GetPropertyValueString(objectProperty, "Basepath");

        var folderConfig = PropertyHelper.GetObjectProperty( objectProperty, "Folder Configuration" );
        // Each bit is set or cleared on its own, and other bits keep their current value; with
        // Date|Time stored, "Date" false and "Time" true, AddTimeSubfolder ends as Time.
        AddTimeSubfolder = PropertyHelper.GetPropertyValueBool(folderConfig, "Date") ? AddTimeSubfolder | TimeDescriptionFlags.Date : AddTimeSubfolder & ~TimeDescriptionFlags.Date;
        AddTimeSubfolder = PropertyHelper.GetPropertyValueBool( folderConfig, "Time" ) ? AddTimeSubfolder | TimeDescriptionFlags.Time : AddTimeSubfolder & ~TimeDescriptionFlags.Time;
        AddDeviceDescriptionSubfolder = PropertyHelper.GetPropertyValueBool(folderConfig, "Serialnumber") ? AddDeviceDescriptionSubfolder | DeviceDescriptionFlags.SerialNumber : AddDeviceDescriptionSubfolder & ~DeviceDescriptionFlags.SerialNumber;
        AddDeviceDescriptionSubfolder = PropertyHelper.GetPropertyValueBool( folderConfig, "Alias" ) ? AddDeviceDescriptionSubfolder | DeviceDescriptionFlags.Alias : AddDeviceDescriptionSubfolder & ~DeviceDescriptionFlags.Alias;

        var fileConfig = PropertyHelper.GetObjectProperty( objectProperty, "File Configuration" );
        CustomFilename = PropertyHelper.GetPropertyValueString(fileConfig, "Custom filename");
        AddTimeFilename = PropertyHelper.GetPropertyValueBool(fileConfig, "Date") ? AddTimeFilename | TimeDescriptionFlags.Date : AddTimeFilename & ~TimeDescriptionFlags.Date;
        AddTimeFilename = PropertyHelper.GetPropertyValueBool( fileConfig, "Time" ) ? AddTimeFilename | TimeDescriptionFlags.Time : AddTimeFilename & ~TimeDescriptionFlags.Time;
        AddDeviceDescriptionFilename = PropertyHelper.GetPropertyValueBool(fileConfig, "Serialnumber") ? AddDeviceDescriptionFilename | DeviceDescriptionFlags.SerialNumber : AddDeviceDescriptionFilename & ~DeviceDescriptionFlags.SerialNumber;
        AddDeviceDescriptionFilename = PropertyHelper.GetPropertyValueBool( fileConfig, "Alias" ) ? AddDeviceDescriptionFilename | DeviceDescriptionFlags.Alias : AddDeviceDescriptionFilename & ~DeviceDescriptionFlags.Alias;
        AddFileCounter = PropertyHelper.GetPropertyValueBool( fileConfig, "Counter" );

        if ( configVersion.CompareTo( Version.Parse( "1.0.4.0" ) ) >= 0 ) // Empty CustomFoldername in config version 1.0.3.0 and older 
        {
            CustomFoldername = PropertyHelper.GetPropertyValueString( fileConfig, "Custom foldername" );
        }
    }
}
