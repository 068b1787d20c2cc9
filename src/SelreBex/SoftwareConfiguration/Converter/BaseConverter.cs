/*
 * Contract for converters that turn a list of root setting nodes into text and back again.
 */
using System.Collections.Generic;

using SelreBex.SoftwareConfiguration.Items;

namespace SelreBex.SoftwareConfiguration.Converter
{
    public abstract class BaseConverter
    {
        public abstract string Serialize(List<RootProperty> settingRootNodes);

        public abstract List<RootProperty> Deserialize(string content);
    }
}
