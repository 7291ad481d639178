/*
 * Binds one container-created SaveSystem and the inspector's GlobalData asset, which then receives
 * that SaveSystem through its injected field.
 */
using Data;
using Logic;
using UnityEngine;
using Zenject;

namespace Core
{
    public class GlobalInstaller : MonoInstaller
    {
        [SerializeField] private GlobalData _globalData;

        public override void InstallBindings()
        {
            Container.Bind<SaveSystem>().FromNew().AsSingle();
            Container.Bind<GlobalData>().FromInstance(_globalData).AsSingle();
        }
    }
}
