/*
 * Boss enemy that attacks while the player stands in its visibility box and advances the saved
 * stage when killed. Each visibility change starts AttackRoutine. On each turn it picks at random
 * between a delayed explosion that hurts a player inside the hit box and a homing projectile. It
 * keeps going until hp reaches zero or the player leaves. Damage lowers hp and refreshes the bar,
 * and Reset refills it.
 */
using System;
using Data;
using Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Entities
{
    public class God : Resettable, IDamageable
    {
        [SerializeField] private TMP_Text _hpText;
        [SerializeField] private Image _hpImage;
        [SerializeField] private uint _maxHp;
        [SerializeField] private Animator _animator;
        [SerializeField] private Animator _explosionAnimator;
        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private AudioClip _explosionClip;
        [SerializeField] private float _attackDelay;
        [SerializeField] private HitBox _hitBox;
        [SerializeField] private PlayerVisibility _playerVisibilityBox;
        [SerializeField] private GodProjectile _projectile;

        private uint _currentHp;
        private bool _attackRunning;

        [Inject] private GlobalData _globalData;
        [Inject] private Player _player;
        
        
        private void Start()
        {
            _currentHp = _maxHp;
            UpdateHpBar();

            _playerVisibilityBox.OnPlayerChange += AttackRoutine;
        }


        private async void AttackRoutine()
        {
            // Both enter and exit raise the event, and this flag keeps a single attack loop alive
            // however often it fires.
            if (_attackRunning)
                return;
            _attackRunning = true;
            
            // The first attack waits one full delay, and the loop is skipped if the player has
            // left by then.
            await System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(_attackDelay));
            while (_currentHp > 0 && _playerVisibilityBox.HasPlayer)
            {
                // Integer Range excludes its maximum, so chance is 0 or 1 with even odds.
                var chance = UnityEngine.Random.Range(0, 2);
                Debug.Log(chance);
                
                if (chance == 0)
                {
                    _explosionAnimator.SetTrigger("Boom");
                    _audioSource.PlayOneShot(_explosionClip);
                    
                    // The hit box is checked 200 ms after the explosion starts, so a player who
                    // steps out in that window takes no damage.
                    await System.Threading.Tasks.Task.Delay(200);
                    
                    if (_hitBox.Damageables.Contains(_player))
                    {
                        _player.Damage(1);
                    }
                }
                else
                {
                    var projectile = Instantiate(_projectile, transform.position, Quaternion.identity);
                    projectile.Player = _player;
                }

                await System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(_attackDelay));
            }

            _attackRunning = false;
        }


        public void Damage(uint value)
        {
            // For example, hp 3 with value 3 gives 0 and calls Die, while value 1 leaves 2 and
            // plays the hit animation.
            if ((int)_currentHp - value <= 0)
            {
                _currentHp = 0;
                
                Die();
            }
            else
            {
                _currentHp -= value;
                UpdateHpBar();
                
                _animator.SetTrigger("Hit");
            }
        }


        private void UpdateHpBar()
        {
            // Multiplying by 1f avoids integer division: hp 3 of 5 fills 0.6 and reads 3/5.
            _hpImage.fillAmount = _currentHp * 1f / _maxHp;
            _hpText.text = $"{_currentHp}/{_maxHp}";
        }


        public async void Die()
        {
            // Each kill moves the saved stage one step. At stage 2 a kill instead marks the god as
            // killed after 800 ms.
            switch (_globalData.Get<SavablePlayerData>().Stage)
            {
                case 0:
                    _globalData.Edit<SavablePlayerData>(x => x.Stage = 1);
                    break;
                case 1:
                    _globalData.Edit<SavablePlayerData>(x => x.Stage = 2);
                    break;
                case 2:
                    await System.Threading.Tasks.Task.Delay(800);
                    _globalData.Edit<SavablePlayerData>(x => x.HasKillGod = true);
                    break;
            }
        }


        public override void Reset()
        {
            _currentHp = _maxHp;
            UpdateHpBar();
        }
    }
}
