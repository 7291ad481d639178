/*
 * Handles the player's melee attack. Construct, called by injection, subscribes to the attack
 * input and shows a hint while the hit box reports objects. Release removes the attack
 * subscription. An accepted attack plays the animation and sound, waits 50 ms, then damages
 * everything in the hit box.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Entities;
using Interfaces;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace Logic {
    [Serializable]
    public class PlayerAttackLogic : IPlayerLogic {
        [SerializeField] uint _attackDamage;
        [SerializeField] float _attackDelay;
        [SerializeField] InputActionReference _attackReference;
        [SerializeField] HitBox _hitBox;
        [SerializeField] GameObject _hint;
        [SerializeField] AudioClip _attackClip;
        Player _player;

        Stopwatch _stopwatch = new Stopwatch();

        [Inject]
        void Construct(Player player) {
            _player = player;
            _attackReference.action.performed += OnAttackInput;
            _hitBox.HasObjects += b => _hint.SetActive(b);
        }

        public void Release() {
            _attackReference.action.performed -= OnAttackInput;
        }

        void OnAttackInput(InputAction.CallbackContext ctx) => Attack();

        async void Attack() {
            // Ignored while speed on either axis exceeds 0.7 or within _attackDelay seconds of the
            // last accepted attack. With a delay of 0.5, a press at 0.3 s is dropped. Before the
            // first attack the stopwatch is not running, so the cooldown check passes.
            if (Mathf.Abs(_player.Rb.linearVelocity.x) > 0.7f || Mathf.Abs(_player.Rb.linearVelocity.y) > 0.7f
                || _stopwatch.IsRunning && _stopwatch.Elapsed < TimeSpan.FromSeconds(_attackDelay)) return;

            _stopwatch.Restart();

            _player.Animator.SetTrigger("Attack");
            _player.AudioSource.PlayOneShot(_attackClip);

            await Task.Delay(50);

            // Iterates a copy taken now, so the loop does not walk the live collection while
            // Damage runs.
            foreach (var damageable in _hitBox.Damageables.ToArray()) {
                damageable.Damage(_attackDamage);
            }
        }
    }
}
