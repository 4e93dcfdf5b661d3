/*
 * Builds an IEqualityComparer<T> from two delegates, for APIs such as Distinct or HashSet that
 * accept a comparer.
 */
using System;
using System.Collections.Generic;

namespace iTimeKeep.Client
{
    public static class EqualityComparerFactory
    {
        /// <summary>
        /// Both delegates are checked here, so the comparer never holds a null. getHashCode must
        /// return equal codes for items that equals treats as equal, or hash-based lookups will
        /// miss matches.
        /// </summary>
        public static IEqualityComparer<T> Create<T>(Func<T, int> getHashCode, Func<T, T, bool> equals)
        {
            if (getHashCode == null)
            {
                throw new ArgumentNullException(nameof(getHashCode));
            }

            if (equals == null)
            {
                throw new ArgumentNullException(nameof(equals));
            }

            return new Comparer<T>(getHashCode, equals);
        }

        private class Comparer<T> : IEqualityComparer<T>
        {
            private readonly Func<T, int> _getHashCode;
            private readonly Func<T, T, bool> _equals;

            public Comparer(Func<T, int> getHashCode, Func<T, T, bool> equals)
            {
                _getHashCode = getHashCode;
                _equals = equals;
            }

            public bool Equals(T x, T y)
            {
                return _equals(x, y);
            }

            public int GetHashCode(T obj)
            {
                return _getHashCode(obj);
            }
        }
    }
}
