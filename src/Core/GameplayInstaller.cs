/*
 * Makes the scene's player, world, Cinemachine camera and dialogue system, all set in the
 * inspector, available to the scene's injected fields as single shared instances.
 */
using Unity.Cinemachine;
using Entities;
using Logic;
using UnityEngine;
using Zenject;

namespace Core
{
    public class GameplayInstaller : MonoInstaller
    {
        [SerializeField] private Player _player;
        [SerializeField] private World _world;
        [SerializeField] private CinemachineCamera _cam;
        [SerializeField] private DialogueSystem _dialogueSystem;

        /// <summary>
        /// Zenject calls this while it builds the container, before it fills fields marked
        /// [Inject].
        /// </summary>
        public override void InstallBindings()
        {
            Container.Bind<Player>().FromInstance(_player).AsSingle();
            Container.Bind<World>().FromInstance(_world).AsSingle();
            Container.Bind<CinemachineCamera>().FromInstance(_cam).AsSingle();
            Container.Bind<DialogueSystem>().FromInstance(_dialogueSystem).AsSingle();
        }
    }
}
