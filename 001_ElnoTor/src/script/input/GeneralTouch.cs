#region Using Statements
using UnityEngine;
#endregion

namespace script.input {
    /// <summary>
    /// Touch input component that GeneralInput adds to its own GameObject; IsEnable switches the
    /// component on and off.
    /// </summary>
    public class GeneralTouch : MonoBehaviour, IGeneralTouch {

        public bool IsEnable {
            get { return enabled; }
            set { enabled = value; }
        }

    }
}
