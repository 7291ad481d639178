/*
 * Usable object that runs its inspector event and defines no CanUse of its own.
 */
using Interfaces;
using UnityEngine;
using UnityEngine.Events;

namespace Entities
{
    public class UnityEventUsable : MonoBehaviour, IUsable
    {
        [SerializeField] private UnityEvent _onUse;

        public void Use() => _onUse.Invoke();
    }
}
