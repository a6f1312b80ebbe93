using System.Collections.Generic;
using System.Linq;
using Audio;
using Dto.Player;
using LegacyMovement.Impl;
using Movement;
using Movement.CharacterMovement.Impl;
using Ui.MainMenu;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;
using Util.DI;
using Util.PlayerInput.Gamepad;

namespace Example {
    /// <summary>
    /// Does the engine's part: builds the scenes' objects and sends them the engine's messages.
    /// </summary>
    public static class Host {
        public static readonly string[] SLOTS = {"Player One", "Player Two", "Player Three", "Player Four"};
        public static readonly string[] PROMPTS = {"Button Left", "Button Top", "Button Right", "Button Bottom"};

        public static GameObject Create(string name, Transform parent = null, Vector2 position = default) {
            var gameObject = new GameObject(name);
            gameObject.transform.parent = parent;
            gameObject.transform.position = position;
            return gameObject;
        }

        /// <summary>
        /// The main menu: an audio manager with the menu's music, and the lobby's four slots.
        /// </summary>
        public static void LoadMainMenu() {
            SceneManager.LoadScene(Const.Scenes.MAIN_MENU);
            var audioManager = Create("Audio Manager").AddComponent<AudioManager>();
            audioManager.soundsEn = new List<Sound> {
                new Sound {
                    name = "GamePlayLong", clip = Resources.Load<AudioClip>("Audio/GamePlayLong"),
                    SoundType = SoundType.Music, volume = 0.8f, looping = true
                }
            };
            audioManager.soundsRus = new List<Sound>();

            var mainMenu = Create("Main Menu");
            mainMenu.AddComponent<MainMenu>();
            foreach (string slot in SLOTS) {
                var playerMenu = Create(slot, mainMenu.transform);
                playerMenu.AddComponent<PlayerMenu>();
                foreach (string prompt in PROMPTS) {
                    var button = Create(prompt, playerMenu.transform);
                    button.AddComponent<SpriteRenderer>();
                    var buttonScript = button.AddComponent<Button>();
                    buttonScript.playPromptSprite = Resources.Load<Sprite>("UI/Play Prompt");
                    buttonScript.playSprite = Resources.Load<Sprite>("UI/Play");
                    buttonScript.backSprite = Resources.Load<Sprite>("UI/Back");
                }
                var character = Create("Character", playerMenu.transform);
                character.AddComponent<SpriteRenderer>();
                character.AddComponent<Character>();
            }
            Wake(audioManager.gameObject, mainMenu);
        }

        /// <summary>
        /// The first map: a ground, a character for each stored player, the legacy movers and a
        /// teleporter on T.
        /// </summary>
        public static void LoadMap() {
            var roots = new List<GameObject> {Ground(new Vector2(-1000, 0), new Vector2(3000, 0))};
            foreach (var player in DataStore.Get<Dictionary<int, PlayerData>>(Const.DataStoreKeys.PLAYERS)) {
                var character = Body("Player " + player.Key, new Vector2(100 * player.Key, 0));
                character.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(player.Value.SpritePath);
                character.AddComponent<ControlledCharacterMovement>().gamepadIndex = player.Value.GamepadIndex;
                roots.Add(character);
            }

            var legacyBody = Body("Legacy Body", new Vector2(-300, 50));
            legacyBody.AddComponent<LegacyControlledMovement>();
            var follower = Body("Follower", new Vector2(-500, 0));
            follower.AddComponent<LegacyFollowingMovement>().target = legacyBody.transform;
            var teleporter = Create("Teleporter", null, new Vector2(-100, 0)).AddComponent<DemoLevelTeleporter>();
            teleporter.key = KeyCode.T;
            teleporter.character = legacyBody;
            roots.AddRange(new[] {legacyBody, follower, teleporter.gameObject});
            Wake(roots.ToArray());
        }

        /// <summary>
        /// An edge collider through the points; listed left to right, they make a floor.
        /// </summary>
        public static GameObject Ground(params Vector2[] points) {
            var ground = Create("Ground");
            ground.AddComponent<EdgeCollider2D>().points = points;
            return ground;
        }

        public static GameObject Body(string name, Vector2 position) {
            var body = Create(name, null, position);
            body.AddComponent<Rigidbody2D>();
            body.AddComponent<SpriteRenderer>();
            return body;
        }

        /// <summary>
        /// Sends Awake, then Start, to the new objects, as scene loading does.
        /// </summary>
        public static void Wake(params GameObject[] roots) {
            roots.ToList().ForEach(root => root.BroadcastMessage("Awake"));
            roots.ToList().ForEach(root => root.BroadcastMessage("Start"));
        }

        /// <summary>
        /// One frame of the live scene: Update, FixedUpdate, a physics step, then no key is down.
        /// </summary>
        public static void Frame(int count = 1) {
            for (int i = 0; i < count; i++) {
                var roots = Object.FindObjectsOfType<Transform>().Where(transform => transform.parent == null).ToList();
                roots.ForEach(root => root.gameObject.BroadcastMessage("Update"));
                roots.ForEach(root => root.gameObject.BroadcastMessage("FixedUpdate"));
                Physics2D.Simulate(Time.fixedDeltaTime);
                Input.ClearKeysDown();
            }
        }

        /// <summary>
        /// The gamepad's button goes down, and one frame runs.
        /// </summary>
        public static void Press(GamepadInput.Button button, GamepadInput.Index index) {
            Input.PressKey(GamepadInput.GetKeyCode(button, index));
            Frame();
        }
    }
}
