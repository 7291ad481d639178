/*
 * Subscribes to each listed statue and runs the completion event when an activation leaves every
 * statue active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Entities
{
    public class StatuesPuzzle : MonoBehaviour
    {
        [SerializeField] private List<Statue> _statues;
        [SerializeField] private UnityEvent _onComplete;

        private void Start()
        {
            foreach (var s in _statues)
            {
                // The subscription happens in Start, so any activation before it is not counted.
                s.OnActivate += Check;
            }
        }

        private void Check()
        {
            if (_statues.TrueForAll(x => x.IsActive))
            {
                Complete();
            }
        }

        private void Complete()
        {
            _onComplete.Invoke();
        }
    }
}
