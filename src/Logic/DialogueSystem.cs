/*
 * Runs a dialogue loaded from a JSON text asset, showing one replica per press of the next-replica
 * input and then closing and running a callback. ShowDialogue fills the replica list, puts the
 * player in the Dialogue state, disables the other input actions, subscribes IterateDialogue and
 * shows the first replica at once. Each IterateDialogue call shows the replica at _currentReplica
 * and advances that index; once the index passes the end, HideDialogue resets the box, state,
 * index and actions and invokes the after-dialogue event.
 */
using System.Collections.Generic;
using Data;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Zenject;

namespace Logic {
    public class DialogueSystem : MonoBehaviour {
        [SerializeField] List<CharacterData> _characters;
        [SerializeField] GameObject _dialogueBox;
        [SerializeField] Image _characterPortrait;
        [SerializeField] TMPro.TMP_Text _characterName, _text;
        [SerializeField] InputActionReference _nextReplicaAction;
        [SerializeField] InputActionReference[] _notDialogueActions;
        [Inject] Entities.Player _player;

        List<ReplicaData> _currentReplicas = new List<ReplicaData>();
        UnityEvent _afterDialogueEvent;
        /// <summary>
        /// Index of the next replica to show, which is also the count already shown; HideDialogue
        /// resets it to 0.
        /// </summary>
        int _currentReplica;

        public void ShowDialogue(TextAsset dialogue, UnityEvent afterDialogueEvent) {
            _afterDialogueEvent = afterDialogueEvent;
            _dialogueBox.SetActive(true);
            // The asset text must be a JSON array of replicas; it replaces the whole list.
            _currentReplicas = JsonConvert.DeserializeObject<List<ReplicaData>>(dialogue.text);
            _player.PlayerState = Entities.PlayerState.Dialogue;

            foreach (var action in _notDialogueActions) {
                action.action.Disable();
            }

            // Subscribed before the first replica shows, so an empty dialogue, which closes at
            // once, also takes its handler off again.
            _nextReplicaAction.action.performed += IterateDialogue;

            // Shows the first replica straight away. With three replicas, the first press shows
            // the second, the second press shows the third, and the third press closes the
            // dialogue.
            IterateDialogue(default);
        }

        public void HideDialogue() {
            _dialogueBox.SetActive(false);
            _currentReplicas.Clear();
            _player.PlayerState = Entities.PlayerState.None;
            _currentReplica = 0;

            foreach (var action in _notDialogueActions) {
                action.action.Enable();
            }

            // Unsubscribed before invoking, so a callback that starts a new dialogue keeps the
            // handler it adds.
            _nextReplicaAction.action.performed -= IterateDialogue;
            _afterDialogueEvent?.Invoke();
        }

        void IterateDialogue(InputAction.CallbackContext ctx) {
            // An empty list has Count 0, so the dialogue closes on this first check.
            if (_currentReplica >= _currentReplicas.Count) {
                HideDialogue();
                return;
            }

            ShowReplica(_currentReplicas[_currentReplica]);
        }

        void ShowReplica(ReplicaData replica) {
            _characterName.text = replica.Name;
            _text.text = replica.Text;
            // The portrait comes from the first character whose Name equals the replica's Name.
            _characterPortrait.sprite = _characters.Find(x => x.Name == replica.Name).Sprite;
            _currentReplica++;
        }
    }
}
