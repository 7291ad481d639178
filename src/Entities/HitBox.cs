/*
 * Trigger that keeps a list of damageable objects inside it and reports through HasObjects whether
 * any remain.
 */
using System;
using Interfaces;
using System.Collections.Generic;
using UnityEngine;

namespace Entities
{
    public class HitBox : MonoBehaviour
    {
        public List<IDamageable> Damageables { get; } = new();

        public Action<bool> HasObjects = _ => { };

        private void OnTriggerEnter2D(Collider2D other)
        {
            var component = other.GetComponent<IDamageable>();

            if (component != null)
            {
                // Each entering collider adds an entry, so an object with two colliders is listed
                // twice and leaves the list only after both exit.
                Damageables.Add(component);
                HasObjects(true);
            }
        }


        private void OnTriggerExit2D(Collider2D other)
        {
            var component = other.GetComponent<IDamageable>();

            if (component != null
                && Damageables.Contains(component))
            {
                Damageables.Remove(component);
                HasObjects(Damageables.Count > 0);
            }
        }
    }
}
