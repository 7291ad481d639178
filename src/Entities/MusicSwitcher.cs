using System;
using UnityEngine;
using DG.Tweening;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Entities
{
    public class MusicSwitcher : MonoBehaviour
    {
        [SerializeField] private float _transitionTime;
        [SerializeField] private List<AudioSource> _clips;
        
        private int _currentIndex;


        /// <summary>
        /// _currentIndex starts at 0, so the first source in the list plays first.
        /// </summary>
        private void Start()
        {
            _clips[_currentIndex].gameObject.SetActive(true);
        }


        /// <summary>
        /// Crossfades over _transitionTime. _currentIndex changes only after the wait, so a second
        /// call during a fade still treats the old source as current. The current source keeps
        /// playing when asked for again.
        /// </summary>
        public async void ChangeClip(int index)
        {
            if (index == _currentIndex)
                return;

            _clips[index].gameObject.SetActive(true);
            _clips[index].DOFade(1, _transitionTime);
            _clips[_currentIndex].DOFade(0, _transitionTime);

            await Task.Delay(TimeSpan.FromSeconds(_transitionTime));
            
            _clips[_currentIndex].gameObject.SetActive(false);
            _currentIndex = index;
        }
    }
}
