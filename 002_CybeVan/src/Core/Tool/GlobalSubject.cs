/*
 * Routes messages to subscribers grouped by a Type key. AddRev stores a handler, an optional
 * target object and a run-once flag in that type's linked list, Remove unlinks it, and Notify
 * walks the list and calls each matching handler with the sender, an integer flag and extra
 * arguments. List nodes come from LinkListNodeCacheWithTCache and go back to it on removal, so
 * nodes are reused. The generic and Type-based overloads share one dictionary, so AddRev<Foo> and
 * AddRev(typeof(Foo), ...) feed the same list. NotifyAnsyc runs the same dispatch one frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CybeVan.Core.Tool
{
    public class GlobalSubject : Singletion<GlobalSubject>
    {
        public static int MaxMessageFlagId = 0;

        /// <summary>
        /// One subscriber list per key type, created by AddRev on first use and never removed here,
        /// even once it is empty.
        /// </summary>
        Dictionary<Type, LinkedList<TargetNode>> revDicts = new Dictionary<Type, LinkedList<TargetNode>>();

        /// <summary>
        /// A null Target means the handler accepts any sender; otherwise it only fires for that
        /// exact object reference.
        /// </summary>
        class TargetNode : IValueReset
        {
            public object Target;
            public Action<object, int, object[]> Action;

            /// <summary>
            /// AddRev sets this every time, so a value left in a reused node is always overwritten,
            /// even though Reset does not clear it.
            /// </summary>
            public bool IsRunOnce;

            public void Reset()
            {
                this.Target = null;
                this.Action = null;
            }
        }

        /// <summary>
        /// Registration is skipped when an equal delegate is already listed for T, even if revObj
        /// differs; delegate equality compares method and bound instance, so one method on two
        /// objects counts as two handlers.
        /// </summary>
        public static void AddRev<T>(object revObj, Action<object, int, object[]> revfunc, bool isRunOnce = false)
        {
            LinkedList<TargetNode> list = null;
            if (!Singletion<GlobalSubject>.Instance.revDicts.TryGetValue(typeof(T), out list))
            {
                list = new LinkedList<TargetNode>();
                Singletion<GlobalSubject>.Instance.revDicts.Add(typeof(T), list);
            }
            if (list.Any(o => o.Action == revfunc))
                return;
            // The node comes from the cache, so all of its Value fields are assigned before it is
            // linked at the tail, which makes handlers run in registration order.
            var node = LinkListNodeCacheWithTCache<TargetNode>.Get();
            node.Value.Target = revObj;
            node.Value.Action = revfunc;
            node.Value.IsRunOnce = isRunOnce;
            list.AddLast(node);
        }

        public static void AddRev(Type type, object revObj, Action<object, int, object[]> revfunc, bool isRunOnce = false)
        {
            LinkedList<TargetNode> list = null;
            if (!Singletion<GlobalSubject>.Instance.revDicts.TryGetValue(type, out list))
            {
                list = new LinkedList<TargetNode>();
                Singletion<GlobalSubject>.Instance.revDicts.Add(type, list);
            }
            if (list.Any(o => o.Action == revfunc))
                return;
            var node = LinkListNodeCacheWithTCache<TargetNode>.Get();
            node.Value.Target = revObj;
            node.Value.Action = revfunc;
            node.Value.IsRunOnce = isRunOnce;
            list.AddLast(node);
        }

        /// <summary>
        /// Only the first node whose handler equals revfunc is removed and handed back to the
        /// cache, and the target is not compared; an unknown type or handler does nothing.
        /// </summary>
        public static void Remove<T>(Action<object, int, object[]> revfunc)
        {
            LinkedList<TargetNode> itemDelegateList = null;
            if (Singletion<GlobalSubject>.Instance.revDicts.TryGetValue(typeof(T), out itemDelegateList))
            {
                var node = itemDelegateList.First;
                while (node != null)
                {
                    if (node.Value.Action == revfunc)
                    {
                        itemDelegateList.Remove(node);
                        LinkListNodeCacheWithTCache<TargetNode>.Set(node);
                        return;
                    }
                    node = node.Next;
                }
            }
        }

        public static void Remove(Type type, Action<object, int, object[]> revfunc)
        {
            LinkedList<TargetNode> itemDelegateList = null;
            if (Singletion<GlobalSubject>.Instance.revDicts.TryGetValue(type, out itemDelegateList))
            {
                var node = itemDelegateList.First;
                while (node != null)
                {
                    if (node.Value.Action == revfunc)
                    {
                        itemDelegateList.Remove(node);
                        LinkListNodeCacheWithTCache<TargetNode>.Set(node);
                        return;
                    }
                    node = node.Next;
                }
            }
        }

        /// <summary>
        /// Handlers run synchronously in list order, and overAction runs once after the walk, even
        /// when T has no list.
        /// </summary>
        public static void Notify<T>(T sender, int flag, Action overAction = null, params object[] args)
        {
            LinkedList<TargetNode> outList = null;
            if (Singletion<GlobalSubject>.Instance.revDicts.TryGetValue(typeof(T), out outList))
            {
                LinkedListNode<TargetNode> node = outList.First;
                while (node != null)
                {
                    // A node registered with target A ignores Notify(B, ...) and stays in the list
                    // even if it is run-once.
                    if (node.Value.Target == null || (node.Value.Target != null && node.Value.Target == (object)sender))
                    {
                        // Next is taken before the handler runs, because the node may be removed
                        // and returned to the cache, and its links are no longer valid afterwards.
                        LinkedListNode<TargetNode> next = node.Next;
                        // Example: in the list A→B→C, A's handler removes B. next is then B, which
                        // is unlinked, and A is still linked, so next becomes A.Next, which is C.
                        // If A's handler had removed both A and B, there is no linked node to
                        // resume from, so next becomes null and the walk ends.
                        node.Value.Action(sender, flag, args);
                        // The handler may have unsubscribed this node, the next one, or both.
                        if (next != null && next.List != outList)
                            next = node.List == outList ? node.Next : null;

                        // This check matters when the handler already removed its own node, which
                        // Remove has then handed back to the cache, so it must not be removed a
                        // second time.
                        if (node.List == outList && node.Value.IsRunOnce)
                        {
                            outList.Remove(node);
                            LinkListNodeCacheWithTCache<TargetNode>.Set(node);
                        }
                        node = next;
                        continue;
                    }
                    node = node.Next;
                }
            }
            if (overAction != null)
                overAction();
        }

        /// <summary>
        /// Runtime-Type counterpart of Notify&lt;T&gt;, with the same matching, next-node recovery
        /// and run-once rules.
        /// </summary>
        public static void Notify(Type type, object sender, int flag, Action overAction = null, params object[] args)
        {
            LinkedList<TargetNode> outList = null;
            if (Singletion<GlobalSubject>.Instance.revDicts.TryGetValue(type, out outList))
            {
                LinkedListNode<TargetNode> node = outList.First;
                while (node != null)
                {
                    if (node.Value.Target == null || (node.Value.Target != null && node.Value.Target == sender))
                    {
                        LinkedListNode<TargetNode> next = node.Next;
                        node.Value.Action(sender, flag, args);
                        if (next != null && next.List != outList)
                            next = node.List == outList ? node.Next : null;

                        if (node.List == outList && node.Value.IsRunOnce)
                        {
                            outList.Remove(node);
                            LinkListNodeCacheWithTCache<TargetNode>.Set(node);
                        }
                        node = next;
                        continue;
                    }
                    node = node.Next;
                }
            }
            if (overAction != null)
                overAction();
        }

        /// <summary>
        /// sender and args are captured now, but the subscriber list is only read when the
        /// coroutine resumes, so subscriptions changed in between decide who is called.
        /// </summary>
        public static void NotifyAnsyc<T>(T sender, int flag, Action overAction = null, params object[] args)
        {
            TaskManager.Instance.StartCoroutine(Singletion<GlobalSubject>.Instance.notifyAnsyc<T>(sender, flag, args, overAction));
        }

        public static void NotifyAnsyc(Type type, object sender, int flag, Action overAction = null, params object[] args)
        {
            TaskManager.Instance.StartCoroutine(Singletion<GlobalSubject>.Instance.notifyAnsyc(type, sender, flag, args, overAction));
        }

        private IEnumerator notifyAnsyc<T>(T sender, int flag, object[] args, Action overAction)
        {
            // Yielding a plain value makes Unity resume the coroutine on the next frame.
            yield return 1;
            Notify<T>(sender, flag, overAction, args);
        }

        private IEnumerator notifyAnsyc(Type t, object sender, int flag, object[] args, Action overAction)
        {
            yield return 1;
            Notify(t, sender, flag, overAction, args);
        }

    }
}
