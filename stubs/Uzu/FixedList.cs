// Stand-in for the Uzu framework's FixedList: a list with a fixed capacity that keeps its order.
using System.Collections.Generic;
using UnityEngine;

namespace Uzu
{
    public class FixedList<T>
    {
        private T[] _items;
        private int _count;

        public FixedList(int capacity)
        {
            _items = new T[capacity];
        }

        public int Count
        {
            get { return _count; }
        }

        public int Capacity
        {
            get { return _items.Length; }
        }

        public T this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        public void Add(T item)
        {
            Insert(_count, item);
        }

        public void Insert(int index, T item)
        {
            if (_count == _items.Length)
            {
                Debug.LogError("FixedList is full (capacity " + _items.Length + ").");
                return;
            }
            for (int i = _count; i > index; --i)
            {
                _items[i] = _items[i - 1];
            }
            _items[index] = item;
            ++_count;
        }

        public void RemoveAt(int index)
        {
            for (int i = index; i < _count - 1; ++i)
            {
                _items[i] = _items[i + 1];
            }
            --_count;
            _items[_count] = default(T);
        }

        public bool Remove(T item)
        {
            int index = FindIndex(item);
            if (index == _count)
            {
                return false;
            }
            RemoveAt(index);
            return true;
        }

        public bool Contains(T item)
        {
            return FindIndex(item) != _count;
        }

        // Answers Count when the item is missing.
        public int FindIndex(T item)
        {
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < _count; ++i)
            {
                if (comparer.Equals(_items[i], item))
                {
                    return i;
                }
            }
            return _count;
        }

        public void Clear()
        {
            System.Array.Clear(_items, 0, _count);
            _count = 0;
        }
    }
}
