/*
 * A per-type object pool in which Set queues objects and Get hands them back in first-in first-out
 * order. Both take a lock on the shared queue, and each closed type T gets its own static queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ElnoTor.Core
{
    public static class SArCache<T> where T : class
    {
        private static readonly Queue<T> caches = new Queue<T>();
        /// <summary>
        /// 获取T的新实例
        /// </summary>
        /// <returns></returns>
        public static T Get()
        {
            lock (caches)
            {
                // Returns null when the pool is empty, so callers create a fresh instance in that
                // case.
                T value = caches.Count == 0 ? null : caches.Dequeue();

                // Pooled objects implementing IDisposableEx get ReSetDisposable before they are
                // handed out again.
                IDisposableEx dType = value as IDisposableEx;

                if(dType != null)
                {
                    dType.ReSetDisposable();
                }

                return value;
            }
        }

        /// <summary>
        /// 将一个对象push到列表中
        /// </summary>
        /// <param name="value"></param>
        public static void Set(T value)
        {
            lock (caches)
            {
                // There is no null or duplicate check: a queued null comes back as null, and an
                // object queued twice is handed out twice.
                caches.Enqueue(value);
            }
        }
    } 
}
