/*
 * Wraps a ConcurrentDictionary but enumerates only its values, so LINQ over an instance sees
 * stored items, not key-value pairs. Keyed operations forward to the inner dictionary.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace iTK_UniversalCore
{
    public class CustomConcurrentDictionary<TKey, TValue> : IEnumerable<TValue>
    {
        ConcurrentDictionary<TKey, TValue> _allItems = new ConcurrentDictionary<TKey, TValue>();

        public IEnumerator<TValue> GetEnumerator()
        {
            foreach (var item in _allItems)
            {
                yield return item.Value;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public TValue this[TKey key]
        {
            // Reading a missing key throws KeyNotFoundException; GetValueOrDefault avoids that.
            get => _allItems[key];
            set => _allItems[key] = value;
        }

        public bool IsEmpty => _allItems.IsEmpty;

        /// <summary>
        /// The old entry is removed even if absent, and TryAdd leaves an existing entry under
        /// newKey unchanged, so newItem is discarded in that case.
        /// </summary>
        public void ReplaceWithNewKey(TKey oldKey, TKey newKey, TValue newItem)
        {
            TValue removeResponse;
            _allItems.TryRemove(oldKey, out removeResponse);
            _allItems.TryAdd(newKey, newItem);
        }

        public bool TryRemove(TKey key, out TValue value)
        {
            return _allItems.TryRemove(key, out value);
        }

        public bool Remove(TKey key)
        {
            TValue removeResponse;
            return (TryRemove(key, out removeResponse));
        }

        public void TryAdd(TKey key, TValue value)
        {
            _allItems.TryAdd(key, value);
        }

        /// <summary>
        /// Either branch leaves key mapped to value.
        /// </summary>
        public void AddOrUpdate(TKey key, TValue value) 
        {
            // TryAdd and TryUpdate aren't sufficient, we need AddOrUpdate
            if (_allItems.ContainsKey(key))
            {
                var current = _allItems[key];
                _allItems[key] = value;
            }
            else
            {
                _allItems.TryAdd(key, value);
            }
        }

        public void Clear()
        {
            _allItems.Clear();
        }

        public TValue GetValueOrDefault(TKey key, TValue defaultValue = default(TValue))
        {
            // A null or default key, such as 0 for int keys, returns defaultValue without a
            // lookup, so an entry stored under 0 is not returned by this method.
            if (key == null) return defaultValue;

            TValue value;
            if (key.Equals(default(TKey)))
            {
                return defaultValue;
            }

            return _allItems.TryGetValue(key, out value) ? value : defaultValue;
        }
        
        public bool ContainsKey(TKey key)
        {
            return _allItems.ContainsKey(key);
        }

        public void ReplaceKey(TKey oldKey, TKey newKey)
        {
            // Throws KeyNotFoundException if oldKey is missing; the value is written under newKey
            // before the old key is removed.
            var value = _allItems[oldKey];
            _allItems[newKey] = value;
            TryRemove(oldKey, out value);
        }

        public List<TKey> AllKeys()
        {
            // Returns a copied list, so it can be iterated while the dictionary changes.
            return _allItems.Keys.ToList();
        }
    }
}
