/*
 * A statue that works only at stage 2 and only while the saved items contain its id. Using it
 * lights the candle, hides the popup, plays a sound, removes the id from the saved data and hides
 * the matching UI icon. OnActivate then lets StatuesPuzzle check whether every statue is lit.
 */
using System;
using Data;
using Interfaces;
using UnityEngine;
using Zenject;

namespace Entities
{
    [RequireComponent(typeof(AudioSource))]
    public class Statue : MonoBehaviour, IUsable
    {
        [SerializeField] private int _id;
        [SerializeField] private GameObject _popup;
        [SerializeField] private GameObject _candle;
        [SerializeField] private Transform _uiItemsParent;
        [SerializeField] private AudioClip _audioClip;
        [Inject] private GlobalData _globalData;

        private AudioSource _audioSource;
        public Action OnActivate = () => { };
        public bool IsActive { get; private set; }

        public void Start()
        {
            _audioSource = GetComponent<AudioSource>();
        }

        public void Use()
        {
            if (!((IUsable)this).CanUse()) return;

            _popup.SetActive(false);
            _candle.SetActive(true);
            IsActive = true;
            _audioSource.PlayOneShot(_audioClip);
            _globalData.Edit<SavablePlayerData>(x => x.Items.Remove(_id));
            // The id also indexes a child of the UI item list, so each id must match its icon's
            // child position.
            _uiItemsParent.GetChild(_id).gameObject.SetActive(false);
            OnActivate();
        }

        bool IUsable.CanUse()
        {
            var data = _globalData.Get<SavablePlayerData>();
            return data.Stage == 2 && data.Items.Contains(_id);
        }
    }
}
