using System.Collections.Generic;
using System.Linq;

namespace SelreBex.SoftwareConfiguration.Items
{
    /// <summary>
    /// A Dictionary: defines the element wise mapping of K(T)PropertyKey -> K(T)PropertyValue.
    /// </summary>
    /// <typeparam name="PKey">The type of the key.</typeparam>
    /// <typeparam name="PValue">The type of the value.</typeparam>
    /// <seealso cref="SelreBex.SoftwareConfiguration.Items.Property" />
    public class DictionaryProperty<PKey, PValue>: Property where PKey : Property where PValue : Property
    {
        /// <summary>
        /// The _items
        /// </summary>
        private readonly Dictionary<PKey, PValue> _items = new Dictionary<PKey, PValue>();

        /// <summary>
        /// Gets the keys.
        /// </summary>
        /// <value>
        /// The keys.
        /// </value>
        public List<PKey> Keys
        {
            // Returns a snapshot copy, so changes to the list do not reach the dictionary.
            get { return this._items.Keys.ToList<PKey>(); }
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>
        /// The values.
        /// </value>
        public List<PValue> Values
        {
            // Returns a snapshot copy in the dictionary's enumeration order.
            get { return this._items.Values.ToList<PValue>(); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DictionaryProperty{PKey, PValue}"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="readonlyProperty">Specifies if the property will be "readonly".</param>
        /// <param name="encryptProperty">Specifies if the property will be encrypted.</param>
        public DictionaryProperty(string name, bool readonlyProperty = false, bool encryptProperty = false) : base(name, PropertyDataType.DICTIONARY, readonlyProperty, encryptProperty)
        {

        }
        /// <summary>
        /// Gets the value with the specified key.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public PValue this[PKey key]
        {
            // This throws KeyNotFoundException for an absent key. Lookup uses the key type's
            // Equals and GetHashCode, which for the Property classes shown is reference identity.
            get { return this._items[key]; }
        }

        /// <summary>
        /// Adds the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void Add(PKey key, PValue value)
        {
            // An existing key is overwritten rather than rejected, so Add never throws on a
            // duplicate key.
            if (!_items.TryAdd(key, value))
            {
                _items[key] = value;
            }
        }

        /// <summary>
        /// Removes the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        public void Remove(PKey key)
        {
            // Removing an absent key is a no-op.
            _ = _items.Remove(key);
        }

        /// <summary>
        /// Gets the custom hash code.
        /// </summary>
        /// <returns></returns>
        public override int GetCustomHashCode()
        {
            int nHashCode = 17;
            foreach (var kvp in _items)
            {
                // Each pair is folded in enumeration order, and the sum wraps on overflow. One
                // pair with key hash 5 and value hash 7 gives 17*23 + 5 + 7 = 403. Swapping the
                // key and value hashes gives the same result.
                nHashCode = nHashCode * 23 + kvp.Key.GetCustomHashCode() + kvp.Value.GetCustomHashCode();
            }
            return nHashCode;
        }
    }
}
