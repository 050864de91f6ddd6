/*
 * FIFO queue built as a linked list whose head.next is always a dummy node. Enqueue links nodes
 * after end under one lock, and TryDequeue advances past the dummy under another lock. Removed
 * dummies go to a static cache shared by all lists of the same T and are reused by Enqueue.
 */
using System.Collections.Generic;

namespace CybeVan.Core.Algorithm
{
    public class ConcurrentLinkList<T>
    {
        /// <summary>
        /// 节点缓存
        /// </summary>
        private static Queue<Node<T>> caches = new Queue<Node<T>>();

        private static Node<T> get(T value)
        {
            Node<T> node;
            lock (caches)
            {
                // A cached node keeps its old value and next until they are overwritten here and
                // in Enqueue.
                node = caches.Count == 0 ? new Node<T>() : caches.Dequeue();
            }
            node.value = value;
            return node;
        }

        private static void set(Node<T> node)
        {
            lock (caches)
            {
                caches.Enqueue(node);
            }
        }

        private Node<T> nullNode = new Node<T>();
        private Node<T> head = null;
        private Node<T> end = null;
        private int count = 0;
        private object eLock = new object();
        private object dLock = new object();

        public ConcurrentLinkList()
        {
            head = new Node<T>();
            head.next = nullNode;
            end = nullNode;
        }

        public void Enqueue(T value)
        {
            Node<T> node = get(value);
            node.next = null;
            lock (eLock)
            {
                end.next = node;
                end = node;
            }
        }

        public bool TryDequeue(out T value)
        {
            lock (dLock)
            {
                Node<T> first = head.next;
                // The list is empty exactly when the dummy has no successor.
                if (first.next == null)
                {
                    value = default(T);
                    return false;
                }
                Node<T> node = head.next;
                head.next = head.next.next;
                // The value comes from the node that becomes the new dummy; the old dummy goes
                // back to the cache.
                value = head.next.value;
                set(node);
                return true;
            }
        }

        public bool IsEmpty
        {
            get { return head.next.next == null; }
        }

        private class Node<T1>
        {
            public T1 value;
            public Node<T1> next;
        }
    }
}
