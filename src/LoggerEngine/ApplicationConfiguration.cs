/*
 * Holds the application settings and the list of recently used project files, and moves them to
 * and from the configuration store. Saving goes through ManuallyCreateRootProperty, which builds
 * the root node either by hand in an older fixed layout or from the property attributes. Loading
 * happens when SaveOperations raises ConfigurationLoaded, whose handler reads the node according
 * to its stored version. Every read and write filters the project path list to existing .gspf
 * files and orders it newest-access first; when that filtering changes the list, the configuration
 * is saved again at once.
 */
using SelreBex.SoftwareConfiguration;
using SelreBex.SoftwareConfiguration.Attributes;
using SelreBex.SoftwareConfiguration.Interfaces;
using SelreBex.SoftwareConfiguration.Items;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace LoggerEngine
{
    [RootNode("Application Configuration", "1.0.2")]
    public class ApplicationConfiguration : IManuallyCreateRootProperty
    {
        /// <summary>
        /// Stored as a list node of strings; it is loaded only from version "1.0.2" nodes and
        /// capped at ten entries by SetProjectPath.
        /// </summary>
        [ListProperty("Project Paths", PropertyDataType.GENERIC)] private List<string> _lastProjectPaths = [];
        private readonly MainOperations _mainOperations;

        [GenericProperty("Application Language", GenericDataType.CULTUREINFO)]
        public CultureInfo AppLanguage { get; set; } = new CultureInfo("en-US");

        public ConfigurationOperations SaveOperations { get; private set; }

        [GenericProperty("Enable global log file", GenericDataType.BOOL)]

        public bool EnableGlobalLogFile
        {
            get => _enableGlobalLogFile;
            // The new value reaches the program message writer only on a real change, and only if
            // a MainOperations was supplied. The load handler also goes through this setter, so
            // loading a file applies the stored state.
            set
            {
                if (value == _enableGlobalLogFile) return;
                _enableGlobalLogFile = value;
                _mainOperations?.SetProgramMessageWriterEnableState(_enableGlobalLogFile);
            }
        }

        private bool _enableGlobalLogFile = true;

        [GenericProperty("Enable auto recording", GenericDataType.BOOL)]
        public bool EnableAutoRecording { get; set; } = false;

        [GenericProperty("Enable load last project", GenericDataType.BOOL)]
        public bool EnableLoadLastProject { get; set; } = true;

        [GenericProperty("Enable auto load device configurations", GenericDataType.BOOL)]
        public bool EnableAutoLoadDeviceSettings { get; set; } = true;

        [GenericProperty("Enable auto restart recording", GenericDataType.BOOL)]
        public bool EnableAutoRestartRecording { get; set; } = true;

        /// <summary>
        /// Counts the stored list as it is, without the validation that GetProjectPaths runs, so
        /// the count can include files that no longer exist.
        /// </summary>
        public int ProjectPathsCount => _lastProjectPaths.Count;

        [EnumProperty("File override behaviour", typeof(FileOverrideBehaviour))]
        public FileOverrideBehaviour OverrideBehaviour { get; set; } = FileOverrideBehaviour.AddDateTime;


        /// <summary>
        /// This constructor leaves SaveOperations unset and does not listen for loads, while
        /// ValidateProjectPaths saves through SaveOperations whenever it changes the list.
        /// </summary>
        public ApplicationConfiguration(MainOperations mainOperations) => _mainOperations = mainOperations;

        public ApplicationConfiguration(MainOperations mainOperations, ConfigurationOperations saveOperations)
        {
            _mainOperations = mainOperations;
            SaveOperations = saveOperations;

            // Subscribing here is what lets a later load fill this object's properties.
            SaveOperations.ConfigurationLoaded += SaveOperations_ConfigurationLoaded;
        }

        public List<string> GetProjectPaths()
        {
            // Validation may prune, reorder and save before the copy is returned; the caller gets
            // a new list, so changing it leaves the stored one alone.
            ValidateProjectPaths();

            return _lastProjectPaths.ToList();
        }

        public string GetProjectPath(int index)
        {
            ValidateProjectPaths();
            // An index outside the validated list yields an empty string instead of an exception.
            try
            {
                return _lastProjectPaths[index];
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The path is added only if it names an existing .gspf file and the same string is not
        /// already listed. The list is then sorted newest last-access first and cut to ten. With
        /// ten valid entries, a newly added, just-accessed file pushes out the least recently
        /// accessed one, and the validation after the cut removes files that vanished.
        /// </summary>
        public void SetProjectPath(string path)
        {
            var addedFile = new FileInfo(path);
            if (addedFile.Exists && addedFile.Extension == ".gspf")
            {
                if (!_lastProjectPaths.Contains(path)) _lastProjectPaths.Add(path);
            }

            var sortedByLastAccessTime = SortByLastAccessTime(_lastProjectPaths);

            _lastProjectPaths = sortedByLastAccessTime.Take(10).ToList();

            ValidateProjectPaths();
        }

        public RootProperty ManuallyCreateRootProperty()
        {
            RootProperty root;

            if (_mainOperations.Enviroment.Application == SelreBex.ApplicationType.ADMAPP)
            {
                root = new RootProperty(AttributHelper.GetRootAttributName(this), new Version("1.0.1.0"));

                root.Add(new GenericProperty<CultureInfo>(AttributHelper.GetPropertyName(this, nameof(AppLanguage)), AppLanguage));
                root.Add(new GenericProperty<bool>(AttributHelper.GetPropertyName(this, nameof(EnableGlobalLogFile)), EnableGlobalLogFile));
                root.Add(new GenericProperty<bool>(AttributHelper.GetPropertyName(this, nameof(EnableAutoRecording)), EnableAutoRecording));
                root.Add(new GenericProperty<bool>(AttributHelper.GetPropertyName(this, nameof(EnableAutoLoadDeviceSettings)), EnableAutoLoadDeviceSettings));
                root.Add(new GenericProperty<bool>(AttributHelper.GetPropertyName(this, nameof(EnableAutoRestartRecording)), EnableAutoRestartRecording));
                root.Add(new EnumProperty(AttributHelper.GetPropertyName(this, nameof(OverrideBehaviour)), OverrideBehaviour.ToString(), Enum.GetNames<FileOverrideBehaviour>().ToList()));
            }
            else
            {
                root = new RootProperty(AttributHelper.GetRootAttributName(this), AttributHelper.GetRootAttributVersion(this));

                RootNodeConverter.AppendNodeContent(root, this);
            }


            return root;
        }

        /// <summary>
        /// Drops paths that no longer exist or lack the .gspf extension, then sorts the rest. It
        /// saves only when the result differs from the stored list in content or order.
        /// </summary>
        private void ValidateProjectPaths()
        {
            var existingFiles = new List<string>();
            foreach (var path in _lastProjectPaths)
            {
                var file = new FileInfo(path);
                if (file.Exists && file.Extension == ".gspf") existingFiles.Add(path);
            }
            var sortedByLastAccessTime = SortByLastAccessTime(existingFiles);

            // The comparison is by string and the sorted list holds full paths, so a stored
            // relative path also counts as a change and is replaced by its full form.
            if (_lastProjectPaths.SequenceEqual(sortedByLastAccessTime)) return;

            _lastProjectPaths = sortedByLastAccessTime;

            SaveOperations.Save(true, true);
        }

        /// <summary>
        /// The version is matched as text against three known layouts, and any other value throws
        /// ArgumentException. Each sub-property is cast with the null-forgiving operator, so a
        /// missing or differently typed entry ends in an exception instead of keeping the default.
        /// </summary>
        private void SaveOperations_ConfigurationLoaded(object sender, System.EventArgs e)
        {
            RootProperty root = SaveOperations.GetRegisteredRootNode(this);

            switch ($"{root.RootVersion}")
            {
                case "1.0.0.0":
                // The oldest layout stores the language as text and builds a CultureInfo from it;
                // the later layouts read it through the CultureInfo helper.
                AppLanguage = new CultureInfo(PropertyHelper.GetPropertyValueString(root, AttributHelper.GetPropertyName(this, nameof(AppLanguage))));
                EnableGlobalLogFile = ((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(EnableGlobalLogFile))) as GenericProperty<bool>)!).Value;
                EnableAutoRecording = ((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(EnableAutoRecording))) as GenericProperty<bool>)!).Value;
                EnableAutoLoadDeviceSettings = ((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(EnableAutoLoadDeviceSettings))) as GenericProperty<bool>)!).Value;
                EnableAutoRestartRecording = ((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(EnableAutoRestartRecording))) as GenericProperty<bool>)!).Value;
                OverrideBehaviour = Enum.Parse<FileOverrideBehaviour>((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(OverrideBehaviour))) as EnumProperty)!.Value);
                break;
                case "1.0.1.0":
                AppLanguage = PropertyHelper.GetPropertyValueCultureInfo(root, AttributHelper.GetPropertyName(this, nameof(AppLanguage)));
                EnableGlobalLogFile = ((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(EnableGlobalLogFile))) as GenericProperty<bool>)!).Value;
                EnableAutoRecording = ((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(EnableAutoRecording))) as GenericProperty<bool>)!).Value;
                EnableAutoLoadDeviceSettings = ((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(EnableAutoLoadDeviceSettings))) as GenericProperty<bool>)!).Value;
                EnableAutoRestartRecording = ((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(EnableAutoRestartRecording))) as GenericProperty<bool>)!).Value;
                OverrideBehaviour = Enum.Parse<FileOverrideBehaviour>((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(OverrideBehaviour))) as EnumProperty)!.Value);
                break;
                case "1.0.2":
                AppLanguage = PropertyHelper.GetPropertyValueCultureInfo(root, AttributHelper.GetPropertyName(this, nameof(AppLanguage)));
                EnableGlobalLogFile = ((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(EnableGlobalLogFile))) as GenericProperty<bool>)!).Value;
                EnableAutoRecording = ((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(EnableAutoRecording))) as GenericProperty<bool>)!).Value;
                EnableAutoLoadDeviceSettings = ((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(EnableAutoLoadDeviceSettings))) as GenericProperty<bool>)!).Value;
                EnableAutoRestartRecording = ((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(EnableAutoRestartRecording))) as GenericProperty<bool>)!).Value;
                OverrideBehaviour = Enum.Parse<FileOverrideBehaviour>((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(OverrideBehaviour))) as EnumProperty)!.Value);
                EnableLoadLastProject = ((root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(EnableLoadLastProject))) as GenericProperty<bool>)!).Value;

                ListProperty lastProjectPathsNode = (root.GetSubProperty(AttributHelper.GetPropertyName(this, nameof(_lastProjectPaths))) as ListProperty)!;
                // Only string entries become paths and other entry types are skipped; an empty
                // node clears the list. Loaded paths are not validated here but on the next read
                // or SetProjectPath.
                if (lastProjectPathsNode.GetSubProperties().Count > 0)
                {
                    _lastProjectPaths = [];

                    foreach (var subProperty in lastProjectPathsNode.GetSubProperties())
                    {
                        if (subProperty is GenericProperty<string> path)
                        {
                            _lastProjectPaths.Add(path.Value);
                        }
                    }
                }
                else _lastProjectPaths = [];
                break;
                default:
                throw new ArgumentException("Application configuration version unknown.");
            }
        }

        /// <summary>
        /// Sorts by LastAccessTime descending, so the most recently accessed file comes first, and
        /// returns FullName values. Equal times compare as 0, and List.Sort is not stable, so the
        /// order of ties is not fixed.
        /// </summary>
        private static List<string> SortByLastAccessTime(List<string> paths)
        {
            var list = new List<FileInfo>();
            foreach (var path in paths)
            {
                list.Add(new FileInfo(path));
            }

            static int compareByTime(FileInfo fileA, FileInfo fileB)
            {
                if (fileA.LastAccessTime == fileB.LastAccessTime) return 0;
                if (fileA.LastAccessTime > fileB.LastAccessTime) return -1;
                return 1;
            };

            list.Sort(compareByTime);

            return list.Select(file => file.FullName).ToList();
        }
    }
}
