/*
 * Asset that pairs a character's display name with its sprite.
 */
using UnityEngine;

namespace Data
{
    [CreateAssetMenu(fileName = "CharacterData", menuName = "Data/CharacterData")]
    public class CharacterData : ScriptableObject
    {
        public string Name;
        public Sprite Sprite;
    }
}
