/*
 * Trigger zone that tracks whether the player is inside and raises OnPlayerChange on every player
 * entry and exit.
 */
using System;
using UnityEngine;

namespace Entities
{
    public class PlayerVisibility : MonoBehaviour
    {
        public bool HasPlayer { get; private set; }
        public Action OnPlayerChange = () => { };


        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.TryGetComponent<Player>(out _))
            {
                HasPlayer = true;
                OnPlayerChange();
            }
        }


        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.TryGetComponent<Player>(out _))
            {
                // A single flag, so any player collider leaving clears it even if another is still
                // inside.
                HasPlayer = false;
                OnPlayerChange();
            }
        }
    }
}
