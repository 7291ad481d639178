/*
 * Fires _onComplete when every plate's pressed state equals the value it maps to in _plates,
 * rechecking on each plate change.
 */
using System.Linq;
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.Events;

namespace Entities
{
    public class PlatesPuzzle : MonoBehaviour
    {
        [SerializeField] private UnityEvent _onComplete;
        [SerializeField] private SerializedDictionary<PressurePlate, bool> _plates;


        private void Start()
        {
            foreach (var (plate, _) in _plates)
            {
                plate.OnPress += Check;
            }
        }


        private void Check()
        {
            // A plate mapped to false must stay up, so with two plates mapped true and false only
            // the first may be pressed.
            if (_plates.All(x => x.Key.IsPressed == x.Value))
                Complete();
        }


        public void Complete()
        {
            _onComplete.Invoke();
        }
    }
}
