using SelreBex.DeviceSettingsIO.ContentProvider;
using SelreBex.DeviceSettingsIO.ContentProvider.INI;
using SelreBex.DeviceSettingsIO.ContentProvider.JSON;
using SelreBex.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace SelreBex.DeviceSettingsIO.ADMA;
/// <summary>
/// will load settings via ini format
/// </summary>
public class ADMASettingsFactory
{
    /// <summary>
    /// Maps firmware version thresholds to ABD steering robot protocol versions. The INI factory
    /// walks Keys in the listed order and compares only Minor, so entries must stay in ascending
    /// Minor order under major 30. The field is public, static and mutable, so a change affects
    /// every later extraction.
    /// </summary>
    public static Dictionary<System.Version, System.Version> ABDSteeringRobotVersions = new Dictionary<System.Version, System.Version>()
    {
        {System.Version.Parse("30.1.0.0"),System.Version.Parse("5.0.0.0") },
        {System.Version.Parse("30.4.0.0"),System.Version.Parse("6.0.0.0") },
        {System.Version.Parse("30.8.0.0"),System.Version.Parse("7.0.0.0") }

    };

    /// <summary>
    /// will open and parse from existing file into the ADMA-Setting Object
    /// </summary>
    public ADMASettings LoadSettingsFromINIFile(string path)
    {
        var iniProvider = new INIProvider();
        iniProvider.LoadPath(path);
        var settingsFactory = new ADMASettingsINIFactory();
        return settingsFactory.ExtractSettingsFromINI(iniProvider);
    }
    /// <summary>
    /// will load settings via ini format from content
    /// </summary>
    public ADMASettings LoadSettingsFromINIContent(string content)
    {
        var iniProvider = new INIProvider();
        iniProvider.LoadContent(content);
        var settingsFactory = new ADMASettingsINIFactory();
        return settingsFactory.ExtractSettingsFromINI(iniProvider);
    }
    /// <summary>
    /// will load ADMA Settings by requesting it via http
    /// </summary>
    public async Task<ADMASettings> LoadSettingsFromINIAsync(System.Net.IPAddress ip)
    {
        // The client is disposed when the method returns. The 1 s timeout covers the whole
        // request. GetStringAsync throws on a non-success status or on timeout, and the exception
        // propagates to the caller.
        using var client = new HttpClient();
        client.BaseAddress = new Uri($"http://{ip}/");
        client.DefaultRequestHeaders.Accept.Clear();
        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/gsci"));
        client.Timeout = TimeSpan.FromMilliseconds(1000);
        //sending a GET request and retrieving the response as a string.
        var response = await client.GetStringAsync("config.gsci");
        return LoadSettingsFromINIContent(response);
    }
    /// <summary>
    /// will load ADMA Settings by requesting it via http and the json protocol specified by JSON class
    /// </summary>
    public ADMASettings LoadSettingsFromJSON(IPAddress ip, ADMASettingGroups requestedSettingGroups = ADMASettingGroups.AllSettings)
    {
        // Any failure is logged and turned into a null return, even though the return type is not
        // nullable.
        try
        {
            using var provider = new JSONProvider();
            provider.Init(ip, 5000);
            var settingsFactory = new ADMASettingsJSONFactory();

            CancellationTokenSource cts = new CancellationTokenSource();

            //start extraction task
            Task<ADMASettings> t = settingsFactory.ExtractSettingsFromJSONAsync(provider, cts.Token, requestedSettingGroups);
            //awaiting on main thread prevents task from processing
            t.ConfigureAwait(false);
            //main problem, you have to put back main thread until task is done,
            t.GetAwaiter().GetResult();

            // The task has already completed, so Result does not block here.
            return t.Result;
        }
        catch (Exception ex)
        {
            MessageLogger.Log(string.Empty, ex.Message + " " + ex.StackTrace, MessageType.Error);
            return null;
        }
    }
    /// <summary>
    /// Unlike the synchronous variant, exceptions and cancellation from the token propagate to the
    /// caller.
    /// </summary>
    public async Task<ADMASettings> LoadSettingsFromJSONAsync(IPAddress ip, CancellationToken token, ADMASettingGroups requestedSettingGroups = ADMASettingGroups.AllSettings)
    {
        using var provider = new JSONProvider();
        provider.Init(ip, 5000);
        var settingsFactory = new ADMASettingsJSONFactory();
        return await settingsFactory.ExtractSettingsFromJSONAsync(provider, token, requestedSettingGroups);
    }
}
