/*
 * Gives a derived class a full list by forwarding every generic and non-generic IList and
 * ICollection member to the list its array property returns. The non-generic members cast array to
 * IList or ICollection, so that list must implement them too; List<T> and T[] do, and other types
 * make the cast throw InvalidCastException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ElnoTor.Core
{
    [Serializable]
    public abstract class SArArrayTemplate<T>:ICollection<T>,IList<T>,IList,ICollection
    {
        /// <summary>
        /// Read again on every member call, so whatever the subclass returns at that moment is the
        /// storage being changed.
        /// </summary>
        protected abstract IList<T> array {
            get;
        }
        /// <summary>
        /// Explicit, so foreach on a variable of this class type binds to the public non-generic
        /// GetEnumerator and yields object items. Only code going through IEnumerable&lt;T&gt; gets
        /// this typed enumerator.
        /// </summary>
        IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
        {
             return array.GetEnumerator();
        }

        object IList.this[int index]
        {
            get
            {
                return ((IList)array)[index];
            }
            set
            {
                ((IList)array)[index] = value;
            }
        }


        public int IndexOf(T item)
        {
            return array.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            array.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            array.RemoveAt(index);
        }

        public T this[int index]
        {
            get
            {
                return array[index];
            }
            set
            {
                array[index] = value;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return array.GetEnumerator();
        }

        public void Add(T item)
        {
            array.Add(item);
        }

        public void Clear()
        {
            array.Clear();
        }

        public bool Contains(T item)
        {
            return array.Contains(item);
        }

        /// <summary>
        /// The parameter hides the array property, hence this.array for the source.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex)
        {
            this.array.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get
            {
                return array.Count;
            }
        }

        /// <summary>
        /// Reports false whatever the inner list allows, so a T[] behind array still throws on Add,
        /// Insert or Remove.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public bool Remove(T item)
        {
            return array.Remove(item);
        }


        /// <summary>
        /// Returns whatever index the inner IList.Add reports.
        /// </summary>
        public int Add(object value)
        {
            return ((IList)array).Add(value);
        }

        public bool Contains(object value)
        {
            return ((IList)array).Contains(value);
        }

        public int IndexOf(object value)
        {
            return ((IList)array).IndexOf(value);
        }

        public void Insert(int index, object value)
        {
            ((IList)array).Insert(index, value);
        }

        /// <summary>
        /// Taken from the inner list, for example true when array returns a T[].
        /// </summary>
        public bool IsFixedSize
        {
            get
            {
                return ((IList)array).IsFixedSize;
            }
        }

        public void Remove(object value)
        {
            ((IList)array).Remove(value);
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)this.array).CopyTo(array, index);
        }

        public bool IsSynchronized
        {
            get
            {
                return ((IList)array).IsSynchronized;
            }
        }

        public object SyncRoot
        {
            get
            {
                return ((IList)array).SyncRoot;
            }
        }
    }
}
