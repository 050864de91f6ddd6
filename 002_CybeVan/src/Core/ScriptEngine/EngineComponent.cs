/*
 * Declares a component type that inherits all ARMonoBehaviour state, event and UI behaviour
 * unchanged.
 */
using UnityEngine;
using CybeVan.Attribute;
using CybeVan.Core.Tool;
using CybeVan.Ui;
using CybeVan;
using CybeVan.Core.Exceptions;
using CybeVan.Ui.Base;
using CybeVan.Ui.View;

namespace CybeVan.Core.ScriptEngine
{
    public class EngineComponent : ARMonoBehaviour
    {
  
    }

}
