using SelreBex.Logging;
using SelreBex.SoftwareConfiguration.Converter;
using SelreBex.SoftwareConfiguration.Items;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;


namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// Class for Configuration Management: Save, Load
    /// </summary>
    public class ConfigurationOperations : IDisposable
    {
        #region Vars

        /// <summary>
        /// Gets the configuration file.
        /// </summary>
        /// <value>
        /// The configuration file.
        /// </value>
        public FileInfo ConfigurationFile { get; private set; }

        /// <summary>
        /// Gets the type of the configuration file.
        /// </summary>
        /// <value>
        /// The type of the configuration file.
        /// </value>
        public ConfigurationFileType ConfigurationFileType { get; private set; }
        
        /// <summary>
        /// Gets a value indicating whether this instance has configuration changed since the last loaded/saved configuration or no previous Configuration is known.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has configuration changed; otherwise, <c>false</c>.
        /// </value>
        public bool HasConfigurationChanged
        {
            get
            {
                try
                {
                    // Any exception while a root node compares its state is treated as a change,
                    // so the result is then true.
                    return registeredRootNodes.Values.Any(rootNode => rootNode.HasConfigurationChanged());
                }
                catch 
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// The registered root nodes
        /// </summary>
        private readonly Dictionary<string, RegisteredRootNode> registeredRootNodes = new();
        /// <summary>
        /// The unregistered root nodes
        /// </summary>
        private readonly Dictionary<string, RootProperty> unregisteredRootNodes = new();

        /// <summary>
        /// The lock file writing
        /// </summary>
        private readonly object lockFileWriting = new();
        #endregion

        #region Events

        /// <summary>
        /// Occurs when [configuration loaded].
        /// </summary>
        public event EventHandler ConfigurationLoaded = delegate { };

        /// <summary>
        /// Occurs when [configuration saved].
        /// </summary>
        public event EventHandler ConfigurationSaved = delegate { };

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationOperations"/> class.
        /// </summary>
        public ConfigurationOperations()
        {

        }

        #region Save

        /// <summary>
        /// Saves the used configuration in the specified file path..
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="contentType">Type of the content.</param>
        /// <param name="overrideProjectFile">if set to <c>true</c> [override project file].</param>
        /// <param name="saveUnregisteredRootNodes">if set to <c>true</c> [save unregistered root nodes].</param>
        /// <returns>
        /// Success of saving
        /// </returns>
        public bool Save(string filePath, ConfigurationFileType contentType = ConfigurationFileType.UNKNOWN, bool overrideProjectFile = false, bool saveUnregisteredRootNodes = false)
        {
            // For an extension that is not recognized, SetFilePath clears ConfigurationFile, and
            // Save then logs and returns false.
            SetFilePath(filePath, contentType);
            return Save(overrideProjectFile, saveUnregisteredRootNodes);
        }

        /// <summary>
        /// Saves the used configuration in the already specified file path.
        /// </summary>
        /// <param name="overrideProjectFile">if set to <c>true</c> [override project file].</param>
        /// <param name="saveUnregisteredRootNodes">if set to <c>true</c> [save unregistered root nodes].</param>
        /// <returns>
        /// Success of saving
        /// </returns>
        public bool Save(bool overrideProjectFile = false, bool saveUnregisteredRootNodes = false)
        {
            // Only Save takes this lock. Load, LoadContent and registration do not serialize with
            // it.
            lock(lockFileWriting)
            {
                // Refresh is needed so Exists reflects the disk now rather than the state cached
                // when the FileInfo was created.
                ConfigurationFile?.Refresh();
                if (ConfigurationFile == null)
                {
                    MessageLogger.Log(string.Empty, "Configuration not saved. No file set.", MessageType.Debug);
                    return false;
                }

                if (ConfigurationFile.Exists && !overrideProjectFile)
                {
                    MessageLogger.Log(string.Empty, "Configuration not saved. File already exists.\r\nFile: " + ConfigurationFile.FullName, MessageType.Debug);
                    return false;
                }

                // Only XML and Binary have converters. JSON and INI paths are accepted by
                // SetFilePath, but Save and Load return false for them.
                BaseConverter targetConverter = CreateFileConverter();
                if (targetConverter == null)
                {
                    MessageLogger.Log(string.Empty, "Configuration not saved. No converter available.\r\nFile: " + ConfigurationFile.FullName, MessageType.Debug);
                    return false;
                }

                // ToString refreshes every registered node before serializing, so the file holds
                // the objects' values at this moment.
                File.WriteAllText(ConfigurationFile.FullName, ToString(saveUnregisteredRootNodes, targetConverter));
                ConfigurationFile.Refresh();
                MessageLogger.Log(string.Empty, "Configuration saved: " + ConfigurationFile.FullName, MessageType.Notification);

                OnConfigurationSaved();
                return true;
            }
        }
        #endregion

        #region Load

        /// <summary>
        /// Loads the content of the specified resource stream.
        /// </summary>
        /// <param name="resourceStream">The resource stream.</param>
        /// <returns>
        /// Success of loading
        /// </returns>
        public bool LoadStream(Stream resourceStream)
        {
            // The XML converter is always used here, whatever ConfigurationFileType is, and
            // ConfigurationFile is left untouched.
            List<RootProperty> rootProperties = new XmlFileConverter().Deserialize(new StreamReader(resourceStream).ReadToEnd());
            // Previously parked contents are cleared first. Registered nodes whose names are
            // missing from the new content keep their current property.
            ResetUnregisteredRootNodes();
            foreach (RootProperty rootProperty in rootProperties)
            {
                bool bFound = false;
                foreach (string registeredName in registeredRootNodes.Keys)
                {
                    if (registeredName == rootProperty.Name)
                    {
                        registeredRootNodes[registeredName].SetRootProperty(rootProperty);
                        bFound = true;
                        break;
                    }
                }

                if (!bFound)
                {
                    // A second unregistered root with the same name throws here. The roots before
                    // it have already been applied, and ConfigurationLoaded is not raised.
                    unregisteredRootNodes.Add(rootProperty.Name, rootProperty);
                }
            }
            OnConfigurationLoaded();
            return true;
        }

        /// <summary>
        /// Loads a configuration file from the given path. The <see cref="ConfigurationFileType"/> is defined by the fileextension.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="contentType">Type of the content.</param>
        /// <returns>
        /// Success of loading
        /// </returns>
        public bool Load(string filePath, ConfigurationFileType contentType = ConfigurationFileType.UNKNOWN)
        {
            SetFilePath(filePath, contentType);
            return Load();
        }

        /// <summary>
        /// Loads a configuration file, which is already defined by the <see cref="ConfigurationOperations.ConfigurationFile" /> with the in <see cref="ConfigurationOperations.ConfigurationFile" /> definded <see cref="ConfigurationFileType"/>
        /// </summary>
        /// <returns>
        /// Success of loading
        /// </returns>
        public bool Load()
        {
            ConfigurationFile?.Refresh();
            // Unlike Save, loading requires the file to exist already.
            if (ConfigurationFile == null || !ConfigurationFile.Exists)
            {
                string sInfo = ConfigurationFile == null ? "Not file Konfigurated" : ConfigurationFile.FullName;
                MessageLogger.Log(string.Empty, "Configuration not loaded. No file found.\r\nFile: " + sInfo, MessageType.Debug);
                return false;
            }

            BaseConverter converter = CreateFileConverter();
            if (converter == null)
            {
                MessageLogger.Log(string.Empty, "Configuration not loaded. No converter available.\r\nFile: " + ConfigurationFile.FullName, MessageType.Debug);
                return false;
            }

            // LoadContent raises ConfigurationLoaded. Read and parse exceptions propagate to the
            // caller.
            LoadContent(File.ReadAllText(ConfigurationFile.FullName), converter);
            MessageLogger.Log(string.Empty, "Configuration loaded.\r\nFile: " + ConfigurationFile.FullName, MessageType.Notification);
            return true;
        }
        #endregion
        #region Utility

        /// <summary>
        /// Sets the configuration file, which will be used for loading and saving.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="contentType">Type of the content.</param>
        public void SetFilePath(string filePath, ConfigurationFileType contentType = ConfigurationFileType.UNKNOWN)
        {
            // A null or empty filePath makes the FileInfo constructor throw.
            FileInfo file = new FileInfo(filePath);
            switch(contentType)
            {
                case ConfigurationFileType.UNKNOWN:
                    // Binary is never inferred from the extension and must be passed explicitly.
                    // The extension match ignores case.
                    if (file.Extension.Equals(".xml", StringComparison.OrdinalIgnoreCase))
                    {
                        ConfigurationFile = file;
                        ConfigurationFileType = ConfigurationFileType.XML;
                    }
                    else if (file.Extension.Equals(".json", StringComparison.OrdinalIgnoreCase))
                    {
                        ConfigurationFile = file;
                        ConfigurationFileType = ConfigurationFileType.JSON;
                    }
                    else if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
                    {
                        ConfigurationFile = file;
                        ConfigurationFileType = ConfigurationFileType.INI;
                    }
                    else
                    {
                        // An unrecognized extension also discards any file set before, so later
                        // Save or Load calls fail instead of using the old path.
                        ConfigurationFile = null;
                        ConfigurationFileType = ConfigurationFileType.UNKNOWN;
                    }
                    break;
                case ConfigurationFileType.XML:
                case ConfigurationFileType.JSON:
                case ConfigurationFileType.INI:
                case ConfigurationFileType.Binary:
                    ConfigurationFile = file;
                    ConfigurationFileType = contentType;
                    break;
                // This catches values outside the enum, such as integers cast to
                // ConfigurationFileType.
                default:
                    ConfigurationFile = null;
                    ConfigurationFileType = ConfigurationFileType.UNKNOWN;
                    break;
            }

            if (ConfigurationFile != null)
                MessageLogger.Log(string.Empty, "Set file path: " + filePath, MessageType.Debug);
            else
                MessageLogger.Log(string.Empty, "FileType unknown: " + filePath, MessageType.Debug);
        }
        #endregion

        #region RootNodes

        /// <summary>
        /// Registers the root node.
        /// </summary>
        /// <param name="rootNode">The root node.</param>
        /// <returns>
        /// Success of registration
        /// </returns>
        /// <exception cref="SelreBex.SoftwareConfiguration.RootAttributeMissingException">rootNode</exception>
        public bool RegisterRootNode(object rootNode)
        {
            // A null rootNode throws NullReferenceException here, before the attribute check.
            RootNodeAttribute rootAttribute = rootNode.GetType().GetCustomAttribute<RootNodeAttribute>(true) ?? throw new RootAttributeMissingException(nameof(rootNode));

            // A second object with the same root name is rejected, and the first one stays
            // registered.
            if (registeredRootNodes.ContainsKey(rootAttribute.Name))
                return false;

            RegisteredRootNode registeredRootNode;
            // Content loaded before registration was parked as unregistered. Taking it over and
            // removing it keeps it from also being saved as unregistered.
            if (unregisteredRootNodes.TryGetValue(rootAttribute.Name, out RootProperty rootProperty) && rootProperty != null)
            {
                registeredRootNode = new RegisteredRootNode(rootNode, rootProperty);
                _ = unregisteredRootNodes.Remove(rootAttribute.Name);
            }
            else
                registeredRootNode = new RegisteredRootNode(rootNode);

            registeredRootNodes.Add(registeredRootNode.Name, registeredRootNode);

            return true;
        }

        /// <summary>
        /// Deregisters the root node.
        /// </summary>
        /// <param name="rootNode">The root node.</param>
        /// <returns>
        /// Success of deregistration
        /// </returns>
        /// <exception cref="SelreBex.SoftwareConfiguration.RootAttributeMissingException">rootNode</exception>
        public bool DeregisterRootNode(object rootNode)
        {
            // Removal goes by root name, so any object whose type carries the same name
            // deregisters the registered one.
            RootNodeAttribute rootAttribute = rootNode.GetType().GetCustomAttribute<RootNodeAttribute>(true) ?? throw new RootAttributeMissingException(nameof(rootNode));

            // An unknown name also returns true, so the result never signals absence.
            if (!registeredRootNodes.ContainsKey(rootAttribute.Name))
                return true;

            _ = registeredRootNodes.Remove(rootAttribute.Name);
            return true;
        }

        /// <summary>
        /// Deregisters all root nodes.
        /// </summary>
        public void ResetUnregisteredRootNodes()
        {
            // Only the parked, unregistered contents are cleared. Registered root nodes stay.
            unregisteredRootNodes.Clear();
        }

        /// <summary>
        /// Gets the list of unregistered root node names.
        /// </summary>
        /// <returns>
        /// List of root node names
        /// </returns>
        public List<string> GetUnregisteredRootNodeNames()
        {
            var tmpList = new List<string>();
            // A new list is returned in every case, so callers can change it without touching the
            // dictionary.
            if (this.unregisteredRootNodes.Count > 0)
                tmpList = this.unregisteredRootNodes.Keys.ToList<string>();

            return tmpList;
        }

        /// <summary>
        /// Gets the unregistered root node.
        /// </summary>
        /// <param name="rootNodeName">Name of the root node.</param>
        /// <returns></returns>
        public RootProperty GetUnregisteredRootNode(string rootNodeName)
        {
            // An unknown name returns null. A null name makes TryGetValue throw
            // ArgumentNullException.
            return unregisteredRootNodes.TryGetValue(rootNodeName, out RootProperty value) ? value : null;
        }

        /// <summary>
        /// Gets the registered root node.
        /// </summary>
        /// <param name="rootNode">The root node.</param>
        /// <returns></returns>
        /// <exception cref="SelreBex.SoftwareConfiguration.RootAttributeMissingException">rootNode</exception>
        public RootProperty GetRegisteredRootNode(object rootNode)
        {
            RootNodeAttribute rootAttribute = rootNode.GetType().GetCustomAttribute<RootNodeAttribute>(true) ?? throw new RootAttributeMissingException(nameof(rootNode));
            // No refresh happens here, unlike in ToString.
            return registeredRootNodes.TryGetValue(rootAttribute.Name, out RegisteredRootNode value)
                ? value.CurrentRootProperty
                : null;
        }
        #endregion

        #region Serialization

        /// <summary>
        /// Tos the string.
        /// </summary>
        /// <param name="saveUnregisteredRootNodes">if set to <c>true</c> [save unregistered root nodes].</param>
        /// <param name="fileConverter">The file converter.</param>
        /// <returns></returns>
        public string ToString(bool saveUnregisteredRootNodes = false, BaseConverter fileConverter = null)
        {
            fileConverter ??= new XmlFileConverter();
            // This updates every registered node, so calling ToString has side effects on their
            // CurrentRootProperty.
            RefreshProjectRootNodes();

            List<RootProperty> rootProperties = registeredRootNodes.Values.Select(x => x.CurrentRootProperty).ToList();

            // Unregistered roots are appended after the registered ones, so content without a live
            // owner survives a save when requested.
            if (saveUnregisteredRootNodes)
            {
                foreach (RootProperty unregisteredRootNode in this.unregisteredRootNodes.Values)
                {
                    rootProperties.Add(unregisteredRootNode);
                }
            }

            return fileConverter.Serialize(rootProperties);
        }

        #endregion

        #region Deserialization
        /// <summary>
        /// Loads the content.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="fileConverter">The file converter.</param>
        public void LoadContent(string content, BaseConverter fileConverter = null)
        {
            fileConverter ??= new XmlFileConverter();
            List<RootProperty> rootProperties = fileConverter.Deserialize(content);
            // The rules are the same as in LoadStream. Parked contents are replaced, and a
            // duplicate unregistered name throws before the event is raised.
            ResetUnregisteredRootNodes();
            foreach (RootProperty rootProperty in rootProperties)
            {
                bool bFound = false;
                foreach (string registeredName in registeredRootNodes.Keys)
                {
                    if (registeredName == rootProperty.Name)
                    {
                        registeredRootNodes[registeredName].SetRootProperty(rootProperty);
                        bFound = true;
                        break;
                    }
                }

                if (!bFound)
                {
                    unregisteredRootNodes.Add(rootProperty.Name, rootProperty);
                }
            }
            OnConfigurationLoaded();
        }
        #endregion

        #region Private

        /// <summary>
        /// Refreshes the project root nodes.
        /// </summary>
        private void RefreshProjectRootNodes()
        {
            foreach (RegisteredRootNode rootNode in registeredRootNodes.Values)
            {
                rootNode.RefreshRootProperty();
            }
        }

        /// <summary>
        /// Creates the type of the file converter.
        /// </summary>
        /// <returns></returns>
        private BaseConverter CreateFileConverter()
        {
            // Every type other than XML and Binary, including UNKNOWN, yields null, which callers
            // treat as unsupported.
            BaseConverter converter = null;
            if (ConfigurationFileType == ConfigurationFileType.XML)
                converter = new XmlFileConverter();
            else if (ConfigurationFileType == ConfigurationFileType.Binary)
                converter = new BinaryFileConverter();

            return converter;
        }

        /// <summary>
        /// Throws the  <see cref="ConfigurationLoaded"/> event.
        /// </summary>
        private void OnConfigurationLoaded()
        {
            // Both events start with an empty handler, so raising them never needs a null check.
            ConfigurationLoaded(this, EventArgs.Empty);
        }

        /// <summary>
        /// Throws the  <see cref="ConfigurationSaved"/> event.
        /// </summary>
        private void OnConfigurationSaved()
        {
            ConfigurationSaved(this, EventArgs.Empty);
        }

        #endregion

        #region Dispose
        /// <summary>
        /// To detect redundant calls
        /// </summary>
        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The keys are copied first so the dictionary is not changed while its key
                    // collection is enumerated. Unregistered contents are kept, and the root node
                    // objects themselves are not disposed.
                    foreach (var rootNodeName in registeredRootNodes.Keys.ToList())
                        _ = registeredRootNodes.Remove(rootNodeName);
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
