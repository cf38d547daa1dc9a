using System.Collections.Generic;
using UnityEngine;

namespace MrRight3D
{
    /// <summary>
    /// Sits beside an Animator: calls back by state name each time that state's clip ends, and sets
    /// the Animator's parameters.
    /// </summary>
    public class AnimatorHelper : MonoBehaviour
    {
        public delegate void OnEventCall();

        private Dictionary<string, OnEventCall> _completeCalls = new Dictionary<string, OnEventCall>();

        /// <summary>
        /// The state's clip gets an end event carrying the state name, which OnClipComplete looks up.
        /// </summary>
        public void AddCompleteEvent(string stateName, OnEventCall callback)
        {
            AnimatorExtensions.AddClipEvent(GetComponent<Animator>(), stateName, "OnClipComplete", 0, stateName, 0);
            OnEventCall calls;
            _completeCalls.TryGetValue(stateName, out calls);
            _completeCalls[stateName] = calls + callback;
        }

        public void SetBool(string name, bool value)
        {
            GetComponent<Animator>().SetBool(name, value);
        }

        public void SetTrigger(string name)
        {
            GetComponent<Animator>().SetTrigger(name);
        }

        #region Animator Event Callback

        private void OnClipComplete(string stateName)
        {
            OnEventCall calls;
            if (_completeCalls.TryGetValue(stateName, out calls))
            {
                calls();
            }
        }

        #endregion
    }
}
