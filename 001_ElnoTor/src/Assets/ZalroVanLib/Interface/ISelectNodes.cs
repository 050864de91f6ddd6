using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.ZalroVanLib.Controler;
using ControlerData = Assets.ZalroVanLib.Controler.ControlerData;

namespace Assets.ZalroVanLib.Interface
{
    /// <summary>
    /// ISelectNodes indicate the class(Filter , Mask) allow different player requirement 
    /// </summary>
    public interface ISelectNodes
    {
        /// <summary>
        /// The subset of model nodes a filter or mask lets through.
        /// </summary>
        IEnumerable<ControlerData.ModelNode> SelectNodes { get; }
        ControlerData.ModelNode FindModelNode(GameObject obj);
    }
}
