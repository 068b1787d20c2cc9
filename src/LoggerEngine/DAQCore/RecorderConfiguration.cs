/*
 * Holds switches that choose which data streams the recorder writes, in ASCII, table or binary
 * form. It is one shared instance, created on first access. Each boolean is published under the
 * name in its attribute, and SetObjectProperties reloads all of them from a configuration tree by
 * those same names.
 */
using SelreBex.SoftwareConfiguration;
using SelreBex.SoftwareConfiguration.Attributes;
using SelreBex.SoftwareConfiguration.Items;

namespace LoggerEngine.DAQCore
{
    internal class RecorderConfiguration
    {
        private static RecorderConfiguration _instance;

        /// <summary>
        /// Created on first read; every caller then gets the same object.
        /// </summary>
        public static RecorderConfiguration Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new RecorderConfiguration();
                return _instance;
            }
        }

        /// <summary>
        /// The display string also serves as the stored key, because SetObjectProperties looks each
        /// value up through AttributHelper.GetPropertyName. Changing the text therefore changes
        /// which key is read.
        /// </summary>
        [GenericProperty("Record ADMAnet ASCII", GenericDataType.BOOL)]
        public bool ADMAnetASCII { get; internal set; } = true;

        [GenericProperty("Record AddOnBraking ASCII", GenericDataType.BOOL)]
        public bool AddOnBrakingASCII { get; internal set; } = true;

        [GenericProperty("Record AddOnBraking Table", GenericDataType.BOOL)]
        public bool AddOnBrakingTable { get; internal set; } = true;

        [GenericProperty("Record AddOnDelta ASCII", GenericDataType.BOOL)]
        public bool AddOnDeltaASCII { get; internal set; } = true;

        [GenericProperty("Record AddOnLatDev ASCII", GenericDataType.BOOL)]
        public bool AddOnLatDevASCII { get; internal set; } = true;

        [GenericProperty("Record TargetData ASCII", GenericDataType.BOOL)]
        public bool TargetDataASCII { get; internal set; } = true;

        /// <summary>
        /// This is the only switch without an initializer, so it starts as false while all others
        /// start as true.
        /// </summary>
        [GenericProperty("Record SR ASCII", GenericDataType.BOOL)]
        public bool SrASCII { get; internal set; }

        [GenericProperty("Record ADMA Binary", GenericDataType.BOOL)]
        public bool ADMABinary { get; internal set; } = true;

        [GenericProperty("Record GNSS Binary", GenericDataType.BOOL)]
        public bool GNSSBinary { get; internal set; } = true;

        /// <summary>
        /// Only the SR switch is read inside a try block. For every other switch, a failed read
        /// leaves that switch and all the ones after it unchanged.
        /// </summary>
        public void SetObjectProperties(ObjectProperty objectProperty)
        {
            ADMAnetASCII = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(ADMAnetASCII)));
            AddOnBrakingASCII = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(AddOnBrakingASCII)));
            AddOnBrakingTable = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(AddOnBrakingTable)));
            AddOnDeltaASCII = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(AddOnDeltaASCII)));
            AddOnLatDevASCII = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(AddOnLatDevASCII)));
            TargetDataASCII = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(TargetDataASCII)));
            // The SR value is first read under its attribute name. If that fails, it is read under
            // the second key "Record Steering Robot ASCII".
            try
            {
                SrASCII = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(SrASCII)));
            }
            catch
            {
                try
                {
                    SrASCII = PropertyHelper.GetPropertyValueBool(objectProperty, "Record Steering Robot ASCII");
                }
                catch
                {
                    // When neither key can be read, recording stays off, matching the property's
                    // default.
                    SrASCII = false;
                }
            }
            ADMABinary = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(ADMABinary)));
            GNSSBinary = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(GNSSBinary)));
        }
    }
}
