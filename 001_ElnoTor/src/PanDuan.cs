using UnityEngine;

/// <summary>
/// Shared static flags that coordinate the paired-card display across handlers; the instance
/// methods hold no logic.
/// </summary>
public class PanDuan : MonoBehaviour
{
    /// <summary>
    /// 手机
    /// </summary>
    public static bool hunqingb;
    /// <summary>
    /// 虚拟机
    /// </summary>
    public static bool hunqingc;
    void Start()
    {

    }
    public static bool hunqinga = false;
    void Update()
    {

    }
}
