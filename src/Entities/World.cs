/*
 * Runs the attempt cycle. StartWorld reads the saved stage and subscribes to SavablePlayerData
 * edits. It then shows the attempt number and enables that stage's objects, or it plays the reboot
 * credits once HasKillGod is set. Each later edit reaches OnDataChanged. A new stage resets the
 * Resettables, shows the win and error texts, switches music and enables the new stage's objects.
 * The kill at stage 2 rolls the end credits and sets the stage back to 0. The async methods return
 * to their callers at the first delay.
 */
using System;
using System.Threading.Tasks;
using AYellowpaper.SerializedCollections;
using Data;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Zenject;

namespace Entities
{
    public class World : MonoBehaviour
    {
        [SerializeField] private Resettable[] _resettables;
        /// <summary>
        /// Holds the objects for each stage. SetObjects reads keys 0, 1 and 2, so all three must be
        /// present.
        /// </summary>
        [SerializeField] private SerializedDictionary<int, System.Collections.Generic.List<GameObject>> _stageObjects;
        [SerializeField] private GameObject _attemptCanvas;
        [SerializeField] private TMP_Text _attemptText;
        [SerializeField] private TMP_Text _endText;
        [SerializeField] private TMP_Text _rebootText;
        [SerializeField] private GameObject _thanksScreen;
        [SerializeField] private float _endScrollTime;
        [SerializeField] private float _rebootScrollTime;
        [SerializeField] private MusicSwitcher _musicSwitcher;
        [Inject] private GlobalData _globalData;

        /// <summary>
        /// Stage last handled, which lets OnDataChanged tell a stage change from other edits. It
        /// stays -1 until StartWorld reads the saved stage.
        /// </summary>
        private int _lastStage = -1;

        public async void StartWorld()
        {
            var data = _globalData.Get<SavablePlayerData>();
            _lastStage = data.Stage;
            _globalData.SubscribeTo<SavablePlayerData>(OnDataChanged);

            if (!data.HasKillGod)
            {
                _attemptCanvas.SetActive(true);
                _attemptText.color = Color.white;
                // Stages are zero-based, so stage 0 shows ATTEMPT #1.
                _attemptText.text = $"ATTEMPT\n#{_globalData.Get<SavablePlayerData>().Stage + 1}";
                SetObjects();
                await Task.Delay(2000);
                _attemptCanvas.SetActive(false);
            }
            else
            {
                RebootScreen();
            }
        }
        
        public void EndScreen()
        {
            _attemptCanvas.SetActive(true);
            _attemptText.gameObject.SetActive(false);
            _endText.gameObject.SetActive(true);
            var rect = _endText.GetComponent<RectTransform>();
            // Scrolls the text up by its own height, at a steady speed, over _endScrollTime.
            rect.DOLocalMoveY(rect.localPosition.y + rect.sizeDelta.y, _endScrollTime).SetEase(Ease.Linear);
        }

        public async void RebootScreen()
        {
            _attemptCanvas.SetActive(true);
            _attemptText.gameObject.SetActive(false);
            _rebootText.gameObject.SetActive(true);
            var rect = _rebootText.GetComponent<RectTransform>();
            rect.DOLocalMoveY(rect.localPosition.y + rect.sizeDelta.y, _rebootScrollTime).SetEase(Ease.Linear);
            // Waits for the scroll plus three seconds, so a 10-second scroll shows the thanks
            // screen after 13 seconds.
            await Task.Delay(TimeSpan.FromSeconds(_rebootScrollTime + 3));
            _rebootText.gameObject.SetActive(false);
            _thanksScreen.SetActive(true);
        }

        private async void OnDataChanged()
        {
            var data = _globalData.Get<SavablePlayerData>();
            var stage = data.Stage;
            // A new stage means a new attempt, taken at once so that changes during the sequence
            // below do not start it again. A change that keeps the same stage only matters at
            // stage 2, where the boss is killed, once HasKillGod is set.
            if (stage != _lastStage)
            {
                _lastStage = stage;
                // Restores the Resettables before any message appears, so the new stage starts
                // from a clean scene.
                Reset();

                if (stage > 0)
                {
                    _attemptCanvas.SetActive(true);
                    _attemptText.color = Color.chartreuse;
                    _attemptText.text = "WIN!";
                    await Task.Delay(2000);
                    
                    // Stage 1 selects clip 2 and stage 2 selects clip 3; stage 0 uses clip 0
                    // below.
                    _musicSwitcher.ChangeClip(stage + 1);
                    _attemptText.color = Color.crimson;
                    await Task.Delay(1500);
                    // A stage above 2 matches no case and keeps the WIN! text, now shown in
                    // crimson.
                    switch (stage)
                    {
                        case 1:
                            _attemptText.text = "ERROR: TARGET NOT @$)^[$!$@&!\n@%^$#*@{ $()*#@";
                            break;
                        case 2:
                            _attemptText.text = "ERROR: TARGET NOT TERMINATED!\n@%^$#*@{ $()*#@";
                            break;
                    }
                    await Task.Delay(3500);
                }
                else
                {
                    _musicSwitcher.ChangeClip(0);
                }

                _attemptText.color = Color.white;
                _attemptText.text = $"ATTEMPT\n#{stage + 1}";
                await Task.Delay(2000);
                _attemptCanvas.SetActive(false);
                // After a stage change the canvas stays up for 2 + 1.5 + 3.5 + 2 = 9 seconds
                // before the objects switch. At stage 0 it stays up only for the final 2 seconds.
                SetObjects();
            }
            else if (data.HasKillGod && stage == 2)
            {
                EndScreen();
                // Waits for the credit scroll plus 3.5 seconds, then replaces the credits with the
                // error text.
                await Task.Delay(TimeSpan.FromSeconds(_endScrollTime + 3.5f));
                _endText.gameObject.SetActive(false);
                _attemptText.gameObject.SetActive(true);
                _attemptText.color = Color.crimson;
                _attemptText.text = "ERROR: TARGET NOT TERMINATED!\nREQUIRED $()*#@";
                await Task.Delay(4500);
                // This edit runs OnDataChanged again at once. _lastStage is still 2 there, so the
                // stage-0 branch resets the scene, picks clip 0 and shows attempt #1.
                _globalData.Edit<SavablePlayerData>(x => x.Stage = 0);
                _lastStage = 0;
            }
        }

        /// <summary>
        /// GlobalData outlives the scene, so the handler leaves with it.
        /// </summary>
        private void OnDestroy()
        {
            _globalData.UnsubscribeFrom<SavablePlayerData>(OnDataChanged);
        }

        /// <summary>
        /// Turns on only the list whose key matches the saved stage and turns off the other two. A
        /// stage above 2 leaves all three off.
        /// </summary>
        private void SetObjects()
        {
            var stage = _globalData.Get<SavablePlayerData>().Stage;
            for (var i = 0; i < 3; i ++)
            {
                foreach (var obj in _stageObjects[i])
                {
                    obj.SetActive(i == stage);
                }
            }
        }

        public void Reset()
        {
            foreach (var r in _resettables)
            {
                r.Reset();
            }
        }
    }
}
