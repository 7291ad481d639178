/*
 * Toggles a pause state from an input action. It fades a post-processing volume, disables the
 * listed gameplay actions and shows the pause menu after a short delay. It also watches saved
 * player data and, once the god is marked killed, locks the exit button.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Data;
using UnityEngine.UI;
using Zenject;

namespace Entities
{
    public class PauseManager : MonoBehaviour
    {
        [SerializeField] private GameObject _pauseMenu;
        [SerializeField] private Volume _pauseVolume;
        [SerializeField] private InputActionReference _inputAction;
        [SerializeField] private InputActionReference[] _pauseActions;
        [SerializeField] private Button _exitButton;
        
        private bool _inPause;

        [Inject] private GlobalData _globalData;
        
        
        private void Start()
        {
            _inputAction.action.performed += OnPauseInput;
            _globalData.SubscribeTo<SavablePlayerData>(DisableExit);
        }


        /// <summary>
        /// The input action and GlobalData outlive the scene, so their handlers leave with it.
        /// </summary>
        private void OnDestroy()
        {
            _inputAction.action.performed -= OnPauseInput;
            _globalData.UnsubscribeFrom<SavablePlayerData>(DisableExit);
        }


        private void OnPauseInput(InputAction.CallbackContext context) => Pause();
        
        
        public async void Pause()
        {
            // Each call flips the state, so the same method both pauses and resumes.
            _inPause = !_inPause;
            
            // Volume weight tweens to 1 when pausing or 0 when resuming, over one second with an
            // ease-in-out curve.
            DOTween.To(() => _pauseVolume.weight, x => _pauseVolume.weight = x, _inPause ? 1 : 0, 1)
                .SetEase(Ease.InOutQuad);

            if (_inPause)
            {
                foreach (var input in _pauseActions)
                {
                    input.action.Disable();
                }
            }
            else
            {
                foreach (var input in _pauseActions)
                {
                    input.action.Enable();
                }
            }
            
            // The menu follows _inPause as it stands after 0.3 s, so with quick repeated presses
            // the last state wins.
            await System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(0.3));
            
            _pauseMenu.SetActive(_inPause);
        }


        private void DisableExit()
        {
            // Runs on every change of SavablePlayerData but acts only once HasKillGod is true, and
            // nothing here re-enables the button.
            if (_globalData.Get<SavablePlayerData>().HasKillGod)
            {
                _exitButton.interactable = false;
                _exitButton.GetComponent<Image>().material.SetFloat("PositionOffset", 0.03f);
            }
        }


        public void LoadStartScene()
        {
            SceneManager.LoadScene("Start");
        }
    }
}
