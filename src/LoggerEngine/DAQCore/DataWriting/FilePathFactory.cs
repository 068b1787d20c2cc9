/*
 * Builds the directory and file name for a recording from a FilePathConfiguration, the device
 * alias and serial number, and the record start time. GetFilePathInfo cleans the alias, builds the
 * directory part with GetAutomatedDirectory and the name with GetAutomatedFilename, then joins
 * both under the trimmed base path. Each piece of user text goes through
 * GetCleanedStringOrDefault, which strips the characters in InvalidCharacters, both slashes among
 * them, so it cannot add path levels. Name parts are separated by SPACE, which depends on the
 * operating system passed to the constructor.
 */
using SelreBex;
using SelreBex.DataProcessing;
using System;
using System.IO;
using System.Text;

namespace LoggerEngine.DAQCore.DataWriting;

public class FilePathFactory
{
    public static char SEP => Path.DirectorySeparatorChar;
    /// <summary>
    /// Separator between name parts: a blank on Windows, an underscore on other systems.
    /// </summary>
    protected char SPACE;

    public FilePathFactory(OSType operatingSystem)
    {
        SPACE = operatingSystem == OSType.WINDOWS ? ' ' : '_';
    }

    /// <summary>
    /// Characters removed from text; each run of them splits the text, and the pieces are joined
    /// again with SPACE.
    /// </summary>
    protected readonly char[] InvalidCharacters = new[]
    {
        //definitive invalid characters
        '#', '%', '&', '{', '}', '\\', '<', '>', '*', '?', '/', '$', '!', '\'', '"', ':', '@', '+', '`', '|', '='
    };

    public FilePathInfo GetFilePathInfo( FilePathConfiguration filePathConfig, string alias, uint serialNumber, string baseName, string fileEnding, DateTime recordStartTime, int fileCounter = 0, bool separateFolder = true )
    {
        // Placeholder used for serial numbers below 21000, zero included.
        string serialString = "SN XX-XXXX";
        if (serialNumber >= 21000)
            serialString = $"SN {AdmaToolBox.AdmaSNToString(serialNumber)}";
        string aliasClean = GetCleanedStringOrDefault( alias, "ADMA Alias" );
        string rawPath = GetAutomatedDirectory(filePathConfig, aliasClean, serialString, recordStartTime, separateFolder);
        string filename = GetAutomatedFilename(filePathConfig, aliasClean, serialString, baseName, fileEnding, recordStartTime, fileCounter);
        // Only SPACE characters are trimmed: blanks on Windows, underscores elsewhere.
        string basePath = filePathConfig.BasePath.Trim(SPACE);
        return new FilePathInfo
        {
            Directory = rawPath,
            FileName = filename,
            FullName = Path.Combine( basePath, rawPath, filename )
        };
    }

    private string GetAutomatedDirectory( FilePathConfiguration filePathConfig, string alias, string serialNumber, DateTime recordStartTime, bool separateFolder = true )
    {
        StringBuilder foldername = new();

        // Date, time and the custom folder name form the first group; with separateFolder true it
        // becomes its own directory level above the serial/alias group, otherwise both groups
        // share one folder name.
        if ( filePathConfig.AddTimeSubfolder.HasFlag( TimeDescriptionFlags.Date ) )
        {
            foldername.Append( $"{recordStartTime:yyyy-MM-dd}" );
            foldername.Append( SPACE );
        }
        if ( filePathConfig.AddTimeSubfolder.HasFlag( TimeDescriptionFlags.Time ) )
        {
            foldername.Append( $"{recordStartTime:HH-mm-ss}" );
            foldername.Append( SPACE );
        }
        string CleanCustomFoldername = GetCleanedStringOrDefault( filePathConfig.CustomFoldername, "" );
        if ( CleanCustomFoldername.Length > 0 )
        {
            foldername.Append( CleanCustomFoldername ); 
            foldername.Append( SPACE );
        }
        // Example: custom folder "Run", serial and alias flags set, a serial below 21000 and alias
        // "Car1" give Run, a separator, then SN XX-XXXX and Car1 joined by SPACE; with
        // separateFolder false there is no separator after Run.
        if ( separateFolder )
        {
            foldername = foldername.Trim(SPACE);
            if ( foldername.Length > 0 && !foldername.EndsWith( SEP ) )
                foldername.Append( SEP );
        }

        if ( filePathConfig.AddDeviceDescriptionSubfolder.HasFlag( DeviceDescriptionFlags.SerialNumber ) )
        {
            foldername.Append( serialNumber );
            foldername.Append( SPACE );
        }
        if ( filePathConfig.AddDeviceDescriptionSubfolder.HasFlag( DeviceDescriptionFlags.Alias ) )
        {
            foldername.Append( alias ); // No space after alias! We want to distinguish between folder with or without date and time - GSED_002_005.
        }
        // From here the result is either empty or ends with a directory separator.
        foldername = foldername.Trim(SPACE);
        if ( foldername.Length > 0 && !foldername.EndsWith( SEP ) )
            foldername.Append( SEP );

        return foldername.ToString();
    }

