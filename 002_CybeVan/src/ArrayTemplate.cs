/*
 * Wraps a List<T> that Unity serializes, adding bounds-tolerant indexing, a per-item callback loop
 * and random picking, and hands out the list's own enumerator for foreach. Out-of-range reads
 * return default(T) and out-of-range writes are ignored, so a missing item cannot be told apart
 * from a stored default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CybeVan
{
    /// <summary>
    /// Notice:此类标记为Serializable是为了兼容类里面使用自定义数据类型
    /// </summary>
    [System.Serializable]
    public class ArrayTemplate<T> : IEnumerable<T>
    {
        /// <summary>
        /// Nothing in this class adds or removes items; protected access leaves filling the list to
        /// derived types.
        /// </summary>
        [SerializeField]
        protected List<T> collection = new List<T>();

        /// <summary>
        ///     总数
        /// </summary>
        public int Count
        {
            get { return collection.Count; }
        }

        /// <summary>
        ///     索引器
        /// </summary>
        /// <param name="index"></param>
        /// <returns>可能会是null值</returns>
        public T this[int index]
        {
            get { return index < 0 || index >= collection.Count ? default(T) : collection[index]; }
            set { if (index >= 0 && index < collection.Count) collection[index] = value; }
        }

        public void WhileRun(Action<T> run)
        {
            // Count is read again on every pass, so items that run appends are visited too.
            for (int i = 0; i < collection.Count; i++)
            {
                run(collection[i]);
            }
        }

        /// <summary>
        /// 得到匹配对象的随机对象
        /// </summary>
        /// <param name="compare"></param>
        public T GetRandom(Predicate<T> compare = null)
        {
            if (collection != null && collection.Count > 0)
            {
                // With a predicate, FindAll builds a new list of matches; Random.Range excludes
                // its upper bound, so with 2 matches the pick is index 0 or 1. No items or no
                // match gives default(T).
                List<T> target = compare == null ? collection : collection.FindAll(compare);
                if (target != null && target.Count > 0)
                {
                    return target[UnityEngine.Random.Range(0, target.Count)];
                }
            }
            return default(T);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return collection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return collection.GetEnumerator();
        }
    }
}
