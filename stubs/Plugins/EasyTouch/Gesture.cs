// Stand-in for EasyTouch's Gesture (Hedgehog Team EasyTouch plug-in): what one gesture event reports.
using UnityEngine;

public class Gesture
{
    /// <summary>Fingers on the screen when the event was raised.</summary>
    public int touchCount;
    /// <summary>Where the finger went down.</summary>
    public Vector2 startPosition;
    /// <summary>Where the finger is now (for two fingers, their middle).</summary>
    public Vector2 position;
    /// <summary>The object with a collider under startPosition, or null.</summary>
    public GameObject pickObject;
    /// <summary>How much the distance between two fingers changed this frame (always positive).</summary>
    public float deltaPinch;
}
