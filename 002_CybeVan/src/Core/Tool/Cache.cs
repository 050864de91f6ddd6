/*
 * Per-type static FIFO pools for reusable objects and for LinkedListNode wrappers: Get dequeues a
 * pooled item or creates a new one, and Set resets an item and queues it again.
 * LinkListNodeCacheWithTCache takes node values from Cache<T>, and on Clear returns them there
 * before emptying both pools. The queues are unlocked static fields shared by all callers of the
 * same T.
 */
using System.Collections.Generic;

namespace CybeVan.Core.Tool {

    /// <summary>
    /// 对象缓存
    /// </summary>
    /// <typeparam name="T"></typeparam>
    static class Cache<T> where T :  IValueReset , new() {
        
        static Queue<T> cache = new Queue<T>();

        public static T Get() {
            if (cache.Count > 0) return cache.Dequeue();
            // default(T) is null for reference types, so a new T is built; for a value type the
            // default value is returned.
            return default(T) == null ? new T() : default(T);
        }

        public static void Set(T value) {
            if (value == null) {
                CybeVanLogger.LogFormat("the type {0} value is null" , typeof(T).Name);
                return;
            }
            // Items are reset when returned, not when taken, so Get hands them out without another
            // Reset.
            value.Reset();
            cache.Enqueue(value);
        }

        public static void Clear() {
            cache.Clear();
        }
    }

    /// <summary>
    /// 对象中使用基础linklistnode重载,这也可以算是缓存的优化吧,这样可以少些一些函数的逻辑
    /// </summary>
    /// <typeparam name="T"></typeparam>
    static class LinkListNodeCache<T> where T : IValueReset, new() {
        static Queue<LinkedListNode<T>> caches = new Queue<LinkedListNode<T>>();

        public static LinkedListNode<T> Get() {
            if (caches.Count > 0) return caches.Dequeue();
            return new LinkedListNode<T>(default(T) == null ? new T() : default(T));
        }

        /// <summary>
        /// 一定是从LinkList上面remove下的Node才可以使用这个方法
        /// </summary>
        /// <param name="value"></param>
        public static void Set(LinkedListNode<T> value) {
            if (value == null) return;
            // A node returned with a null Value gets a fresh object, so pooled nodes always carry
            // a value.
            if (value.Value == null) value.Value = default(T) == null ? new T() : default(T);
            else value.Value.Reset();
            caches.Enqueue(value);
        }

        /// <summary>
        /// 进行linklistnode和listlinkList分离,方便可以使用标准格式，使用检查。但是这样写是否有点挫呢 意义何在呢，为了格式检测工具的正常运行。
        /// </summary>
        /// <param name="list"></param>
        /// <param name="node"></param>
        public static void Set(LinkedList<T> list, LinkedListNode<T> node) {
            // LinkedList.Remove throws if the node is null or belongs to a different list, so the
            // node has to be in this list.
            list.Remove(node);
            Set(node);
        }

        public static void Clear() {
            caches.Clear();
        }
    }

    /// <summary>
    /// 这主要是将Cahce对象提取到
    /// </summary>
    /// <typeparam name="T"></typeparam>
    static class LinkListNodeCacheWithTCache<T> where T : IValueReset, new() {
        static Queue<LinkedListNode<T>> caches = new Queue<LinkedListNode<T>>();

        public static LinkedListNode<T> Get() {
            if (caches.Count > 0) return caches.Dequeue();
            return new LinkedListNode<T>(Cache<T>.Get());
        }

        public static void Set(LinkedListNode<T> value) {
            if (value == null) return;

            if (value.Value == null) value.Value = Cache<T>.Get();
            else value.Value.Reset();

            caches.Enqueue(value);
        }

        /// <summary>
        /// 进行linklistnode和listlinkList分离,方便可以使用标准格式，使用检查。但是这样写是否有点挫呢 意义何在呢，为了格式检测工具的正常运行。
        /// </summary>
        /// <param name="list"></param>
        /// <param name="node"></param>
        public static void Set(LinkedList<T> list, LinkedListNode<T> node) {
            list.Remove(node);
            Set(node);
        }

        public static void Clear() {
            // Each queued node's value is reset and moved into Cache<T>, and that pool is then
            // emptied too, so both pools end up empty.
            foreach(var item in caches) {
                Cache<T>.Set(item.Value);
            }
            caches.Clear();
            Cache<T>.Clear();
        }

    }
}
