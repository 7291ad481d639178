/*
 * Reads the saved volume at start and applies it. After that, each slider change sets the mixer's
 * MasterVolume and saves SettingsData.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using Zenject;

namespace Entities
{
    /// <summary>
    /// Shows the saved volume, applies it to the mixer and saves each change.
    /// </summary>
    public class VolumeSlider : MonoBehaviour
    {
        [SerializeField] private Slider _slider;
        [SerializeField] private AudioMixer _mixer;
        [Inject] private GlobalData _globalData;

        private void Start()
        {
            var volume = _globalData.Get<SettingsData>().Volume;
            SetVolume(volume);
            _slider.value = volume;
            // The listener is added after the value is set, so that assignment does not save a
            // second time.
            _slider.onValueChanged.AddListener(SetVolume);
        }

        private void SetVolume(float volume)
        {
            // Converts the linear value to decibels: 1 gives 0 dB and 0.1 gives -20 dB.
            _mixer.SetFloat("MasterVolume", Mathf.Log10(volume) * 20);
            _globalData.Edit<SettingsData>(x => x.Volume = volume);
        }
    }
}
