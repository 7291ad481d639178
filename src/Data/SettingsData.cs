/*
 * Saved settings. The inspector range for Volume excludes zero because VolumeSlider takes its
 * logarithm.
 */
using UnityEngine;

namespace Data
{
    [System.Serializable]
    public class SettingsData : ISavableData, IData
    {
        [Range(0.0001f, 1f)]
        public float Volume = 1f;
    }
}
