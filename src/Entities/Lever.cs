/*
 * One-way switch: using it sets State, notifies OnUse, plays a sound and shows the active sprite,
 * after which CanUse reports it unusable.
 */
using System;
using Interfaces;
using UnityEngine;

namespace Entities
{
    public class Lever : MonoBehaviour, IUsable
    {
        [SerializeField] private Sprite _activeSprite;
        [SerializeField] private AudioClip _audioClip;

        private AudioSource _audioSource;
        
        public bool State { get; private set; } = false;
        public Action OnUse = () => { };


        public void Start()
        {
            _audioSource = GetComponent<AudioSource>();
        }


        public void Use()
        {
            // State is set before OnUse so that listeners such as a puzzle check already see the
            // lever as on.
            State = true;
            OnUse();
            _audioSource.PlayOneShot(_audioClip);
            GetComponent<SpriteRenderer>().sprite = _activeSprite;
        }


        bool IUsable.CanUse()
        {
            return !State;
        }
    }
}
