/*
 * Moves the player top-down from a 2D move input, with a sprint input raising speed. Move runs on
 * started, performed and canceled. It keeps the last nonzero input snapped to one of four cardinal
 * directions, turns the hit box and animator to face it, and switches running sound and animation
 * on start and cancel. FixedUpdate must be called from outside each physics step; while moving, it
 * pushes the rigidbody along the raw input times the current speed. Sprint and StopSprint switch
 * both speed and animation playback rate.
 */
using System;
using Entities;
using Interfaces;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace Logic {
    [Serializable]
    public class PlayerMovementLogic : IPlayerLogic {
        [SerializeField] float _speed;
        [SerializeField] float _sprintMultiplier = 2;
        [SerializeField] InputActionReference _moveReference, _sprintReference;
        [SerializeField] Collider2D _hitBox;

        Player _player;
        bool _isMoving;
        /// <summary>
        /// Stays Vector2.zero until the first nonzero input.
        /// </summary>
        Vector2 _lastDirection;

        public Vector2 Direction { get; private set; }

        float _currentSpeed;

        [Inject]
        void Construct(Player player) {
            _player = player;
            _moveReference.action.started += Move;
            _moveReference.action.performed += Move;
            _moveReference.action.canceled += Move;
            _sprintReference.action.started += Sprint;
            _sprintReference.action.canceled += StopSprint;
            _currentSpeed = _speed;
        }

        public void Release() {
            _moveReference.action.started -= Move;
            _moveReference.action.performed -= Move;
            _moveReference.action.canceled -= Move;
            _sprintReference.action.started -= Sprint;
            _sprintReference.action.canceled -= StopSprint;
        }

        void Sprint(InputAction.CallbackContext ctx) {
            // Speed 5 and multiplier 2 give a force scale of 10 and double-speed animation.
            _currentSpeed = _speed * _sprintMultiplier;
            _player.Animator.SetFloat("SpeedMultiplier", _sprintMultiplier);
        }

        void StopSprint(InputAction.CallbackContext ctx) {
            _currentSpeed = _speed;
            _player.Animator.SetFloat("SpeedMultiplier", 1);
        }

        void Move(InputAction.CallbackContext ctx) {
            Direction = _moveReference.action.ReadValue<Vector2>();

            // Zero input is skipped so the player keeps facing the last direction after release.
            if (Direction != Vector2.zero) _lastDirection = GetCardinalDirection(Direction);

            AdjustHitBox(_lastDirection);
            AdjustAnimator(_lastDirection);

            // A performed callback only updates direction and facing.
            if (ctx.started) {
                _isMoving = true;
                _player.AudioSource.Play();
                _player.Animator.SetBool("IsRunning", true);
            } else if (ctx.canceled) {
                _isMoving = false;
                _player.AudioSource.Stop();
                _player.Animator.SetBool("IsRunning", false);
            }
        }

        public void FixedUpdate() {
            // Uses the raw input, not the snapped one, so diagonal input pushes diagonally, scaled
            // by its length.
            if (_isMoving) _player.Rb.AddForce(Direction * _currentSpeed);
        }

        void AdjustHitBox(Vector2 dir) {
            // Subtracting 90 measures from +y, so the hit box's local up points along dir: up
            // gives 0, right -90, left 90, down -180.
            var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
            _hitBox.transform.rotation = Quaternion.Euler(0, 0, angle);
        }

        void AdjustAnimator(Vector2 dir) {
            _player.Animator.SetFloat("Direction", GetAnimatorDirectionValue(dir));
        }

        /// <summary>
        /// Any other vector, including the initial zero, maps to 0, the same as down.
        /// </summary>
        float GetAnimatorDirectionValue(Vector2 dir) {
            if (dir == Vector2.down) return 0;
            if (dir == Vector2.left) return 0.3f;
            if (dir == Vector2.right) return 0.6f;
            if (dir == Vector2.up) return 1f;

            return 0;
        }


        Vector2 GetCardinalDirection(Vector2 input) {
            // Ties go vertical: (0.7, 0.7) gives up, and (0.8, -0.3) gives right.
            if (Mathf.Abs(input.x) > Mathf.Abs(input.y)) return input.x > 0 ? Vector2.right : Vector2.left;
            return input.y > 0 ? Vector2.up : Vector2.down;
        }
    }
}
