/*
 * Drives Host through a scripted run and prints the results. The lobby is played by pressing
 * gamepad keys through the static Input and running frames, and Step prints each slot and each
 * music source. Then the map is loaded, axes and keys are set, and Move runs frames and prints
 * where the bodies are. Input, DataStore and the live objects are static and shared by every step,
 * so the order of calls matters: the lobby must have stored its players before LoadMap reads them
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dto.Player;
using Ui.MainMenu;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;
using Util.DI;
using Util.PlayerInput.Gamepad;
using Button = Util.PlayerInput.Gamepad.GamepadInput.Button;
using Index = Util.PlayerInput.Gamepad.GamepadInput.Index;

namespace Example {
    /// <summary>
    /// Runs the main menu's lobby, then the first map, and prints what the objects show.
    /// </summary>
    public static class Program {
        public static void Main() {
            Host.LoadMainMenu();
            Step("the main menu starts");
            Host.Press(Button.X, Index.Two);
            // Gamepad Five's X is JoystickButton0 + 20 × 5 + 2 = 432. Host.Press clears the key at
            // the end of its frame, so each press counts in that one frame only.
            Host.Press(Button.X, Index.Five);
            Step("gamepads Two and Five press X");
            Host.Press(Button.A, Index.Two);
            // Runs one more frame, with no key down, before printing.
            Host.Frame();
            Step("gamepad Two presses A");
            Host.Press(Button.B, Index.Two);
            Step("gamepad Two presses B");
            Host.Press(Button.A, Index.Two);
            Host.Press(Button.A, Index.Five);
            Host.Frame();
            Step("gamepads Two and Five press A");
            // If nothing was stored under the key, the dictionary indexer in DataStore.Get throws.
            foreach (var player in DataStore.Get<Dictionary<int, PlayerData>>(Const.DataStoreKeys.PLAYERS)) {
                Console.WriteLine($"  stored player {player.Key}: gamepad {player.Value.GamepadIndex}, team {player.Value.TeamNumber}, "
                                  + $"sprite {player.Value.SpritePath}, victory {player.Value.VictorySpritePath}");
            }

            Host.LoadMap();
            var legacyBody = GameObject("Legacy Body");
            var follower = GameObject("Follower");
            Move("the legacy body drops onto the ground; its follower waits", 20, legacyBody, follower);
            foreach (float axis in new[] {1f, -1f, 0f}) {
                Input.SetAxis(Const.Axis.HORIZONTAL, axis);
                Move($"Horizontal axis {axis}", 20, legacyBody, follower);
            }
            Input.HoldKey(KeyCode.T, true);
            Move("T held: the teleporter at (-100, 0) takes the legacy body", 1, legacyBody);
            Input.HoldKey(KeyCode.T, false);
            Input.SetAxis(Const.Axis.HORIZONTAL, 1);
            Move("T released, axis 1", 10, legacyBody, follower);

            var playerOne = GameObject("Player 1");
            // Gamepad Two's axis name is the shared name plus " 2", as GamepadInput.GetAxis builds
            // it.
            Input.SetAxis(Const.Axis.HORIZONTAL + " 2", 1);
            Move("player 1 (gamepad Two) stick right", 10, playerOne);
            Input.SetAxis(Const.Axis.HORIZONTAL + " 2", 0);
            Move("stick at 0", 5, playerOne);
            // Nothing clears this key until the first frame of Move ends, so A reads as down on
            // frame 1 only.
            Input.PressKey(GamepadInput.GetKeyCode(Button.A, Index.Two));
            Move("A: jump", 40, playerOne);
        }

        private static void Step(string what) {
            Console.WriteLine($"{what}: scene {SceneManager.GetActiveScene().name}");
            foreach (var playerMenu in UnityEngine.Object.FindObjectsOfType<PlayerMenu>()) {
                var character = playerMenu.transform.Find("Character").GetComponent<SpriteRenderer>();
                var prompts = Host.PROMPTS.Select(prompt =>
                    playerMenu.transform.Find(prompt).GetComponent<SpriteRenderer>().sprite?.name ?? "-");
                // A ready slot prints "ready" even if it also counts as occupied.
                string state = playerMenu.isReady() ? "ready" : playerMenu.isOccupied() ? "joined" : "free";
                Console.WriteLine($"  {playerMenu.gameObject.name}: {state}, character {character.sprite?.name ?? "-"} "
                                  + $"{(character.enabled ? "shown" : "hidden")}, prompts {string.Join(" | ", prompts)}");
            }
            // Prints one line for each live AudioSource.
            foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>()) {
                Console.WriteLine($"  music {source.clip.name}: volume {source.volume}, loop {source.loop}, playing {source.isPlaying}");
            }
        }

        /// <summary>
        /// Runs the frames and prints the objects' positions, velocities and facings every fifth.
        /// </summary>
        private static void Move(string what, int frames, params GameObject[] gameObjects) {
            Console.WriteLine($"{what}:");
            for (int frame = 1; frame <= frames; frame++) {
                Host.Frame();
                // Prints on every fifth frame and on the last one. With 20 frames that is frames
                // 5, 10, 15 and 20; with 1 frame it is frame 1 only.
                foreach (var gameObject in gameObjects.Where(_ => frame % 5 == 0 || frame == frames)) {
                    // Objects with a LegacyMovement show their facing; all the others show their
                    // Rigidbody2D velocity.
                    string state = gameObject.GetComponent<LegacyMovement.LegacyMovement>() != null
                        ? $"flipX {gameObject.GetComponent<SpriteRenderer>().flipX}"
                        : $"velocity {gameObject.GetComponent<Rigidbody2D>().velocity}";
                    Console.WriteLine($"  frame {frame}: {gameObject.name} at {gameObject.transform.position}, {state}");
                }
            }
        }

        /// <summary>
        /// Returns the first live object with this name. First throws if no object has it.
        /// </summary>
        private static GameObject GameObject(string name) {
            return UnityEngine.Object.FindObjectsOfType<Transform>().First(transform => transform.gameObject.name == name).gameObject;
        }
    }
}
