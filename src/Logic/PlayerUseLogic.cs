/*
 * Player logic for interacting. On injection it binds the use input and shows a hint while the use
 * box holds objects. Using calls Use on every usable in the box.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Entities;
using Interfaces;
using Zenject;

namespace Logic
{
    [System.Serializable]
    public class PlayerUseLogic : IPlayerLogic
    {
        [SerializeField] private InputActionReference _useReference;
        [SerializeField] private UseBox _useBox;
        [SerializeField] private GameObject _hint;
        
        private Player _player;

        [Inject]
        private void Construct(Player player)
        {
            _player = player;
            
            _useReference.action.performed += OnUseInput;

            _useBox.HasObjects += b => _hint.SetActive(b);
        }


        public void Release()
        {
            _useReference.action.performed -= OnUseInput;
        }


        private void OnUseInput(InputAction.CallbackContext context) => Use();


        private void Use()
        {
            // Iterates a copy because each used entry is removed from Usables inside the loop.
            foreach (var usable in _useBox.Usables.ToList())
            {
                usable.Use();
                _useBox.Usables.Remove(usable);
            }
            
            // Reports an empty box, so the hint handler added in Construct hides the hint.
            _useBox.HasObjects(false);
        }
    }
}
