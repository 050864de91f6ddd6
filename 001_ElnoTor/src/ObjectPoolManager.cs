/*
 * Lazy singleton that recycles animal GameObjects with one list per TargetType instead of creating
 * them anew. Instantiate hands out the first parked object for the type, or clones the given
 * prefab when that list is empty, and activates the result. Destory deactivates an object and
 * makes it the only entry in its type's list. Because of that, each list holds at most one object
 * after any Destory, and a previously parked object is dropped from the list without being
 * destroyed. Callers must pass the same TargetType to both methods, or objects end up in the wrong
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPoolManager
{
    /// <summary>
    /// Created on the first read of Instance; the private constructor leaves Instance as the only
    /// way in.
    /// </summary>
    private static ObjectPoolManager instance;
    List<GameObject> redElephant;
    List<GameObject> blueElephant;
    List<GameObject> redTiger;
    List<GameObject> blueTiger;
    List<GameObject> redMouse;
    List<GameObject> blueMouse;
    /// <summary>
    /// Shared between calls; each matched case overwrites it before it is activated and returned.
    /// </summary>
    GameObject result;

    /// <summary>
    /// Each of the six lists starts empty, one per team and animal.
    /// </summary>
    ObjectPoolManager()
    {
        redElephant = new List<GameObject>();
        redElephant.Clear();
        blueElephant = new List<GameObject>();
        blueElephant.Clear();
        redTiger = new List<GameObject>();
        redTiger.Clear();
        blueTiger = new List<GameObject>();
        blueTiger.Clear();
        redMouse = new List<GameObject>();
        redMouse.Clear();
        blueMouse = new List<GameObject>();
        blueMouse.Clear();
    }

    public static ObjectPoolManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ObjectPoolManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// obj is cloned only when the type's list is empty, for example: a parked red elephant is
    /// returned and the list empties, then the next call clones obj. Clones have no parent, so
    /// callers must parent them.
    /// </summary>
    public GameObject Instantiate(GameObject obj, TargetType oPoolType)
    {
        switch (oPoolType)
        {
            case TargetType.Elephant_Red:
                if (redElephant.Count <= 0)
                {
                    result = GameObject.Instantiate(obj);
                }
                else
                {
                    // Takes the first entry and removes it by reference, so the same object is
                    // never handed out twice.
                    result = redElephant[0];
                    redElephant.Remove(result);
                }
                break;
            case TargetType.Elephant_Blue:
                if (blueElephant.Count <= 0)
                {
                    result = GameObject.Instantiate(obj);
                }
                else
                {
                    result = blueElephant[0];
                    blueElephant.Remove(result);
                }
                break;
            case TargetType.Mouse_Blue:
                if (blueMouse.Count <= 0)
                {
                    result = GameObject.Instantiate(obj);
                }
                else
                {
                    result = blueMouse[0];
                    blueMouse.Remove(result);
                }
                break;
            case TargetType.Mouse_Red:
                if (redMouse.Count <= 0)
                {
                    result = GameObject.Instantiate(obj);
                }
                else
                {
                    result = redMouse[0];
                    redMouse.Remove(result);
                }
                break;
            case TargetType.Tiger_Blue:
                if (blueTiger.Count <= 0)
                {
                    result = GameObject.Instantiate(obj);
                }
                else
                {
                    result = blueTiger[0];
                    blueTiger.Remove(result);
                }
                break;
            case TargetType.Tiger_Red:
                if (redTiger.Count <= 0)
                {
                    result = GameObject.Instantiate(obj);
                }
                else
                {
                    result = redTiger[0];
                    redTiger.Remove(result);
                }
                break;
            default:
                break;
        }
        // Activates reused and new objects alike, since Destory left parked ones inactive.
        if (result != null)
        {
            result.SetActive(true);
        }
        return result;

    }

    /// <summary>
    /// Clear runs before Add, so returning two red tigers in turn leaves only the second in the
    /// list. The object is deactivated, not destroyed, and keeps its current parent. An unmatched
    /// type leaves go active and unpooled.
    /// </summary>
    public void Destory(GameObject go, TargetType oPoolType)
    {
        switch (oPoolType)
        {
            case TargetType.Elephant_Blue:
                go.SetActive(false);
                blueElephant.Clear();
                blueElephant.Add(go);
                break;
            case TargetType.Elephant_Red:
                go.SetActive(false);
                redElephant.Clear();
                redElephant.Add(go);
                break;
            case TargetType.Mouse_Blue:
                go.SetActive(false);
                blueMouse.Clear();
                blueMouse.Add(go);
                break;
            case TargetType.Mouse_Red:
                go.SetActive(false);
                redMouse.Clear();
                redMouse.Add(go);
                break;
            case TargetType.Tiger_Blue:
                go.SetActive(false);
                blueTiger.Clear();
                blueTiger.Add(go);
                break;
            case TargetType.Tiger_Red:
                go.SetActive(false);
                redTiger.Clear();
                redTiger.Add(go);
                break;
            default:
                break;
        }
    }
}
