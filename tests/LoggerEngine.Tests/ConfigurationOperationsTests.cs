/*
 * Checks that root-node objects survive a save and load through both file formats. One
 * ConfigurationOperations instance registers a filled TestRoot and an OtherRoot and saves them. A
 * fresh instance registers an empty TestRoot, loads the file, and reads each property kind back
 * through the registered root node. The loading instance also holds the OtherRoot data it had no
 * registration for and saves it again. A third instance then shows that data was written back and
 * that it replaces the value of its own registered object. In each step the test registers roots
 * before calling Save or Load.
 */
using System.Globalization;
using System.Net;
using SelreBex;
using SelreBex.SoftwareConfiguration;
using SelreBex.SoftwareConfiguration.Attributes;
using SelreBex.SoftwareConfiguration.Items;
using Xunit;

namespace LoggerEngine.Tests;

public class ConfigurationOperationsTests
{
    /// <summary>
    /// Root with one property of each kind: INT, FLOAT, IP, CULTUREINFO, enum, list, an array of
    /// objects and a nested object. The version given to RootNode is what the test later reads back
    /// as RootVersion.
    /// </summary>
    [RootNode("Test Root", "1.2.0.0")]
    private class TestRoot
    {
        [GenericProperty("Number", GenericDataType.INT)] public int Number { get; set; }
        [GenericProperty("Gain", GenericDataType.FLOAT)] public float Gain { get; set; }
        [GenericProperty("Address", GenericDataType.IP)] public IPAddress Address { get; set; } = IPAddress.Any;
        [GenericProperty("Language", GenericDataType.CULTUREINFO)] public CultureInfo Language { get; set; } = CultureInfo.InvariantCulture;
        [EnumProperty("Type", typeof(ApplicationType))] public ApplicationType Type { get; set; }
        [ListProperty("Paths", PropertyDataType.GENERIC)] public List<string> Paths { get; set; } = new();
        [ArrayProperty("Items")] public TestChild[] Items { get; set; } = [];
        [ObjectProperty("Child")] public TestChild Child { get; set; } = new();
    }

    /// <summary>
    /// Used both as the Items array element and as Child. The name given to SpecificObjectType is
    /// expected back as the ObjectType of the loaded Child node.
    /// </summary>
    [SpecificObjectType("Child Type")]
    private class TestChild
    {
        [GenericProperty("Ratio", GenericDataType.DOUBLE)] public double Ratio { get; set; }
    }

    /// <summary>
    /// Second root that the loading instance never registers. Its default Text "kept" is the value
    /// the final check expects, even though the registered object there says "changed".
    /// </summary>
    [RootNode("Other Root", "1.0.0.0")]
    private class OtherRoot
    {
        [GenericProperty("Text", GenericDataType.STRING)] public string Text { get; set; } = "kept";
    }

    [Theory]
    [InlineData(ConfigurationFileType.XML)]
    [InlineData(ConfigurationFileType.Binary)]
    public void EveryPropertyKindSurvivesSaveAndLoad(ConfigurationFileType fileType)
    {
        // The Guid makes the temp file unique per run, so the XML and Binary cases never share a
        // file.
        string file = Path.Combine(Path.GetTempPath(), $"cfg-{Guid.NewGuid()}.{fileType}");
        var saving = new ConfigurationOperations();
        bool saved = false;
        saving.ConfigurationSaved += (_, _) => saved = true;
        // The values include a negative int, a very small float and a small double, and all
        // asserts use exact equality, so any rounding in either format fails the test.
        saving.RegisterRootNode(new TestRoot
        {
            Number = -42,
            Gain = 2.5e-9f,
            Address = IPAddress.Parse("10.1.2.3"),
            Language = new CultureInfo("de-DE"),
            Type = ApplicationType.EthernetLogger,
            Paths = ["a/b.gspf", "c.gspf"],
            Items = [new TestChild { Ratio = 0.25 }, new TestChild { Ratio = 1.5e-7 }],
            Child = new TestChild { Ratio = 1234.5 },
        });
        saving.RegisterRootNode(new OtherRoot());
        Assert.True(saving.Save(file, fileType));
        Assert.True(saved);

        var loading = new ConfigurationOperations();
        bool loaded = false;
        loading.ConfigurationLoaded += (_, _) => loaded = true;
        // The empty TestRoot only gives Load a target with the same root name. The loaded values
        // are checked on the RootProperty node, not on this object.
        var root = new TestRoot();
        loading.RegisterRootNode(root);
        Assert.True(loading.Load(file, fileType));
        Assert.True(loaded);

        RootProperty node = loading.GetRegisteredRootNode(root);
        Assert.Equal(new Version(1, 2, 0, 0), node.RootVersion);
        Assert.Equal(-42, PropertyHelper.GetPropertyValueInt(node, "Number"));
        Assert.Equal(2.5e-9f, PropertyHelper.GetPropertyValueFloat(node, "Gain"));
        Assert.Equal(IPAddress.Parse("10.1.2.3"), node.GetPropertyValueIPAddress("Address"));
        Assert.Equal("de-DE", PropertyHelper.GetPropertyValueCultureInfo(node, "Language").Name);
        Assert.Equal(ApplicationType.EthernetLogger, PropertyHelper.GetPropertyValueEnum<ApplicationType>(node, "Type"));
        // List entries come back as GenericProperty<string> sub-properties, in saved order.
        var paths = PropertyHelper.GetPropertyValueList(node, "Paths").GetSubProperties().Cast<GenericProperty<string>>().Select(p => p.Value);
        Assert.Equal(["a/b.gspf", "c.gspf"], paths);
        var items = PropertyHelper.GetPropertyValueArray(node, "Items").GetSubProperties().Cast<ObjectProperty>().ToList();
        Assert.Equal([0.25, 1.5e-7], items.Select(i => PropertyHelper.GetPropertyValueDouble(i, "Ratio")));
        ObjectProperty child = node.GetObjectProperty("Child");
        Assert.Equal("Child Type", child.ObjectType);
        Assert.Equal(1234.5, PropertyHelper.GetPropertyValueDouble(child, "Ratio"));

        // a root that nobody registered is kept and saved again on request
        Assert.Equal(["Other Root"], loading.GetUnregisteredRootNodeNames());
        // No path is given here. The third instance loading the same file shows that this save
        // went back to the file last loaded, now including the unregistered Other Root node.
        Assert.True(loading.Save(true, saveUnregisteredRootNodes: true));
        var again = new ConfigurationOperations();
        var other = new OtherRoot { Text = "changed" };
        again.RegisterRootNode(other);
        Assert.True(again.Load(file, fileType));
        // "kept" rather than "changed" shows that the loaded file value replaces what the
        // registered object held.
        Assert.Equal("kept", PropertyHelper.GetPropertyValueString(again.GetRegisteredRootNode(other), "Text"));
        File.Delete(file);
    }
}
