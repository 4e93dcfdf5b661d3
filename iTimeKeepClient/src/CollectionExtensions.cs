/*
 * Extension helpers for sequences and lists: null-or-empty checks, a synchronous per-item loop,
 * de-duplication by key, single-item removal, and adding items to a SelectionListItems. AddRange
 * is built on Foreach.
 */
using iTimeKeepContracts.v3;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace iTimeKeep.Client
{
    public static class CollectionExtensions
    {
        public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> col)
        {
            return col != null && col.Any();
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> col)
        {
            return col == null || !col.Any();
        }

        /// <summary>
        /// Works on non-generic sequences and reads at most one item, returning at the first
        /// successful MoveNext. A null collection throws.
        /// </summary>
        public static bool HasItems(this IEnumerable col)
        {
            var enumerator = col.GetEnumerator();
            while(enumerator.MoveNext())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the action on every element before returning an already completed Task, so an
        /// exception from the action reaches the caller directly instead of being stored in the
        /// Task.
        /// </summary>
        public static Task Foreach<T>(this IEnumerable<T> elements, Action<T> execution)
        {
            foreach (var element in elements)
            {
                execution(element);
            }

            return Task.CompletedTask;
        }

        public static void AddRange(this SelectionListItems selectionItems, IEnumerable<SelectionListItem> items)
        {
            items.Foreach(x =>
            {
                selectionItems.SelectionItems.Add(x);
            });
        }

        /// <summary>
        /// Lazily yields whatever the enumerator has left, so the result can be walked only once.
        /// </summary>
        public static IEnumerable<T> ToIEnumerable<T>(this IEnumerator<T> enumerator)
        {
            while (enumerator.MoveNext()) yield return enumerator.Current;
        }

        /// <summary>
        /// Lazy and order-preserving: only the first element seen for each key is kept, so keys 1,
        /// 2, 1 keep the first two elements.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>
            (this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            HashSet<TKey> knownKeys = new HashSet<TKey>();

            foreach (TSource element in source)
            {
                if (knownKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// Removes only the first matching item and reports whether one was removed.
        /// </summary>
        public static bool RemoveIf<T>(this IList<T> collection, Func<T, bool> removeCondition)
        {
            var itemToRemove = collection.FirstOrDefault(removeCondition);

            if (itemToRemove == null)
            {
                return false;
            }

            collection.Remove(itemToRemove);
            return true;
        }
    }
}
