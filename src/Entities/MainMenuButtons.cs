/*
 * Main menu handlers for loading the Gameplay scene, quitting, opening a URL and erasing save
 * data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Data;

namespace Entities
{
    public class MainMenuButtons : MonoBehaviour
    {
        [SerializeField] private GlobalData _globalData;
        [Inject] private GlobalData _globalDataRuntime;

        public void Play()
        {
            SceneManager.LoadScene("Gameplay");
        }


        public void Quit()
        {
            Application.Quit();
        }


        public void OpenLink(string link)
        {
            Application.OpenURL(link);
        }


        /// <summary>
        /// Clears save data on both the serialized GlobalData and the injected instance.
        /// </summary>
        public void DeleteData()
        {
            _globalData.DeleteSaveData();
            _globalDataRuntime.DeleteSaveData();
        }
    }
}
