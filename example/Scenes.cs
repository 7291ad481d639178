// The engine's part, in place of Unity and the scene files: builds the Start and Gameplay scenes
// from the game's classes, runs the installers, injects and starts every behaviour, and delivers
// frames, physics steps, input, trigger contacts and button calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AYellowpaper.SerializedCollections;
using Core;
using Data;
using Entities;
using Interfaces;
using Logic;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Example
{
    /// <summary>
    /// Guard prints only the message of this exception, while other exceptions are printed with
    /// their type name.
    /// </summary>
    public class CommandException : Exception
    {
        public CommandException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// One instance drives both scenes. The project container, the shared GlobalData and the record
    /// of started objects are kept across scene loads.
    /// </summary>
    public class Scenes : IDisposable
    {
        /// <summary>
        /// Installed by OnMainThread and drained by Frame.
        /// </summary>
        private readonly MainThread _mainThread = new();
        /// <summary>
        /// Frame adds each active object here before sending Start. An object that was started,
        /// deactivated and reactivated therefore does not start again, and one whose Start threw
        /// stays marked as started.
        /// </summary>
        private readonly HashSet<GameObject> _started = new();
        /// <summary>
        /// Holds GlobalInstaller's bindings and serves the Start scene. BuildGameplay makes its
        /// container as a child of this one, so gameplay bindings can also resolve project
        /// bindings.
        /// </summary>
        private readonly DiContainer _project = new();
        /// <summary>
        /// The same object is set into GlobalInstaller and into the Start scene's MainMenuButtons,
        /// so both see one GlobalData.
        /// </summary>
        private readonly GlobalData _globalData = new() { name = "GlobalData" };

        public Scenes()
        {
            // Set first, because installing bindings and loading Start can already run game code
            // that awaits.
            OnMainThread();
            // Actions start enabled, because the stub's Press and Release ignore a disabled
            // action.
            foreach (var action in Actions.Values) action.Enable();
            // Subscribed before the LoadScene call below, so the first load is built too.
            SceneManager.sceneLoaded += Build;
            Application.quitting += OnQuit;
            var installer = new GameObject("ProjectContext").AddComponent<GlobalInstaller>();
            // Fields are set before Inject and InstallBindings, so the bindings see this
            // GlobalData.
            Set(installer, ("_globalData", _globalData));
            _project.Inject(installer);
            installer.InstallBindings();
            // LoadScene destroys the loaded objects and raises sceneLoaded, which runs
            // Build("Start") before this call returns.
            SceneManager.LoadScene("Start");
        }

        public bool HasQuit { get; private set; }

        /// <summary>The project-wide input actions by name: every scene shares them, and they start enabled.</summary>
        public Dictionary<string, InputAction> Actions { get; } = new[] { "Move", "Sprint", "Attack", "Use", "Next", "Pause" }
            .ToDictionary(n => n, n => new InputAction(n));

        /// <summary>
        /// The scene events are static, so a later Scenes would otherwise still trigger this
        /// instance's Build and OnQuit.
        /// </summary>
        public void Dispose()
        {
            SceneManager.sceneLoaded -= Build;
            Application.quitting -= OnQuit;
        }

        private void OnQuit() => HasQuit = true;

        public GameObject Find(string name)
        {
            OnMainThread();
            // Inactive objects are found too. With duplicate names the first object in scene order
            // wins, and an unknown name is a CommandException.
            return SceneManager.Objects.FirstOrDefault(o => o.name == name) ?? throw new CommandException($"unknown object {name}");
        }

        /// <summary>
        /// Game code that awaits comes back to this thread's queue, which frames run, even where a
        /// caller (a test runner) set another context since the scenes were made.
        /// </summary>
        private void OnMainThread() => SynchronizationContext.SetSynchronizationContext(_mainThread);

        /// <summary>A button or scene event calling a public method of the object.</summary>
        public void Call(string name, string method, string argument = null)
        {
            // A false result becomes a command error naming the object and the method.
            if (!Find(name).SendMessage(method, argument))
                throw new CommandException($"{name} has no method {method}");
        }

        /// <summary>
        /// Program passes either a Vector2 or 1f as the value.
        /// </summary>
        public void Press(string action, object value) => InputOf(action).Press(value);

        public void Release(string action) => InputOf(action).Release();

        private InputAction InputOf(string name)
        {
            OnMainThread();
            // Only the six names in Actions are accepted.
            return Actions.GetValueOrDefault(name) ?? throw new CommandException($"unknown action {name}");
        }

        /// <summary>b's collider enters (or exits) a's trigger; both sides hear of it.</summary>
        public void Contact(string a, string b, bool enter)
        {
            var first = Find(a);
            var second = Find(b);
            // A contact involving an object that is not active in the hierarchy is refused rather
            // than delivered to one side.
            var inactive = new[] { first, second }.FirstOrDefault(o => !o.activeInHierarchy);
            if (inactive != null)
                throw new CommandException($"{inactive.name} is not active");
            var message = enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
            // Each side gets the other's Collider2D. Contact("Intro", "Player", true) sends
            // OnTriggerEnter2D with the Player's collider to Intro, and with Intro's collider to
            // the Player.
            first.SendMessage(message, second.GetComponent<Collider2D>());
            second.SendMessage(message, first.GetComponent<Collider2D>());
        }

        public void Slide(string name, float value) =>
            (Find(name).GetComponent<Slider>() ?? throw new CommandException($"{name} has no slider")).value = value;

        public void Show(string name)
        {
            var found = Find(name);
            // Position drops z. Rotation is z in degrees with at most one decimal, so 45 prints
            // "45" and 12.34 prints "12.3". Active is activeSelf, not activeInHierarchy.
            Console.WriteLine($"{name}: position {(Vector2)found.transform.position}, rotation {found.transform.rotation.eulerAngles.z:0.#}, active {found.activeSelf}");
        }

        /// <summary>Physics steps: new behaviours start, then FixedUpdate, then the bodies move.</summary>
        public void Step(int count)
        {
            // Step(0) runs no step and only the final Frame.
            for (var i = 0; i < count; i++)
            {
                // Starts newly active objects and runs due work before this step's FixedUpdate.
                Frame();
                // A snapshot of the objects active when the step began. The Contains check skips
                // any that an earlier FixedUpdate in this step destroyed, and Guard keeps one
                // failing FixedUpdate from stopping the rest.
                foreach (var o in SceneManager.Objects.Where(o => o.activeInHierarchy).ToList())
                    if (SceneManager.Objects.Contains(o))
                        Guard(() => o.SendMessage("FixedUpdate"));
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            // Runs work posted during the last step before the next command.
            Frame();
        }

        /// <summary>Time passes for the game's delays and tweens.</summary>
        public void Wait(int milliseconds)
        {
            var clock = Stopwatch.StartNew();
            // do-while, so even Wait(0) runs one frame before the final one. Frames come about a
            // millisecond apart in real time, so awaited delays and tweens can finish and post
            // back within the wait.
            do
            {
                Frame();
                Thread.Sleep(1);
            } while (clock.ElapsedMilliseconds < milliseconds);
            Frame();
        }

        /// <summary>What is due runs, and behaviours that became active start.</summary>
        public void Frame()
        {
            OnMainThread();
            // Pending work runs before starts. An object activated by one of those callbacks
            // starts in this same frame, but one activated by a Start waits for the next Frame.
            _mainThread.RunPending();
            // ToList, because Start can create or destroy objects.
            foreach (var o in SceneManager.Objects.Where(o => o.activeInHierarchy).ToList())
                if (_started.Add(o))
                    Guard(() => o.SendMessage("Start"));
        }

        /// <summary>Runs an action as the engine runs game code: an exception is printed and play goes on.</summary>
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // An exception thrown through reflection arrives wrapped in
                // TargetInvocationException, so its inner exception is printed instead.
                var inner = e is TargetInvocationException { InnerException: { } cause } ? cause : e;
                // A CommandException prints its message alone. Others print as "Exception:
                // NullReferenceException: …".
                Console.WriteLine(inner is CommandException ? inner.Message : $"Exception: {inner.GetType().Name}: {inner.Message}");
            }
        }

        private void Build(string scene)
        {
            var console = Console.Out;
            // Output written while objects are created and their fields are set is dropped. The
            // console is restored before injection and Start, whose output shows.
            Console.SetOut(TextWriter.Null);
            var container = scene == "Gameplay" ? BuildGameplay() : BuildStart();
            Console.SetOut(console);
            // Every MonoBehaviour in the scene is injected after the installer's bindings exist,
            // using the Gameplay child container or, for Start, the project container.
            foreach (var behaviour in SceneManager.Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
                container.Inject(behaviour);
            // Starts the new scene's active objects after they are injected.
            Frame();
            if (scene == "Gameplay")
                Contact("Intro", "Player", true);
        }

        private DiContainer BuildStart()
        {
            Set(new GameObject("Menu").AddComponent<MainMenuButtons>(), ("_globalData", _globalData));
            var volume = new GameObject("VolumeSlider");
            Set(volume.AddComponent<VolumeSlider>(), ("_slider", volume.AddComponent<Slider>()), ("_mixer", new AudioMixer { name = "Mixer" }));
            // The Start scene adds no bindings of its own.
            return _project;
        }

        private DiContainer BuildGameplay()
        {
            // The same InputAction objects last across scene loads, so every scene's references
            // wrap them. Handlers added by an earlier scene stay until they are removed.
            var refs = Actions.ToDictionary(a => a.Key, a => InputActionReference.Create(a.Value));
            // With Pause appended, these go to the Player and to DialogueSystem's non-dialogue
            // actions. Without Pause, they go to PauseManager.
            var playing = new[] { refs["Move"], refs["Sprint"], refs["Attack"], refs["Use"] };

            // Interface
            var hearts = Obj("Hearts");
            // Three hearts, matching the Player's _maxHp of 3, under the Transform given as
            // _heartsParent.
            for (var i = 0; i < 3; i++) Obj($"Heart{i}", hearts);
            var items = Obj("Items");
            // One inactive slot for each chest's item, Item0 to Item2.
            for (var i = 0; i < 3; i++) Obj($"Item{i}", items, false);
            var attackHint = Obj("AttackHint", active: false);
            var useHint = Obj("UseHint", active: false);
            var attemptCanvas = Obj("AttemptCanvas", active: false);
            var attemptText = Text("AttemptText", attemptCanvas);
            var endText = Text("EndText", attemptCanvas, false);
            var rebootText = Text("RebootText", attemptCanvas, false);
            var thanks = Obj("Thanks", active: false);

            // Player, with its use box and hit box
            var playerObject = Obj("Player");
            playerObject.AddComponent<SpriteRenderer>();
            playerObject.AddComponent<Collider2D>();
            var player = playerObject.AddComponent<Player>();
            var rigidbody = playerObject.AddComponent<Rigidbody2D>();
            rigidbody.linearDamping = 10;
            var audio = playerObject.AddComponent<AudioSource>();
            audio.clip = Asset<AudioClip>("Footsteps");
            var useBox = Trigger("UseBox", playerObject).AddComponent<UseBox>();
            var hitBox = Trigger("HitBox", playerObject).AddComponent<HitBox>();
            var camera = Obj("Camera");
            camera.AddComponent<CinemachinePositionComposer>();

            // Boss, with its projectile prefab
            var godObject = Obj("God");
            // Puts God at (0, 8), above the Player's start position of (0, 0).
            godObject.transform.position = new Vector3(0, 8);
            godObject.AddComponent<Collider2D>();
            var god = godObject.AddComponent<God>();
            var projectile = new GameObject("GodProjectile");
            // Taken out of the scene list, so the template gets no Start, FixedUpdate or injection
            // and Find cannot reach it. God receives it as _projectile.
            SceneManager.Objects.Remove(projectile);
            projectile.AddComponent<Rigidbody2D>();
            projectile.AddComponent<Collider2D>().isTrigger = true;
            Set(projectile.AddComponent<GodProjectile>(), ("_speed", 0.2f));
            // God has 10 HP and a 2-second attack delay, and its ExplosionBox and SightBox are
            // trigger children.
            Set(god, ("_hpText", Text("HpText")), ("_hpImage", Obj("HpBar").AddComponent<Image>()), ("_maxHp", 10u),
                ("_animator", godObject.AddComponent<Animator>()), ("_explosionAnimator", Obj("Explosion", godObject).AddComponent<Animator>()),
                ("_audioSource", godObject.AddComponent<AudioSource>()), ("_explosionClip", Asset<AudioClip>("Boom")), ("_attackDelay", 2f),
                ("_hitBox", Trigger("ExplosionBox", godObject).AddComponent<HitBox>()),
                ("_playerVisibilityBox", Trigger("SightBox", godObject).AddComponent<PlayerVisibility>()), ("_projectile", projectile.GetComponent<GodProjectile>()));

            // World, with its music and the objects of each stage
            var music = Obj("MusicSwitcher");
            // Four music sources start inactive under MusicSwitcher, which is given them as _clips
            // with a 1-second transition.
            var sources = Enumerable.Range(0, 4).Select(i => Obj($"Music{i}", music, false).AddComponent<AudioSource>()).ToList();
            var world = Obj("World").AddComponent<World>();
            var levers = Enumerable.Range(0, 2).Select(i => Usable($"Lever{i}").AddComponent<Lever>()).ToList();
            // Plates are triggers, while levers and statues get solid colliders.
            var plates = Enumerable.Range(0, 2).Select(i => Usable($"Plate{i}", true).AddComponent<PressurePlate>()).ToList();
            var statues = Enumerable.Range(0, 2).Select(i => Usable($"Statue{i}").AddComponent<Statue>()).ToList();
            var box = Obj("Box");
            // The Box carries the Heavy tag and a body, and is listed among stage 1's objects.
            box.tag = "Heavy";
            box.AddComponent<Collider2D>();
            box.AddComponent<Rigidbody2D>();
            var doors = new[] { "LeversDoor", "PlatesDoor", "StatuesDoor" }.Select(n => Obj(n)).ToArray();
            // Stage 0 holds the two levers and LeversDoor, stage 1 the plates, the Box and
            // PlatesDoor, and stage 2 the statues and StatuesDoor.
            var stages = new SerializedDictionary<int, List<GameObject>>
            {
                [0] = levers.Select(l => l.gameObject).Append(doors[0]).ToList(),
                [1] = plates.Select(p => p.gameObject).Append(box).Append(doors[1]).ToList(),
                [2] = statues.Select(s => s.gameObject).Append(doors[2]).ToList()
            };
            // The Player and God are what World resets, with 2-second end and reboot scrolls.
            Set(world, ("_resettables", new Resettable[] { player, god }), ("_stageObjects", stages), ("_attemptCanvas", attemptCanvas),
                ("_attemptText", attemptText), ("_endText", endText), ("_rebootText", rebootText), ("_thanksScreen", thanks),
                ("_endScrollTime", 2f), ("_rebootScrollTime", 2f), ("_musicSwitcher", Set(music.AddComponent<MusicSwitcher>(), ("_transitionTime", 1f), ("_clips", sources))));

            // Animator, Rb and AudioSource are auto-properties, so Set reaches them through their
            // backing fields. The three logics are plain objects rather than components, so the
            // MonoBehaviour injection in Build never reaches them.
            Set(player, ("_allInputs", playing.Append(refs["Pause"]).ToArray()), ("_maxHp", 3u), ("_heartsParent", hearts.transform),
                ("_startPos", Vector2.zero), ("_hitClip", Asset<AudioClip>("Hit")), ("<Animator>k__BackingField", playerObject.AddComponent<Animator>()),
                ("<Rb>k__BackingField", rigidbody), ("<AudioSource>k__BackingField", audio), ("_playerLogics", new List<IPlayerLogic>
                {
                    Set(new PlayerMovementLogic(), ("_speed", 40f), ("_moveReference", refs["Move"]), ("_sprintReference", refs["Sprint"]),
                        ("_hitBox", hitBox.GetComponent<Collider2D>())),
                    Set(new PlayerAttackLogic(), ("_attackDamage", 1u), ("_attackDelay", 0.5f), ("_attackReference", refs["Attack"]),
                        ("_hitBox", hitBox), ("_hint", attackHint), ("_attackClip", Asset<AudioClip>("Swing"))),
                    Set(new PlayerUseLogic(), ("_useReference", refs["Use"]), ("_useBox", useBox), ("_hint", useHint))
                }));

            // Dialogues
            var dialogueBox = Obj("DialogueBox", active: false);
            // Two characters, Hero and Sage, each with a placeholder portrait.
            var characters = new[] { "Hero", "Sage" }.Select(n => new CharacterData { name = n, Name = n, Sprite = Asset<Sprite>($"{n}Portrait") }).ToList();
            var dialogues = Obj("DialogueSystem").AddComponent<DialogueSystem>();
            Set(dialogues, ("_characters", characters), ("_dialogueBox", dialogueBox), ("_characterPortrait", Obj("Portrait", dialogueBox).AddComponent<Image>()),
                ("_characterName", Text("SpeakerName", dialogueBox)), ("_text", Text("DialogueText", dialogueBox)), ("_nextReplicaAction", refs["Next"]),
                ("_notDialogueActions", playing.Append(refs["Pause"]).ToArray()));
            // Intro starts on contact and cannot be used again. Afterwards it enables the player's
            // inputs and starts the world.
            Dialogue("Intro", "intro", true, Event(player.EnableAllInputs, world.StartWorld));
            // Farewell is made first so that the Npc's after-dialogue event can call farewell.Use,
            // which chains the two dialogues.
            var farewell = Dialogue("NpcFarewell", "farewell", false, new UnityEvent());
            Dialogue("Npc", "npc", false, Event(farewell.Use));

            // Chests, puzzles and the switch
            var itemRow = items.transform;
            // Chest i holds the item with Id i, named Item{i}, and its icon goes to the shared
            // Items row.
            for (var i = 0; i < 3; i++)
                Set(Usable($"Chest{i}").AddComponent<Chest>(), ("_item", new Item { name = $"Item{i}", Id = i, Icon = Asset<Sprite>($"Icon{i}") }),
                    ("_usedSprite", Asset<Sprite>("OpenChest")), ("_uiItemsParent", itemRow), ("_collectSound", Asset<AudioClip>("Collect")));
            for (var i = 0; i < 2; i++)
            {
                Set(levers[i], ("_activeSprite", Asset<Sprite>("LeverOn")), ("_audioClip", Asset<AudioClip>("Click")));
                // Both plates count as white when normal, and only plate 0 releases when its
                // contact exits.
                Set(plates[i], ("_normalColor", Color.white), ("_releaseOnExit", i == 0), ("_audioClip", Asset<AudioClip>("Press")));
                // Statues get ids 0 and 1, a popup, an inactive candle and the Items row.
                Set(statues[i], ("_id", i), ("_popup", Obj($"Popup{i}", statues[i].gameObject)), ("_candle", Obj($"Candle{i}", statues[i].gameObject, false)),
                    ("_uiItemsParent", itemRow), ("_audioClip", Asset<AudioClip>("Light")));
            }
            // Completing each puzzle hides its stage's door.
            Set(Obj("LeversPuzzle").AddComponent<LeversPuzzle>(), ("_levers", levers), ("_onComplete", Hide(doors[0])));
            // Both plates are listed with true.
            Set(Obj("PlatesPuzzle").AddComponent<PlatesPuzzle>(), ("_plates", new SerializedDictionary<PressurePlate, bool> { [plates[0]] = true, [plates[1]] = true }),
                ("_onComplete", Hide(doors[1])));
            Set(Obj("StatuesPuzzle").AddComponent<StatuesPuzzle>(), ("_statues", statues), ("_onComplete", Hide(doors[2])));
            // Using Switch hides SecretDoor.
            Set(Usable("Switch").AddComponent<UnityEventUsable>(), ("_onUse", Hide(Obj("SecretDoor"))));

            // Pause
            var pauseMenu = Obj("PauseMenu", active: false);
            var exit = Obj("ExitButton", pauseMenu);
            exit.AddComponent<Image>();
            Set(Obj("PauseManager").AddComponent<PauseManager>(), ("_pauseMenu", pauseMenu), ("_pauseVolume", Obj("Blur").AddComponent<Volume>()),
                ("_inputAction", refs["Pause"]), ("_pauseActions", playing), ("_exitButton", exit.AddComponent<Button>()));

            var installer = Obj("SceneContext").AddComponent<GameplayInstaller>();
            Set(installer, ("_player", player), ("_world", world), ("_cam", camera.AddComponent<CinemachineCamera>()), ("_dialogueSystem", dialogues));
            // A child of the project container, so gameplay bindings can resolve project bindings.
            // Fields are set before Inject and InstallBindings.
            var container = new DiContainer(_project);
            container.Inject(installer);
            installer.InstallBindings();
            return container;
        }

        private static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            var created = new GameObject(name);
            // A null parent leaves the object at the root.
            created.transform.parent = parent?.transform;
            created.SetActive(active);
            return created;
        }

        private static TMP_Text Text(string name, GameObject parent = null, bool active = true)
        {
            // Made unparented and parented after the 800 by 600 RectTransform is added, then
            // TMP_Text is added last.
            var text = Obj(name, active: active);
            text.AddComponent<RectTransform>().sizeDelta = new Vector2(800, 600);
            text.transform.parent = parent?.transform;
            return text.AddComponent<TMP_Text>();
        }

        private static GameObject Trigger(string name, GameObject parent)
        {
            var trigger = Obj(name, parent);
            // A child of the given object with a trigger collider.
            trigger.AddComponent<Collider2D>().isTrigger = true;
            return trigger;
        }

        /// <summary>A scene object that can be touched, seen and heard.</summary>
        private static GameObject Usable(string name, bool isTrigger = false)
        {
            var usable = Obj(name);
            usable.AddComponent<Collider2D>().isTrigger = isTrigger;
            usable.AddComponent<SpriteRenderer>();
            usable.AddComponent<AudioSource>();
            return usable;
        }

        private static Speakable Dialogue(string name, string file, bool activateOnTrigger, UnityEvent afterDialogue)
        {
            // Reads Dialogues/{file}.json beside the executable. A missing file throws out of
            // BuildGameplay.
            var text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Dialogues", file + ".json"));
            var speakable = Obj(name);
            speakable.AddComponent<Collider2D>().isTrigger = true;
            // One flag sets both fields, so a dialogue that starts on contact also cannot be used
            // again.
            return Set(speakable.AddComponent<Speakable>(), ("_dialogue", new TextAsset(text) { name = file }), ("_activateOnTrigger", activateOnTrigger),
                ("_cantInteractAfterUse", activateOnTrigger), ("_afterDialogueEvent", afterDialogue));
        }

        /// <summary>Missing art: a blank placeholder with a name.</summary>
        private static T Asset<T>(string name) where T : UnityEngine.Object, new() => new() { name = name };

        private static UnityEvent Event(params UnityAction[] listeners)
        {
            var unityEvent = new UnityEvent();
            // Listeners are added, and therefore run, in the given order.
            foreach (var listener in listeners) unityEvent.AddListener(listener);
            return unityEvent;
        }

        /// <summary>
        /// The door is captured, and SetActive(false) runs each time the event is invoked.
        /// </summary>
        private static UnityEvent Hide(GameObject door) => Event(() => door.SetActive(false));

        /// <summary>Sets serialized fields, private ones too, as the engine's loader does.</summary>
        private static T Set<T>(T target, params (string Name, object Value)[] fields)
        {
            const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var (name, value) in fields)
            {
                // GetField does not return private fields declared in a base class, so the loop
                // walks up the base types. An unknown name runs past object and ends in
                // NullReferenceException, and a value of the wrong type makes SetValue throw.
                var field = target.GetType().GetField(name, members);
                for (var type = target.GetType().BaseType; field == null; type = type.BaseType)
                    field = type.GetField(name, members);
                field.SetValue(target, value);
            }
            // Returning the target lets a Set call be nested as another field's value.
            return target;
        }

        /// <summary>Game code's awaits come back here, to run on the thread that drives the scene.</summary>
        private class MainThread : SynchronizationContext
        {
            /// <summary>
            /// Concurrent, because Post is called from whichever thread finishes the awaited work,
            /// such as a Task.Delay timer.
            /// </summary>
            private readonly ConcurrentQueue<(SendOrPostCallback Callback, object State)> _queue = new();

            public override void Post(SendOrPostCallback d, object state) => _queue.Enqueue((d, state));

            public void RunPending()
            {
                // Counting first runs only the work queued before the call, so work posted by
                // these callbacks waits for the next Frame. With three items queued, if the first
                // posts another, three run and one is left.
                for (var count = _queue.Count; count > 0 && _queue.TryDequeue(out var work); count--)
                    Guard(() => work.Callback(work.State));
            }
        }
    }
}
