/*
 * Base for scene objects that World.Reset restores when a new stage begins.
 */
using UnityEngine;

namespace Entities
{
    public abstract class Resettable : MonoBehaviour
    {
        public abstract void Reset();
    }
}
