/*
 * Asset that gives an item a numeric id and an icon sprite.
 */
using UnityEngine;

namespace Data
{
    [CreateAssetMenu(fileName = "Item", menuName = "Data/Item")]
    public class Item : ScriptableObject
    {
        public int Id;
        public Sprite Icon;
    }
}
