/*
 * A component deriving from ARMonoBehaviour, with an empty body.
 */
using UnityEngine;
using CybeVan.Core;

namespace CybeVan.Ui
{
    public class UiAnimControl : ARMonoBehaviour
    {

    }
}
