/*
 * Converts a list of root configuration properties to an XML document string and back. Serialize
 * writes a Root element stamped with the current format version, then walks each property tree
 * recursively by PropertyDataType. It takes element names from xmlNodeName and adds the Name,
 * Readonly and Encrypt attributes only when they differ from their defaults. Deserialize parses
 * the text and stores the Root element's Version in FILE_XML_INTERPRETATION, then rebuilds each
 * tree by mapping element names back to data types. That stored version is instance state that the
 * list readers consult later, so it must be set before any child is read, and concurrent
 * Deserialize calls on one instance would share it.
 */
using SelreBex.SoftwareConfiguration.Items;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace SelreBex.SoftwareConfiguration.Converter
{
    public class XmlFileConverter : BaseConverter
    {
        /// <summary>
        /// Version written into the Root element on every Serialize call, whatever version the last
        /// read file had.
        /// </summary>
        private readonly Version CURRENT_XML_INTERPRETATION = Version.Parse("1.0.1.0");
        private Version FILE_XML_INTERPRETATION = Version.Parse("0.0.0.0");

        private readonly string RootName = "Root";
        /// <summary>
        /// Attribute names used both when writing and when looking attributes up on read, so
        /// changing one breaks reading of files written before the change.
        /// </summary>
        private readonly Dictionary<XMLAttributeType, string> attributeNames = new()
        {
            { XMLAttributeType.Name, "Name" },
            { XMLAttributeType.Type, "Type" },
            { XMLAttributeType.Readonly, "Readonly" },
            { XMLAttributeType.Encrypt, "Encrypt" },
            { XMLAttributeType.EnumValues, "EnumValues" },
            { XMLAttributeType.Version, "Version" }
        };

        /// <summary>
        /// Values of the Type attribute on generic elements; DeserializePropertyDataTypeAttribute
        /// looks them up in reverse, so each string must stay unique.
        /// </summary>
        private readonly Dictionary<GenericDataType, string> genericDataTypeNames = new()
        {
            { GenericDataType.UINT, "UINT" },
            { GenericDataType.INT, "INT" },
            { GenericDataType.STRING, "STRING" },
            { GenericDataType.BOOL, "BOOL" },
            { GenericDataType.DOUBLE, "DOUBLE" },
            { GenericDataType.FLOAT, "FLOAT" },
            { GenericDataType.DECIMAL, "DECIMAL" },
            { GenericDataType.IP, "IP" },
            { GenericDataType.VERSION, "VERSION" },
            { GenericDataType.CULTUREINFO, "CULTUREINFO" },
            { GenericDataType.UNIT, "UNIT" },
        };

        /// <summary>
        /// Element name for each property kind; DeserializeProperty reverse-matches element names
        /// against these values, so they must stay unique. SettingProperty maps to ROOT, which has
        /// no case in DeserializeProperty, so a nested SettingProperty element throws.
        /// </summary>
        private readonly Dictionary<PropertyDataType, string> xmlNodeName = new()
        {
            { PropertyDataType.ROOT, "SettingProperty" },
            { PropertyDataType.DICTIONARY, "DictionaryProperty" },
            { PropertyDataType.LIST, "ListProperty"},
            { PropertyDataType.ARRAY, "ArrayProperty"},
            { PropertyDataType.OBJECT, "ObjectProperty"},
            { PropertyDataType.ENUM, "EnumProperty" },
            { PropertyDataType.GENERIC, "GenericProperty" }
        };

        /// <summary>
        /// KeyValuePair wraps dictionary entries, and ListElement wraps one item in the list layout
        /// used by files older than 1.0.1.0.
        /// </summary>
        private readonly Dictionary<SubPropertyDataType, string> subXmlNodeName = new()
        {
            { SubPropertyDataType.KeyValue, "KeyValuePair" },
            { SubPropertyDataType.Element, "ListElement"}
        };

        /// <summary>
        /// Builds the whole document in memory and returns it as text.
        /// </summary>
        public override string Serialize(List<RootProperty> settingRootNodes)
        {
            var xDocument = new XDocument();
            xDocument.Declaration = new XDeclaration("1.0", "UTF-8", "yes");
            var root = new XElement(RootName);
            root.Add(new XAttribute(attributeNames[XMLAttributeType.Version], $"{CURRENT_XML_INTERPRETATION}"));

            foreach (var settingRootNode in settingRootNodes)
            {
                root.Add(SerializeRootProperty(settingRootNode));
            }

            xDocument.Add(root);
            // XDocument.ToString leaves out the declaration, so it is prepended by hand, followed
            // by a CRLF.
            return $"{xDocument.Declaration}\r\n{xDocument}";
        }

        /// <summary>
        /// Throws if the text is not well-formed XML, and any unknown element anywhere in the tree
        /// aborts the whole read.
        /// </summary>
        public override List<RootProperty> Deserialize(string content)
        {
            var root = XDocument.Parse(content).Element(RootName);
            // Must happen before the loop, because DeserializeListProperty reads this field to
            // choose a layout.
            FILE_XML_INTERPRETATION = DeserializeVersionAttribute(root);
            List <RootProperty> rootPropertys = new();

            // Every direct child of Root is read as a root property whatever its element name,
            // because DeserializeRootProperty does not check for SettingProperty.
            foreach (var settingRootNode in root.Elements())
            {
                var rootProperty = DeserializeRootProperty(settingRootNode);
                if (rootProperty is not null)
                {
                    rootPropertys.Add(rootProperty);
                }
            }

            return rootPropertys;
        }

        /// <summary>
        /// Writes the root's own RootVersion, then the common attributes, then one child element
        /// per sub-property in GetSubProperties order.
        /// </summary>
        private XElement SerializeRootProperty(Items.RootProperty rootProperty)
        {
            var xmlNode = new XElement(xmlNodeName[PropertyDataType.ROOT]);
            xmlNode.Add(new XAttribute(attributeNames[XMLAttributeType.Version], $"{rootProperty.RootVersion}"));
            AppendGenericAttributes(rootProperty, xmlNode);

            foreach (var subProperty in rootProperty.GetSubProperties())
            {
                xmlNode.Add(SerializeProperty(subProperty));
            }

            return xmlNode;
        }

        /// <summary>
        /// Dispatches on PropertyDataType and downcasts to the matching class; a ROOT property, or
        /// any kind without a case, ends in PropertyUnknownException carrying the type name.
        /// </summary>
        private XElement SerializeProperty(Items.Property property)
        {
            switch (property.PropertyDataType)
            {
                case PropertyDataType.GENERIC:
                    return SerializeGenericProperty(property);

                case PropertyDataType.ENUM:
                    return SerializeEnumProperty(property as EnumProperty);

                case PropertyDataType.OBJECT:
                    return SerializeObjectProperty(property as ObjectProperty);

                case PropertyDataType.DICTIONARY:
                    return SerializeDictionaryProperty(property as DictionaryProperty<Property, Property>);

                case PropertyDataType.LIST:
                    return SerializeListProperty(property as ListProperty);

                case PropertyDataType.ARRAY:
                    return SerializeArrayProperty(property as ArrayProperty);

            }

            throw new PropertyUnknownException($"{property.PropertyDataType}");
        }

        /// <summary>
        /// Chooses the text and the Type name from the runtime closed generic type. If no case
        /// matches, the value and the Type attribute stay empty, and reading that element back
        /// throws because an empty Type matches no known name.
        /// </summary>
        private XElement SerializeGenericProperty(Items.Property genericProperty)
        {

            string value = string.Empty;
            string header = string.Empty;
            switch (genericProperty)
            {
                case GenericProperty<uint>:
                    var uintProperty = genericProperty as GenericProperty<uint>;
                    value = $"{uintProperty.Value}";
                    header = genericDataTypeNames[GenericDataType.UINT];
                    break;

                case GenericProperty<int>:
                    var intProperty = genericProperty as GenericProperty<int>;
                    value = $"{intProperty.Value}";
                    header = genericDataTypeNames[GenericDataType.INT];
                    break;

                case GenericProperty<string>:
                    var stringProperty = genericProperty as GenericProperty<string>;
                    // A null string adds no content, so the element is empty and reads back as an
                    // empty string.
                    value = stringProperty.Value;
                    header = genericDataTypeNames[GenericDataType.STRING];
                    break;

                case GenericProperty<bool>:
                    var boolProperty = genericProperty as GenericProperty<bool>;
                    // bool prints as True or False, and bool.TryParse accepts these without regard
                    // to case.
                    value = $"{boolProperty.Value}";
                    header = genericDataTypeNames[GenericDataType.BOOL];
                    break;

                case GenericProperty<Double>:
                    var doubleProperty = genericProperty as GenericProperty<Double>;
                    // The invariant culture keeps '.' as the decimal separator, for example 1.5
                    // and not 1,5, to match the invariant parse on read.
                    value = doubleProperty.Value.ToString(CultureInfo.InvariantCulture);
                    header = genericDataTypeNames[GenericDataType.DOUBLE];
                    break;

                case GenericProperty<float>:
                    var floatProperty = genericProperty as GenericProperty<float>;
                    value = floatProperty.Value.ToString(CultureInfo.InvariantCulture);
                    header = genericDataTypeNames[GenericDataType.FLOAT];
                    break;

                case GenericProperty<decimal>:
                    var decimalProperty = genericProperty as GenericProperty<decimal>;
                    value = decimalProperty.Value.ToString(CultureInfo.InvariantCulture);
                    header = genericDataTypeNames[GenericDataType.DECIMAL];
                    break;

                case GenericProperty<IPAddress>:
                    var ipProperty = genericProperty as GenericProperty<IPAddress>;
                    value = $"{ipProperty.Value}";
                    header = genericDataTypeNames[GenericDataType.IP];
                    break;

                case GenericProperty<Version>:
                    var versionProperty = genericProperty as GenericProperty<Version>;
                    value = $"{versionProperty.Value}";
                    header = genericDataTypeNames[GenericDataType.VERSION];
                    break;

                case GenericProperty<CultureInfo>:
                    var cultureInfoProperty = genericProperty as GenericProperty<CultureInfo>;
                    // A CultureInfo prints as its name, such as en-US, which the CultureInfo
                    // constructor accepts on read; the invariant culture prints as an empty
                    // string.
                    value = $"{cultureInfoProperty.Value}";
                    header = genericDataTypeNames[GenericDataType.CULTUREINFO];
                    break;

                case GenericProperty<Unit>:
                    var unitProperty = genericProperty as GenericProperty<Unit>;
                    // A null result from UnitToString is written as an empty element.
                    value = UnitToolBox.UnitToString(unitProperty.Value) ?? "";
                    header = genericDataTypeNames[GenericDataType.UNIT];
                    break;

            }

            // Order of attributes is irrelevant on read, since each attribute is looked up by
            // name.
            var xmlNode = new XElement(xmlNodeName[PropertyDataType.GENERIC], value);
            AppendGenericAttributes(genericProperty, xmlNode);
            xmlNode.Add(new XAttribute(attributeNames[XMLAttributeType.Type], header));
            return xmlNode;
        }

        /// <summary>
        /// Writes the selected value as element text and every allowed value joined with ';' into
        /// EnumValues, for example A, B and C give "A;B;C".
        /// </summary>
        private XElement SerializeEnumProperty(EnumProperty enumProperty)
        {
            var xmlNode = new XElement(xmlNodeName[PropertyDataType.ENUM], enumProperty.Value ?? "");
            AppendGenericAttributes(enumProperty, xmlNode);

            string enumValues = string.Empty;
            foreach (var enumValue in enumProperty.EnumValues)
            {
                enumValues = $"{enumValues}{enumValue};";
            }
            // Each value is appended with a trailing ';', which is trimmed here; with no values
            // the attribute is empty, and that reads back as a list holding one empty string.
            enumValues = enumValues.Trim(';');
            xmlNode.Add(new XAttribute(attributeNames[XMLAttributeType.EnumValues], enumValues));

            return xmlNode;
        }

        /// <summary>
        /// Writes the Type attribute only when ObjectType is non-empty, then serializes each
        /// sub-property recursively.
        /// </summary>
        private XElement SerializeObjectProperty(ObjectProperty objectProperty)
        {
            var xmlNode = new XElement(xmlNodeName[PropertyDataType.OBJECT]);
            AppendGenericAttributes(objectProperty, xmlNode);

            if (objectProperty.ObjectType != string.Empty)
            {
                xmlNode.Add(new XAttribute(attributeNames[XMLAttributeType.Type], objectProperty.ObjectType));
            }

            foreach (var subProperty in objectProperty.GetSubProperties())
            {
                xmlNode.Add(SerializeProperty(subProperty));
            }

            return xmlNode;
        }

        /// <summary>
        /// Each entry becomes its own KeyValuePair element holding the key first and the value
        /// second; the reader depends on that order to tell keys from values.
        /// </summary>
        private XElement SerializeDictionaryProperty(DictionaryProperty<Property, Property> dictionaryProperty)
        {
            var xmlNode = new XElement(xmlNodeName[PropertyDataType.DICTIONARY]);
            AppendGenericAttributes(dictionaryProperty, xmlNode);

            foreach (var key in dictionaryProperty.Keys)
            {
                var keyValuePair = new XElement(subXmlNodeName[SubPropertyDataType.KeyValue]);
                var keyProperty = SerializeProperty(key);
                var valueProperty = SerializeProperty(dictionaryProperty[key]);
                keyValuePair.Add(keyProperty);
                keyValuePair.Add(valueProperty);
                xmlNode.Add(keyValuePair);
            }

            return xmlNode;
        }

        private XElement SerializeListProperty(ListProperty listProperty)
        {
            var xmlNode = new XElement(xmlNodeName[PropertyDataType.LIST]);
            AppendGenericAttributes(listProperty, xmlNode);

            foreach (var subProperty in listProperty.GetSubProperties())
            {
                xmlNode.Add(SerializeProperty(subProperty));
            }
            return xmlNode;
        }

        /// <summary>
        /// Same flat layout as lists, but arrays have only one reader, with no version check.
        /// </summary>
        private XElement SerializeArrayProperty(ArrayProperty arrayProperty)
        {
            var xmlNode = new XElement(xmlNodeName[PropertyDataType.ARRAY]);
            AppendGenericAttributes(arrayProperty, xmlNode);

            foreach (var subProperty in arrayProperty.GetSubProperties())
            {
                xmlNode.Add(SerializeProperty(subProperty));
            }
            return xmlNode;
        }

        /// <summary>
        /// Leaves defaults out: an empty Name, a false Readonly and a false Encrypt add no
        /// attribute. The readers turn a missing attribute back into string.Empty or false, so the
        /// round trip keeps the values. True is written as "True".
        /// </summary>
        private void AppendGenericAttributes(Items.Property property, XElement xmlNode)
        {
            if (property.Name != string.Empty)
            {
                xmlNode.Add(new XAttribute(attributeNames[XMLAttributeType.Name], property.Name));
            }

            if (property.Readonly)
            {
                xmlNode.Add(new XAttribute(attributeNames[XMLAttributeType.Readonly], property.Readonly));
            }

            if (property.Encrypt)
            {
                xmlNode.Add(new XAttribute(attributeNames[XMLAttributeType.Encrypt], property.Encrypt));
            }
        }

        /// <summary>
        /// A missing or malformed Version attribute becomes 0.0.0.0. Children that yield null are
        /// skipped, but unknown element names throw out of DeserializeProperty.
        /// </summary>
        private RootProperty DeserializeRootProperty(XElement rootPropertyElement)
        {
            var name = DeserializeNameAttribute(rootPropertyElement);
            var version = DeserializeVersionAttribute(rootPropertyElement);
            var readOnly = DeserializeReadonlyAttribute(rootPropertyElement);
            var encrypt = DeserializeEncryptAttribute(rootPropertyElement);
            var rootProperty = new RootProperty(name, version, readOnly, encrypt);

            foreach (var element in rootPropertyElement.Elements())
            {
                var property = DeserializeProperty(element);
                if (property is null) continue;
                rootProperty.Add(property);
            }

            return rootProperty;
        }

        /// <summary>
        /// Reverse-looks-up the element name in xmlNodeName, then dispatches to the reader for that
        /// kind; both an unknown name and SettingProperty, which maps to ROOT, throw
        /// PropertyUnknownException.
        /// </summary>
        private Items.Property DeserializeProperty(XElement element)
        {
            var dataType = PropertyDataType.ROOT;
            var matchFound = false;
            foreach (var pair in xmlNodeName)
            {
                if (pair.Value == $"{element.Name}")
                {
                    dataType = pair.Key;
                    matchFound = true;
                    break;
                }
            }

            if (!matchFound) throw new PropertyUnknownException();

            switch (dataType)
            {
                case PropertyDataType.GENERIC:
                    return DeserializeGenericProperty(element);

                case PropertyDataType.ENUM:
                    return DeserializeEnumProperty(element);

                case PropertyDataType.OBJECT:
                    return DeserializeObjectProperty(element);

                case PropertyDataType.DICTIONARY:
                    return DeserializeDictionaryProperty(element);

                case PropertyDataType.LIST:
                    return DeserializeListProperty(element);

                case PropertyDataType.ARRAY:
                    return DeserializeArrayProperty(element);
            }

            throw new PropertyUnknownException();

        }

        /// <summary>
        /// The Type attribute selects the parser. A missing or unknown Type, or text the parser
        /// rejects, raises GenericPropertyUnknownException instead of falling back to a default.
        /// </summary>
        private Items.Property DeserializeGenericProperty(XElement element)
        {
            var name = DeserializeNameAttribute(element);
            var readOnly = DeserializeReadonlyAttribute(element);
            var encrypt = DeserializeEncryptAttribute(element);
            var propertyDataType = DeserializePropertyDataTypeAttribute(element);

            switch (propertyDataType)
            {
                case GenericDataType.UINT:
                    // The integer parsers use the current culture, the same culture that string
                    // interpolation used when writing the value.
                    if (uint.TryParse(element.Value, out uint uintValue))
                    {
                        return new GenericProperty<uint>(name, uintValue, readOnly, encrypt);
                    }
                    throw new GenericPropertyUnknownException();

                case GenericDataType.INT:
                    if (int.TryParse(element.Value, out var intValue))
                    {
                        return new GenericProperty<int>(name, intValue, readOnly, encrypt);
                    }
                    throw new GenericPropertyUnknownException();

                case GenericDataType.STRING:
                    // No parsing is done, so any text, including empty, becomes the value.
                    return new GenericProperty<string>(name, element.Value, readOnly, encrypt);

                case GenericDataType.BOOL:
                    if (bool.TryParse(element.Value, out var boolValue))
                    {
                        return new GenericProperty<bool>(name, boolValue, readOnly, encrypt);
                    }
                    throw new GenericPropertyUnknownException();

                case GenericDataType.DOUBLE:
                    // NumberStyles.Number with invariant culture takes forms like -2 or 1,000.5,
                    // and AllowExponent also accepts exponent notation such as 1E-05, which
                    // double.ToString can produce for very small or large values.
                    if (double.TryParse(element.Value, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out var doubleValue))
                    {
                        return new GenericProperty<double>(name, doubleValue, readOnly, encrypt);
                    }
                    throw new GenericPropertyUnknownException();

                case GenericDataType.FLOAT:
                    if (float.TryParse(element.Value, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out var floatValue))
                    {
                        return new GenericProperty<float>(name, floatValue, readOnly, encrypt);
                    }
                    throw new GenericPropertyUnknownException();

                case GenericDataType.DECIMAL:
                    // Parsed without AllowExponent, matching decimal.ToString, which writes plain
                    // digits.
                    if (decimal.TryParse(element.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out var decimalValue))
                    {
                        return new GenericProperty<decimal>(name, decimalValue, readOnly, encrypt);
                    }
                    throw new GenericPropertyUnknownException();

                case GenericDataType.IP:
                    if (IPAddress.TryParse(element.Value, out IPAddress? ipValue))
                    {
                        return new GenericProperty<IPAddress>(name, ipValue, readOnly, encrypt);
                    }
                    throw new GenericPropertyUnknownException();

                case GenericDataType.VERSION:
                    if (Version.TryParse(element.Value, out Version? versionValue))
                    {
                        return new GenericProperty<Version>(name, versionValue, readOnly, encrypt);
                    }
                    throw new GenericPropertyUnknownException();

                case GenericDataType.CULTUREINFO:
                    // The CultureInfo constructor throws for names it does not know; that failure
                    // is mapped to the same exception the other types use.
                    try
                    {
                        return new GenericProperty<CultureInfo>(name, new CultureInfo(element.Value), readOnly, encrypt);
                    }
                    catch
                    { throw new GenericPropertyUnknownException(); }

                case GenericDataType.UNIT:
                    // The text goes to UnitToolBox.StringToUnit unchecked, with no error mapping
                    // here.
                    return new GenericProperty<Unit>(name, UnitToolBox.StringToUnit(element.Value), readOnly, encrypt);
            }

            throw new GenericPropertyUnknownException();
        }

        /// <summary>
        /// The selected value is not checked against the allowed values. Splitting on ';' turns a
        /// missing EnumValues attribute into one empty entry.
        /// </summary>
        private EnumProperty DeserializeEnumProperty(XElement element)
        {
            var name = DeserializeNameAttribute(element);
            var readOnly = DeserializeReadonlyAttribute(element);
            var encrypt = DeserializeEncryptAttribute(element);

            var enumValues = DeserializeAttribute(element, XMLAttributeType.EnumValues).Split(';').ToList();

            return new EnumProperty(name, element.Value, enumValues, readOnly, encrypt);
        }

        /// <summary>
        /// Without a Type attribute the object type falls back to the element's Name. For example,
        /// Name="Motor" with no Type gives ObjectType "Motor", and the next Serialize then writes
        /// Type="Motor", because ObjectType is no longer empty.
        /// </summary>
        private ObjectProperty DeserializeObjectProperty(XElement element)
        {
            var name = DeserializeNameAttribute(element);
            var readOnly = DeserializeReadonlyAttribute(element);
            var encrypt = DeserializeEncryptAttribute(element);
            var objectProperty = new ObjectProperty(name, readOnly, encrypt);

            var type = DeserializeAttribute(element, XMLAttributeType.Type);
            if (type != string.Empty)
            {
                objectProperty.ObjectType = type;
            }
            else
            {
                objectProperty.ObjectType = name;
            }

            foreach (var subElement in element.Elements())
            {
                var property = DeserializeProperty(subElement);
                if (property is null) continue;
                objectProperty.Add(property);
            }

            return objectProperty;
        }

        /// <summary>
        /// Children not named KeyValuePair are ignored. A KeyValuePair may hold several key/value
        /// pairs in sequence. If any KeyValuePair has an odd number of children, the method returns
        /// null and drops entries already read, and every caller skips null results, so the
        /// dictionary disappears from its parent without an error.
        /// </summary>
        private DictionaryProperty<Items.Property, Items.Property>? DeserializeDictionaryProperty(XElement dictNode)
        {
            var name = DeserializeNameAttribute(dictNode);
            var readOnly = DeserializeReadonlyAttribute(dictNode);
            var encrypt = DeserializeEncryptAttribute(dictNode);
            var dictionaryProperty = new DictionaryProperty<Items.Property, Items.Property>(name, readOnly, encrypt);

            foreach (var element in dictNode.Elements())
            {
                if (element.Name == subXmlNodeName[SubPropertyDataType.KeyValue])
                {
                    var pairElements = element.Elements().ToList();
                    if (pairElements.Count % 2 == 0)
                    {
                        // With 4 children, i = 0 reads elements 0 and 1 as key and value, and i =
                        // 1 reads elements 2 and 3.
                        for (int i = 0; i < pairElements.Count / 2; i++)
                        {
                            var keyProperty = DeserializeProperty(pairElements[2 * i]);
                            var valueProperty = DeserializeProperty(pairElements[2 * i + 1]);
                            if (keyProperty is not null && valueProperty is not null)
                            {
                                dictionaryProperty.Add(keyProperty, valueProperty);
                            }
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            return dictionaryProperty;
        }

        private ListProperty? DeserializeListProperty(XElement listNode)
        {
            if (FILE_XML_INTERPRETATION.CompareTo(Version.Parse("1.0.1.0")) < 0)
            {
                return DeserializeListProperty1000(listNode);
            }
            else
            {
                return DeserializeListProperty1010(listNode);
            }
        }

        /// <summary>
        /// Arrays are always read in the flat layout, whatever the file version.
        /// </summary>
        private ArrayProperty? DeserializeArrayProperty(XElement arrayNode)
        {
            var name = DeserializeNameAttribute(arrayNode);
            var readOnly = DeserializeReadonlyAttribute(arrayNode);
            var encrypt = DeserializeEncryptAttribute(arrayNode);
            var arrayProperty = new ArrayProperty(name, readOnly, encrypt);

            foreach (var element in arrayNode.Elements())
            {
                var subProperty = DeserializeProperty(element);
                if (subProperty is null) continue;
                arrayProperty.Add(subProperty);
            }

            return arrayProperty;
        }

        /// <summary>
        /// Only ListElement children holding exactly one element produce an item; other children,
        /// empty wrappers and wrappers with several elements are skipped without error.
        /// </summary>
        private ListProperty? DeserializeListProperty1000(XElement listNode)
        {
            var name = DeserializeNameAttribute(listNode);
            var readOnly = DeserializeReadonlyAttribute(listNode);
            var encrypt = DeserializeEncryptAttribute(listNode);
            var listProperty = new ListProperty(name, readOnly, encrypt);

            foreach (var element in listNode.Elements())
            {
                if (element.Name == subXmlNodeName[SubPropertyDataType.Element])
                {
                    var listElements = element.Elements().ToList();
                    if (listElements.Count == 1)
                    {
                        var subProperty = DeserializeProperty(listElements[0]);
                        if (subProperty is not null)
                        {
                            listProperty.Add(subProperty);
                        }
                    }
                }
            }

            return listProperty;
        }

        /// <summary>
        /// Every child must be a property element; a ListElement wrapper here is not in xmlNodeName
        /// and makes DeserializeProperty throw.
        /// </summary>
        private ListProperty? DeserializeListProperty1010(XElement listNode)
        {
            var name = DeserializeNameAttribute(listNode);
            var readOnly = DeserializeReadonlyAttribute(listNode);
            var encrypt = DeserializeEncryptAttribute(listNode);
            var listProperty = new ListProperty(name, readOnly, encrypt);

            foreach (var element in listNode.Elements())
            {
                var subProperty = DeserializeProperty(element);
                if (subProperty is not null)
                {
                    listProperty.Add(subProperty);
                }
            }
            
            return listProperty;
        }

        private string DeserializeNameAttribute(XElement element)
        {
            return DeserializeAttribute(element, XMLAttributeType.Name);
        }

        private Version DeserializeVersionAttribute(XElement element)
        {
            var versionString = DeserializeAttribute(element, XMLAttributeType.Version);
            if (Version.TryParse(versionString, out Version? version))
            {
                return version;
            }
            
            return Version.Parse("0.0.0.0");
        }

        /// <summary>
        /// Anything bool.TryParse rejects, including a missing attribute, reads as false.
        /// </summary>
        private bool DeserializeReadonlyAttribute(XElement element)
        {
            var readonlyString = DeserializeAttribute(element, XMLAttributeType.Readonly);
            if (bool.TryParse(readonlyString, out bool readOnly))
            {
                return readOnly;
            }

            return false;
        }

        /// <summary>
        /// Same rule as Readonly: only text that bool.TryParse reads as true, such as True or true,
        /// turns encryption on.
        /// </summary>
        private bool DeserializeEncryptAttribute(XElement element)
        {
            var encryptString = DeserializeAttribute(element, XMLAttributeType.Encrypt);
            if (bool.TryParse(encryptString, out bool encrypt))
            {
                return encrypt;
            }

            return false;
        }

        /// <summary>
        /// Returns string.Empty for an absent attribute, so callers cannot tell a missing attribute
        /// from an empty one. The compared name has no namespace, so a namespaced attribute with
        /// the same local name does not match.
        /// </summary>
        private string DeserializeAttribute(XElement element, XMLAttributeType type)
        {
            var attributes = element.Attributes().ToList();
            if (attributes.Count < 1) return string.Empty;
            var attribute = attributes.Find(x => x.Name == attributeNames[type]);
            if (attribute is not null)
            {
                return attribute.Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reverse lookup of the Type attribute by exact, case-sensitive match, so Type="uint" or a
        /// missing Type throws.
        /// </summary>
        private GenericDataType DeserializePropertyDataTypeAttribute(XElement element)
        {
            var propertyDataTypeString = DeserializeAttribute(element, XMLAttributeType.Type);
            foreach (var pair in genericDataTypeNames)
            {
                if (pair.Value == propertyDataTypeString)
                {
                    return pair.Key;
                }
            }

            throw new GenericPropertyUnknownException();
        }
    }
}