    private string GetAutomatedFilename( FilePathConfiguration filePathConfig, string alias, string serialNumber, string baseName, string fileEnding, DateTime recordStartTime, int fileCounter = 0 )
    {
        StringBuilder filename = new();

        // Name order is date, time, serial, alias, custom filename, base name, counter, each
        // followed by SPACE.
        if ( filePathConfig.AddTimeFilename.HasFlag( TimeDescriptionFlags.Date ) )
        {
            filename.Append( $"{recordStartTime:yyyy-MM-dd}" );
            filename.Append( SPACE );
        }
        if ( filePathConfig.AddTimeFilename.HasFlag( TimeDescriptionFlags.Time ) )
        {
            filename.Append( $"{recordStartTime:HH-mm-ss}" );
            filename.Append( SPACE );
        }
        if ( filePathConfig.AddDeviceDescriptionFilename.HasFlag( DeviceDescriptionFlags.SerialNumber ) )
        {
            filename.Append( serialNumber );
            filename.Append( SPACE );
        }
        if ( filePathConfig.AddDeviceDescriptionFilename.HasFlag( DeviceDescriptionFlags.Alias ) )
        {
            filename.Append( alias );
            filename.Append( SPACE );
        }

        string cleanCustomFilename = GetCleanedStringOrDefault( filePathConfig.CustomFilename, "" );
        if ( cleanCustomFilename.Length > 0 )
        {
            filename.Append( cleanCustomFilename );
            filename.Append( SPACE );
        }

        // The caller's base name, such as DeviceLog, is cleaned like user text, and an empty
        // result is left out.
        string cleanBasename = GetCleanedStringOrDefault( baseName, "" );
        if ( cleanBasename.Length > 0 )
        {
            filename.Append( cleanBasename );
            filename.Append( SPACE );
        }

        // A negative counter is left out; the 000 format pads to three digits, so 7 gives 007
        // while 1234 stays 1234.
        if ( filePathConfig.AddFileCounter && fileCounter >= 0 )
        {
            filename.Append( $"{fileCounter:000}" );
        }

        filename.Trim( ' ' );
        filename.Trim( SPACE );
        // The dot is added here, so an ending of "txt" yields a name ending in .txt.
        filename.Append( '.' );
        filename.Append( fileEnding );
        return filename.ToString();
    }

    private string GetCleanedStringOrDefault( string toClean, string defaultString )
    {
        string result = defaultString;
        // Null, empty and whitespace-only input returns defaultString unchanged.
        if ( !string.IsNullOrWhiteSpace( toClean ) && toClean.Length > 0)
        {
            // On Windows, "a/b c" splits at '/' into "a" and "b c", joins to "a b c", then becomes
            // "a_b_c"; input such as "??" leaves nothing and returns defaultString.
            string tmpString = string.Join( SPACE, toClean.Split( InvalidCharacters, StringSplitOptions.RemoveEmptyEntries ) ).Trim( SPACE );
            tmpString = tmpString.Replace( SPACE, '_' );
            if ( tmpString.Length > 0 )
                result = tmpString;
        }
        return result;
    }
}
