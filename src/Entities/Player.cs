/*
 * Player entity owning hp, the hearts UI, camera follow settings and a list of pluggable logic
 * objects. Those objects are injected at Start and released on destroy. Damage lowers hp and
 * flashes a hit shader, and a fatal hit resets the world. Reset restores full hp and the start
 * position. Inputs start disabled until EnableAllInputs is called.
 */
using System.Collections.Generic;
using Data;
using DG.Tweening;
using Interfaces;
using Logic;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;
using Random = UnityEngine.Random;

namespace Entities
{
    public class Player : Resettable, IDamageable
    {         
        [SerializeField] private InputActionReference[] _allInputs;
        
        [Inject] private DiContainer _diContainer;
        [Inject] private World _world;
        [Inject] private CinemachineCamera _camera;
        
        [SerializeField] private uint _maxHp;
        [SerializeField] private Transform _heartsParent;
        [SerializeField] private Vector2 _startPos;
        [SerializeField] private AudioClip _hitClip;
        
        private Material _material;
        private uint _currentHp;
        private CinemachinePositionComposer _positionComposer;

        [field: SerializeReference] public Animator Animator { get; private set; }
        [field: SerializeReference] public Rigidbody2D Rb { get; private set; }
        [field: SerializeReference] public AudioSource AudioSource { get; private set; }

        public PlayerMovementLogic PlayerMovement { get; private set; }
        public PlayerState PlayerState { get; set; }
        
        [SerializeReference] private List<IPlayerLogic> _playerLogics = new();


        public void Start()
        {
            // The composer must be fetched before Reset, which toggles its lookahead.
            _positionComposer = _camera.GetComponent<CinemachinePositionComposer>();
            
            Reset();

            // The first logic entry must be a PlayerMovementLogic; FixedUpdate drives it every
            // physics step.
            PlayerMovement = (PlayerMovementLogic)_playerLogics[0];
            foreach (var logic in _playerLogics)
            {
                // Injecting each logic runs its [Inject] methods, such as
                // PlayerUseLogic.Construct, which receives this Player.
                _diContainer.Inject(logic);
            }

            _material = GetComponent<SpriteRenderer>().material;

            DisableAllInputs();
        }

        
        private void OnDestroy()
        {
            foreach (var logic in _playerLogics)
            {
                logic.Release();
            }
        }


        public void FixedUpdate()
        {
            PlayerMovement.FixedUpdate();
        }


        public async void Damage(uint value)
        {
            // With hp 1, any hit of 1 or more calls Die instead of lowering hp, so the hearts are
            // not updated here.
            if ((int)_currentHp - value <= 0)
            {
                Die();
                return;
            }
            
            _currentHp -= value;
            
            AudioSource.PlayOneShot(_hitClip);
            
            // Hearts are children of _heartsParent, one per hp: hp 2 of 3 keeps children 0 and 1
            // on and hides child 2.
            for (var i = 0; i < _maxHp; i++)
            {
                _heartsParent.GetChild(i).gameObject.SetActive(i < _currentHp);
            }
                
            // _HitBlend is held at 1 for 400 ms to flash the sprite, then set back to 0.
            _material.SetFloat("_HitBlend", 1);
            await System.Threading.Tasks.Task.Delay(400);
            _material.SetFloat("_HitBlend", 0);
        }


        public void Die()
        {
            _world.Reset();
        }


        public override void Reset()
        {
            _currentHp = _maxHp;
            transform.position = _startPos;

            _positionComposer.Lookahead.Enabled = false;
            // _heartsParent needs at least _maxHp children.
            for (var i = 0; i < _maxHp; i++)
            {
                _heartsParent.GetChild(i).gameObject.SetActive(true);
            }
            _positionComposer.Lookahead.Enabled = true;
        }


        public void EnableAllInputs()
        {
            foreach (var input in _allInputs)
            {
                input.action.Enable();
            }
        }


        public void DisableAllInputs()
        {
            foreach (var input in _allInputs)
            {
                input.action.Disable();
            }
        }
    }
}
