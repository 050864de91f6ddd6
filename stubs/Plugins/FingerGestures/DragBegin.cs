// Stand-in for the FingerGestures plug-in (continued): the one-finger drag gesture's begin event,
// raised on a single finger's first drag step, with where the finger is and where it went down.
using System.Collections.Generic;
using UnityEngine;

public partial class FingerGestures
{
    static DragBeginEventHandler dragBegin;
    static readonly HashSet<int> dragBegan = new HashSet<int>();

    public static event DragBeginEventHandler OnDragBegin
    {
        add
        {
            if (dragBegin == null)
            {
                OnFingerDragMove += (id, pos, delta) => { if (dragBegan.Add(id) && Input.touchCount == 1 && dragBegin != null) dragBegin(pos, instance.fingers[id].start); };
                OnFingerUp += (id, pos, held) => dragBegan.Remove(id);
            }
            dragBegin += value;
        }
        remove { dragBegin -= value; }
    }
}
