/*
 * Starts a dialogue from a text asset through DialogueSystem and passes an inspector event for
 * DialogueSystem to run after it. It starts either when the player uses it or when a Player
 * collider enters its trigger. Trigger-started objects always report that they cannot be used, and
 * once-only objects report the same after their first use.
 */
using Interfaces;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using Logic;

namespace Entities
{
    public class Speakable : MonoBehaviour, IUsable
    {
        [SerializeField] private TextAsset _dialogue;
        [SerializeField] private bool _activateOnTrigger;
        [SerializeField] private bool _cantInteractAfterUse;
        [SerializeField] private UnityEvent _afterDialogueEvent;
        [Inject] private DialogueSystem _dialogueSystem;
        [Inject] private Player _player;

        private bool _interacted;
        
        public void Use()
        {
            if (_cantInteractAfterUse && _interacted) return;

            _dialogueSystem.ShowDialogue(_dialogue, _afterDialogueEvent);
            _interacted = true;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (_activateOnTrigger && other.TryGetComponent<Player>(out _))
            {
                Use();
                // Takes itself out of the player's UseBox list and updates HasObjects from the
                // number of objects left.
                var box = _player.GetComponentInChildren<UseBox>();
                box.Usables.Remove(this);
                box.HasObjects(box.Usables.Count > 0);
            }
        }

        bool IUsable.CanUse()
        {
            return !_activateOnTrigger && (!_cantInteractAfterUse || !_interacted);
        }
    }
}
