/*
 * Turns configuration objects into trees of setting nodes by reflection, ready for a BaseConverter
 * subclass to serialize. CreateRootNodeProperty starts from an object whose class carries
 * RootNodeAttribute, or lets the object build its own root if it implements
 * IManuallyCreateRootProperty. AppendNodeContent then walks the object's properties and fields and
 * turns each one tagged with a PropertyAttribute into a child node. GetGenericProperty,
 * GetEnumProperty, GetListProperty and GetArrayProperty build the leaf and collection nodes.
 * Object-typed members and collection items recurse back into AppendNodeContent, so the tree's
 * depth follows the object graph, and RootProperty sits at the top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;

using SelreBex.SoftwareConfiguration.Attributes;
using SelreBex.SoftwareConfiguration.Interfaces;

namespace SelreBex.SoftwareConfiguration.Items
{
  /// <summary>
  /// A rootnode converter
  /// 
  /// Used to convert setting property root node classes to setting property node trees.
  /// </summary>
  public static class RootNodeConverter
  {
    /// <summary>
    /// Creates the root setting for a given class definition.
    /// </summary>
    /// <param name="rootNode">The class definition.</param>
    /// <returns>A setting node instanc of the given class.</returns>
    public static RootProperty CreateRootNodeProperty(object rootNode)
    {
      // The interface is looked up by its simple name, and an object implementing it builds its
      // whole root itself; the attribute path below is then skipped even if the attribute is
      // present.
      if (rootNode.GetType().GetInterface(nameof(IManuallyCreateRootProperty)) != null)
        return (rootNode as IManuallyCreateRootProperty).ManuallyCreateRootProperty();

      // Passing true also finds the attribute when it is declared on a base class of the object's
      // type.
      var rootAttribute = rootNode.GetType().GetCustomAttribute<RootNodeAttribute>(true);
      if (rootAttribute is not null)
      {
        // The root takes its name and version from the attribute, and its children come from the
        // object's own tagged members.
        var rootProperty = new RootProperty(rootAttribute.Name, rootAttribute.RootVersion);

        AppendNodeContent(rootProperty, rootNode);

        return rootProperty;
      }

      // An object with neither the interface nor the attribute yields no root.
      return null;
    }

    /// <summary>
    /// Creates a list with setting root nodes from list with classes.
    /// </summary>
    /// <param name="rootNodes">The list with class definitions.</param>
    /// <returns>A list with setting root nodes.</returns>
    public static List<RootProperty> CreateRootNodeProperties(List<object> rootNodes)
    {
      var rootNodeList = new List<RootProperty>();

      foreach (var rootNode in rootNodes)
      {
        var rootProperty = RootNodeConverter.CreateRootNodeProperty(rootNode);

        // Objects that yield no root are dropped silently, so the result can be shorter than the
        // input; an empty input gives an empty list.
        if (rootProperty is not null)
          rootNodeList.Add(rootProperty);
      }

      return rootNodeList;
    }

    /// <summary>
    /// Appends the content of a class to tree node.
    /// </summary>
    /// <param name="nodeToAdd">The class content added to this node.</param>
    /// <param name="nodeToAnalyse">The class analyzed.</param>
    public static void AppendNodeContent(Node nodeToAdd, object nodeToAnalyse)
    {
      // With no target node there is nowhere to add children, so nothing is read; a null source
      // object instead leaves the member list empty and adds nothing.
      if (nodeToAdd is null)
        return;

      var members = new List<MemberInfo>();

      if (nodeToAnalyse is not null)
      {
        // Public and non-public instance members are both read, properties before fields, so nodes
        // from properties are added ahead of those from fields; static members are never included.
        members.AddRange(nodeToAnalyse.GetType().GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance));
        members.AddRange(nodeToAnalyse.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance));
      }

      foreach (var member in members)
      {
        object value = null;

        if (member is PropertyInfo)
        {
          // A getter that throws, for example an indexer read without an index, counts as having
          // no value instead of stopping the whole walk.
          try
          {
            value = (member as PropertyInfo).GetValue(nodeToAnalyse);
          }
          catch
          {
            value = null;
          }
        }

        if (member is FieldInfo)
        {
          try
          {
            value = (member as FieldInfo).GetValue(nodeToAnalyse);
          }
          catch
          {
            value = null;
          }
        }

        // Members whose value is null or could not be read produce no node at all, even if they
        // carry an attribute.
        if (value is null)
          continue;

        // A member can carry several PropertyAttribute instances, and each one adds its own node
        // for the same value.
        foreach (var attribut in member.GetCustomAttributes<PropertyAttribute>(true).ToList())
        {
          // Each case casts the attribute to the subclass matching its data type; data types
          // without a case here add nothing.
          switch (attribut.PropertyDataType)
          {
            case PropertyDataType.GENERIC:
              var genericProperty = RootNodeConverter.GetGenericProperty((attribut as GenericPropertyAttribute), value);
              if (genericProperty is not null)
                nodeToAdd.Add(genericProperty);
              break;

            case PropertyDataType.ENUM:
              var enumProperty = RootNodeConverter.GetEnumProperty((attribut as EnumPropertyAttribute), value);
              if (enumProperty is not null)
                nodeToAdd.Add(enumProperty);
              break;

            case PropertyDataType.LIST:
              var listProperty = RootNodeConverter.GetListProperty((attribut as ListPropertyAttribute), value);
              if (listProperty is not null)
                nodeToAdd.Add(listProperty);
              break;

            case PropertyDataType.ARRAY:
              var arrayProperty = RootNodeConverter.GetArrayProperty((attribut as Attributes.ArrayPropertyAttribute), value);
              if (arrayProperty is not null)
                nodeToAdd.Add(arrayProperty);
              break;

            case PropertyDataType.OBJECT:
              // Unlike the other cases, an object node is added even when the nested walk finds no
              // tagged members, so it can end up with no children.
              var childNodesNodeToAdd = new ObjectProperty(attribut.Name)
              {
                ObjectType = AttributHelper.GetSpecificObjectTypeValue(value)
              };

              // Check if we need to do the manual append
              if (value.GetType().GetInterface(nameof(IManuallyAppendProperties)) != null)
                (value as IManuallyAppendProperties).ManuallyAppendProperties(childNodesNodeToAdd);
              else
                RootNodeConverter.AppendNodeContent(childNodesNodeToAdd, value);

              nodeToAdd.Add(childNodesNodeToAdd);
              break;
          }
        }
      }
    }

    /// <summary>
    /// Builds a list node whose children all have empty names; the attribute's item type decides
    /// how items are read, and any item type other than generic, enum or object leaves the list
    /// empty.
    /// </summary>
    private static ListProperty GetListProperty(ListPropertyAttribute attribute, object value)
    {
      var listProperty = new ListProperty(attribute.Name);

      switch (attribute.ItemDataType)
      {
        // Only a value that is a List<T> of one of the types below matches, so an int[] or a
        // HashSet<int> gives an empty list node. For example, a List<int> holding 3 and 7 yields
        // two int children, each with an empty name.
        case PropertyDataType.GENERIC:
          if (value is List<int> intDatas)
          {
            foreach (var data in intDatas)
            {
              var property = GetGenericProperty(new GenericPropertyAttribute(string.Empty, GenericDataType.INT), data);
              if (property is not null)
                listProperty.Add(property);
            }
          }

          if (value is List<uint> uIntDatas)
          {
            foreach (var data in uIntDatas)
            {
              var property = GetGenericProperty(new GenericPropertyAttribute(string.Empty, GenericDataType.UINT), data);
              if (property is not null)
                listProperty.Add(property);
            }
          }

          if (value is List<bool> boolDatas)
          {
            foreach (var data in boolDatas)
            {
              var property = GetGenericProperty(new GenericPropertyAttribute(string.Empty, GenericDataType.BOOL), data);
              if (property is not null)
                listProperty.Add(property);
            }
          }

          if (value is List<double> doubleDatas)
          {
            foreach (var data in doubleDatas)
            {
              var property = GetGenericProperty(new GenericPropertyAttribute(string.Empty, GenericDataType.DOUBLE), data);
              if (property is not null)
                listProperty.Add(property);
            }
          }

          if (value is List<float> floatDatas)
          {
            foreach (var data in floatDatas)
            {
              var property = GetGenericProperty(new GenericPropertyAttribute(string.Empty, GenericDataType.FLOAT), data);
              if (property is not null)
                listProperty.Add(property);
            }
          }

          if (value is List<decimal> decimalDatas)
          {
            foreach (var data in decimalDatas)
            {
              var property = GetGenericProperty(new GenericPropertyAttribute(string.Empty, GenericDataType.DECIMAL), data);
              if (property is not null)
                listProperty.Add(property);
            }
          }

          if (value is List<string> stringDatas)
          {
            foreach (var data in stringDatas)
            {
              var property = GetGenericProperty(new GenericPropertyAttribute(string.Empty, GenericDataType.STRING), data);
              if (property is not null)
                listProperty.Add(property);
            }
          }

          if (value is List<IPAddress> ipDatas)
          {
            foreach (var data in ipDatas)
            {
              var property = GetGenericProperty(new GenericPropertyAttribute(string.Empty, GenericDataType.IP), data);
              if (property is not null)
                listProperty.Add(property);
            }
          }

          if (value is List<Version> versionDatas)
          {
            foreach (var data in versionDatas)
            {
              var property = GetGenericProperty(new GenericPropertyAttribute(string.Empty, GenericDataType.VERSION), data);
              if (property is not null)
                listProperty.Add(property);
            }
          }

          if (value is List<CultureInfo> cultureInfoDatas)
          {
            foreach (var data in cultureInfoDatas)
            {
              var property = GetGenericProperty(new GenericPropertyAttribute(string.Empty, GenericDataType.CULTUREINFO), data);
              if (property is not null)
                listProperty.Add(property);
            }
          }

          if (value is List<Unit> unitDatas)
          {
            foreach (var data in unitDatas)
            {
              var property = GetGenericProperty(new GenericPropertyAttribute(string.Empty, GenericDataType.UNIT), data);
              if (property is not null)
                listProperty.Add(property);
            }
          }
          break;

        // Each item's own runtime type supplies its allowed names, so items are described one by
        // one and not from a declared element type.
        case PropertyDataType.ENUM:
          var enumValueList = (value as IEnumerable);
          foreach (var v in enumValueList)
          {
            var property = GetEnumProperty(new EnumPropertyAttribute(string.Empty, v.GetType()), v);
            if (property is not null)
              listProperty.Add(property);
          }
          break;

        // A null item still adds an object node: the null-conditional check skips the interface
        // test, and AppendNodeContent adds nothing for a null source.
        case PropertyDataType.OBJECT:
          var objectValueList = (value as IEnumerable);
          foreach (var v in objectValueList)
          {
            var childNodesNodeToAdd = new ObjectProperty(string.Empty)
            {
              ObjectType = AttributHelper.GetSpecificObjectTypeValue(v)
            };

            // Check if we need to do the manual append
            if (v?.GetType().GetInterface(nameof(IManuallyAppendProperties)) != null)
              (v as IManuallyAppendProperties).ManuallyAppendProperties(childNodesNodeToAdd);
            else
              RootNodeConverter.AppendNodeContent(childNodesNodeToAdd, v);

            listProperty.Add(childNodesNodeToAdd);
          }
          break;
      }

      return listProperty;
    }

    /// <summary>
    /// Only object items become children, handled the same way as object items in GetListProperty;
    /// any other item type returns an array node with no children.
    /// </summary>
    private static ArrayProperty GetArrayProperty(Attributes.ArrayPropertyAttribute attribute, object value)
    {
      var arrayProperty = new ArrayProperty(attribute.Name);

      if (attribute.ItemDataType == PropertyDataType.OBJECT)
      {
        var objectValueList = (value as IEnumerable);
        foreach (var v in objectValueList)
        {
          var childNodesNodeToAdd = new ObjectProperty(string.Empty)
          {
            ObjectType = AttributHelper.GetSpecificObjectTypeValue(v)
          };
          
          // Check if we need to do the manual append
          if (v?.GetType().GetInterface(nameof(IManuallyAppendProperties)) != null)
            (v as IManuallyAppendProperties).ManuallyAppendProperties(childNodesNodeToAdd);
          else
            RootNodeConverter.AppendNodeContent(childNodesNodeToAdd, v);

          arrayProperty.Add(childNodesNodeToAdd);
        }
      }

      return arrayProperty;
    }

    /// <summary>
    /// The value must be a boxed enum, since Enum.GetNames reads the names of the value's type.
    /// </summary>
    private static EnumProperty GetEnumProperty(EnumPropertyAttribute attribute, object value)
    {
			// The text is the enum's ToString result: a defined member gives its name (Color.Red
			// gives Red), while a value with no matching name gives its number.
			string stringValue = $"{value}";
			var allowedValue = Enum.GetNames(value.GetType()).ToList();

      // An enum type that declares no members yields no node, so the caller adds nothing.
      if (stringValue is null || allowedValue.Count == 0)
        return null;

      // The allowed list holds every declared name of the enum type, as Enum.GetNames returns
      // them.
      return new EnumProperty(attribute.Name, stringValue, allowedValue);
    }

    /// <summary>
    /// The casts unbox, so the boxed value must be exactly the type the attribute names: an int
    /// field tagged as UINT throws InvalidCastException instead of being converted.
    /// </summary>
    private static Property GetGenericProperty(GenericPropertyAttribute attribute, object value)
    {
      switch (attribute.GenericDataType)
      {
        case GenericDataType.UINT:
          return new GenericProperty<uint>(attribute.Name, (uint)value);

        case GenericDataType.INT:
          return new GenericProperty<int>(attribute.Name, (int)value);

        case GenericDataType.STRING:
          return new GenericProperty<string>(attribute.Name, (string)value);

        case GenericDataType.BOOL:
          return new GenericProperty<bool>(attribute.Name, (bool)value);

        case GenericDataType.DOUBLE:
          return new GenericProperty<double>(attribute.Name, (double)value);

        case GenericDataType.FLOAT:
          return new GenericProperty<float>(attribute.Name, (float)value);

        case GenericDataType.DECIMAL:
          return new GenericProperty<decimal>(attribute.Name, (decimal)value);

        case GenericDataType.IP:
          return new GenericProperty<IPAddress>(attribute.Name, (IPAddress)value);

        case GenericDataType.VERSION:
          return new GenericProperty<Version>(attribute.Name, (Version)value);

        case GenericDataType.CULTUREINFO:
          return new GenericProperty<CultureInfo>(attribute.Name, (CultureInfo)value);

        case GenericDataType.UNIT:
          return new GenericProperty<Unit>(attribute.Name, (Unit)value);

        // A data type without a case gives null, which every caller checks before adding.
        default:
          return null;
      }
    }
  }

  /// <summary>
  /// Top node of a settings tree; it has the ROOT data type and also carries a version.
  /// </summary>
  public class RootProperty : Node
  {
    /// <summary>
    /// Only the constructor sets this value.
    /// </summary>
    public Version RootVersion { get; private set; }

    /// <summary>
    /// The read-only and encrypt flags default to false and are passed on to Node.
    /// </summary>
    public RootProperty(string name, Version rootVersion, bool readonlyProperty = false, bool encryptProperty = false)
        : base(name, PropertyDataType.ROOT, readonlyProperty, encryptProperty)
    {
      RootVersion = rootVersion;
    }

    /// <summary>
    /// Makes a comparison by hashcode because the properties list can be differed.
    /// </summary>
    public bool EqualsContent(object obj)
    {
      // Null and non-Node arguments are never equal, so only Node instances reach the hash
      // comparison.
      if (obj is null)
        return false;

      if (obj is not Node)
        return false;

      // Any two nodes whose GetCustomHashCode values match count as equal, including nodes of
      // different Node subclasses.
      return GetCustomHashCode() == (obj as Node).GetCustomHashCode();
    }
  }
}
