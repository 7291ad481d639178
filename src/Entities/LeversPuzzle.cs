/*
 * Fires _onComplete once every listed lever is on, rechecking after each lever's use through its
 * OnUse event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Entities
{
    public class LeversPuzzle : MonoBehaviour
    {
        [SerializeField] private List<Lever> _levers;
        [SerializeField] private UnityEvent _onComplete;

        private void Start()
        {
            foreach (var lever in _levers)
            {
                lever.OnUse += Check;
            }
        }


        private void Check()
        {
            // TrueForAll on an empty list is true, but with no levers nothing ever calls Check.
            if (_levers.TrueForAll(x => x.State))
                Complete();
        }


        private void Complete()
        {
            _onComplete.Invoke();
        }
    }
}
