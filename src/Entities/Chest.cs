/*
 * Collectible chest. Using it records its item id in the saved player data, reveals the matching
 * UI item icon, swaps to the used sprite and plays a sound. Start replays Use for a chest whose
 * item id is already saved, so a reload restores its opened look.
 */
using Data;
using Interfaces;
using UnityEngine;
using Zenject;

namespace Entities
{
    public class Chest : MonoBehaviour, IUsable
    {
        [SerializeField] private Item _item;
        [SerializeField] private Sprite _usedSprite;
        [SerializeField] private Transform _uiItemsParent;
        [SerializeField] private AudioClip _collectSound;
        
        [Inject] private GlobalData _globalData;
        [Inject] private Player _player;

        private bool _isUsed;


        private void Start()
        {
            if (_globalData.Get<SavablePlayerData>().Items
                .Contains(_item.Id))
            {
                Use();
            }
        }


        public void Use()
        {
            if (_isUsed)
                return;
            
            _globalData.Edit<SavablePlayerData>(x => x.Items.Add(_item.Id));

            // The item id doubles as the child index under _uiItemsParent, so id 2 shows the third
            // child.
            _uiItemsParent.GetChild(_item.Id).gameObject.SetActive(true);
            
            GetComponent<SpriteRenderer>().sprite = _usedSprite;
            
            _player.AudioSource.PlayOneShot(_collectSound);
            _isUsed = true;
        }


        bool IUsable.CanUse()
        {
            return !_isUsed;
        }
    }
}
