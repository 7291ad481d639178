/*
 * Tracks the usable objects that overlap this trigger and reports through HasObjects whether any
 * of them can be used now.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interfaces;
using UnityEngine;

namespace Entities
{
    public class UseBox : MonoBehaviour
    {
        public List<IUsable> Usables { get; } = new();
        public Action<bool> HasObjects = _ => { };

        private void OnTriggerEnter2D(Collider2D other)
        {
            var usable = other.GetComponent<IUsable>();
            if (usable != null)
            {
                Usables.Add(usable);
                // On entry every object is asked again, the new one included.
                HasObjects(Usables.Any(x => x.CanUse()));
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            var usable = other.GetComponent<IUsable>();
            // The Contains check skips objects that are already gone, such as a Speakable that
            // removed itself on entry.
            if (usable != null && Usables.Contains(usable))
            {
                Usables.Remove(usable);
                HasObjects(Usables.Count > 0 && Usables.Any(x => x.CanUse()));
            }
        }
    }
}
