/*
 * Pressure plate pressed by solid objects tagged Heavy, with a colour tween, a sound and a small
 * move on each change. Without _releaseOnExit, each heavy entry toggles the plate and exits are
 * ignored. With it, the plate counts heavy bodies, pressing on the first and releasing when the
 * last leaves.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Entities
{
    public class PressurePlate : MonoBehaviour
    {
        [SerializeField] private Color _normalColor;
        [SerializeField] private Color _pressedColor = new Color(0.6784314f, 0.8039216f, 0.6862745f);
        [SerializeField] private bool _releaseOnExit;
        [SerializeField] private AudioClip _audioClip;

        private SpriteRenderer _renderer;

        private bool _isPressed;
        private int _heavyBodies;
        private AudioSource _audioSource;

        public Action OnPress = () => { };


        public void Start()
        {
            _audioSource = GetComponent<AudioSource>();
            _renderer = GetComponent<SpriteRenderer>();
        }


        public bool IsPressed
        {
            get => _isPressed;
            private set
            {
                _isPressed = value;
                
                // OnPress fires on every set, releases included, so listeners must read IsPressed.
                OnPress();
            }
        }


        private void OnTriggerEnter2D(Collider2D other)
        {
            // Only solid colliders tagged Heavy count; trigger colliders are ignored.
            // With _releaseOnExit, only the first heavy body presses the plate.
            if (!other.isTrigger
                && other.CompareTag("Heavy")
                && (!_releaseOnExit || _heavyBodies++ == 0))
            {
                IsPressed = !IsPressed;
                ChangeColor(IsPressed ?  _pressedColor : _normalColor);
                _audioSource.PlayOneShot(_audioClip);
                Move();
            }
        }


        private void OnTriggerExit2D(Collider2D other)
        {
            // Example in release mode: two boxes enter and the count is 2, with only the first
            // pressing. One leaves, the count is 1 and the plate stays pressed. The second leaves,
            // the count is 0 and the plate is released.
            if (!other.isTrigger
                && _releaseOnExit
                && other.CompareTag("Heavy")
                && --_heavyBodies == 0)
            {
                IsPressed = false;
                ChangeColor(_normalColor);
                _audioSource.PlayOneShot(_audioClip);
                Move();
            }
        }


        private void ChangeColor(Color color)
        {
            _renderer.DOColor(color, 0.5f);
        }


        private void Move()
        {
            // Pressing lowers the plate by 0.1 and releasing raises it back, tweened over 0.5 s.
            var movement = IsPressed ? -0.1f : 0.1f;
            transform.DOMoveY(transform.position.y + movement, 0.5f);
        }
    }
}
