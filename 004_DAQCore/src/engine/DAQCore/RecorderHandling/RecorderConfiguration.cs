using SelreBex.SoftwareConfiguration;
using SelreBex.SoftwareConfiguration.Attributes;
using SelreBex.SoftwareConfiguration.Items;

namespace LoggerEngine.DAQCore
{
    internal class RecorderConfiguration
    {
        private static RecorderConfiguration _instance;

        public static RecorderConfiguration Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new RecorderConfiguration();
                return _instance;
            }
        }

        [GenericProperty("Record ADMAnet ASCII", GenericDataType.Boolean)]
        public bool ADMAnetASCII { get; internal set; } = true;

        [GenericProperty("Record AddOnBraking ASCII", GenericDataType.Boolean)]
        public bool AddOnBrakingASCII { get; internal set; } = true;

        [GenericProperty("Record AddOnBraking Table", GenericDataType.Boolean)]
        public bool AddOnBrakingTable { get; internal set; } = true;

        [GenericProperty("Record AddOnDelta ASCII", GenericDataType.Boolean)]
        public bool AddOnDeltaASCII { get; internal set; } = true;

        [GenericProperty("Record AddOnLatDev ASCII", GenericDataType.Boolean)]
        public bool AddOnLatDevASCII { get; internal set; } = true;

        [GenericProperty("Record TargetData ASCII", GenericDataType.Boolean)]
        public bool TargetDataASCII { get; internal set; } = true;

        [GenericProperty("Record SR ASCII", GenericDataType.Boolean)]
        public bool SrASCII { get; internal set; }

        [GenericProperty("Record ADMA Binary", GenericDataType.Boolean)]
        public bool ADMABinary { get; internal set; } = true;

        [GenericProperty("Record GNSS Binary", GenericDataType.Boolean)]
        public bool GNSSBinary { get; internal set; } = true;

        public void SetObjectProperties(ObjectProperty objectProperty)
        {
            ADMAnetASCII = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(ADMAnetASCII)));
            AddOnBrakingASCII = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(AddOnBrakingASCII)));
            AddOnBrakingTable = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(AddOnBrakingTable)));
            AddOnDeltaASCII = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(AddOnDeltaASCII)));
            AddOnLatDevASCII = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(AddOnLatDevASCII)));
            TargetDataASCII = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(TargetDataASCII)));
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
                    SrASCII = false;
                }
            }
            ADMABinary = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(ADMABinary)));
            GNSSBinary = PropertyHelper.GetPropertyValueBool(objectProperty, AttributHelper.GetPropertyName(this, nameof(GNSSBinary)));
        }
    }
}
