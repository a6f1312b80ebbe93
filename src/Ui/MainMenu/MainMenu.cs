/*
 * Runs a four-slot lobby. Each frame it polls gamepad indices One to Eight and gives each newly
 * registered, unclaimed pad to the first free PlayerMenu. Once every assigned menu is ready, it
 * stores each player's data under its slot number and loads the first map. Slot numbers 1 to 4
 * come from the child objects found in Awake, and the team number alternates with slot parity.
 */
using System.Collections.Generic;
using System.Linq;
using Dto.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;
using Util.DI;
using Util.PlayerInput;
using Util.PlayerInput.Gamepad;

namespace Ui.MainMenu {
    public class MainMenu : MonoBehaviour {
        /// <summary>
        /// Slot number for each menu; it gives the team and the sprite choice, and keys the saved
        /// player data.
        /// </summary>
        private readonly Dictionary<PlayerMenu, int> playerNumbers = new Dictionary<PlayerMenu, int>();
        private string DefaultBGMusic = "GamePlayLong";

        private PlayerMenu playerMenuOne;
        private PlayerMenu playerMenuTwo;
        private PlayerMenu playerMenuThree;
        private PlayerMenu playerMenuFour;

        private Audio.AudioManager audioManager;

        void Start() {
            audioManager = FindObjectOfType<Audio.AudioManager>();
            audioManager.PlaySound(DefaultBGMusic);
        }

        void Awake() {
            // Each named child must exist with a PlayerMenu, or the GetComponent call on a null
            // Find result throws.
            playerMenuOne = transform.Find("Player One").GetComponent<PlayerMenu>();
            playerMenuTwo = transform.Find("Player Two").GetComponent<PlayerMenu>();
            playerMenuThree = transform.Find("Player Three").GetComponent<PlayerMenu>();
            playerMenuFour = transform.Find("Player Four").GetComponent<PlayerMenu>();

            playerNumbers.Add(playerMenuOne, 1);
            playerNumbers.Add(playerMenuTwo, 2);
            playerNumbers.Add(playerMenuThree, 3);
            playerNumbers.Add(playerMenuFour, 4);
        }

        void Update() {
            TryRegisterGamepad(GamepadInput.Index.One);
            TryRegisterGamepad(GamepadInput.Index.Two);
            TryRegisterGamepad(GamepadInput.Index.Three);
            TryRegisterGamepad(GamepadInput.Index.Four);
            TryRegisterGamepad(GamepadInput.Index.Five);
            TryRegisterGamepad(GamepadInput.Index.Six);
            TryRegisterGamepad(GamepadInput.Index.Seven);
            TryRegisterGamepad(GamepadInput.Index.Eight);

            TryAdvanceScene();
        }

        private void TryRegisterGamepad(GamepadInput.Index index) {
            // A pad already held by a slot is skipped, so one pad cannot claim two slots.
            if (IsOccupied(index)) {
                return;
            }

            var isRegistered = PlayerMenuInputFacade.RegisterGamepad(index);
            if (isRegistered) {
                var playerMenu = GetNextToAssign();
                // With all four slots assigned, the registration gets no slot.
                if (playerMenu != null) {
                    // Team is slot % 2 + 1: slots 1 and 3 get team 2, slots 2 and 4 get team 1.
                    playerMenu.RegisterPlayer(index, playerNumbers[playerMenu], ((playerNumbers[playerMenu] % 2) + 1));
                }
            }
        }

        private PlayerMenu GetNextToAssign() {
            if (!playerMenuOne.isGamepadAssigned()) {
                return playerMenuOne;
            }

            if (!playerMenuTwo.isGamepadAssigned()) {
                return playerMenuTwo;
            }

            if (!playerMenuThree.isGamepadAssigned()) {
                return playerMenuThree;
            }

            if (!playerMenuFour.isGamepadAssigned()) {
                return playerMenuFour;
            }

            return null;
        }

        private bool IsOccupied(GamepadInput.Index index) {
            return playerMenuOne.isOccupiedGamepad(index)
                   || playerMenuTwo.isOccupiedGamepad(index)
                   || playerMenuThree.isOccupiedGamepad(index)
                   || playerMenuFour.isOccupiedGamepad(index);
        }

        private void TryAdvanceScene() {
            var registeredMenus = new HashSet<PlayerMenu>();
            var readyMenus = new HashSet<PlayerMenu>();

            if (playerMenuOne.isGamepadAssigned()) registeredMenus.Add(playerMenuOne);
            if (playerMenuOne.isReady()) readyMenus.Add(playerMenuOne);
            if (playerMenuTwo.isGamepadAssigned()) registeredMenus.Add(playerMenuTwo);
            if (playerMenuTwo.isReady()) readyMenus.Add(playerMenuTwo);
            if (playerMenuThree.isGamepadAssigned()) registeredMenus.Add(playerMenuThree);
            if (playerMenuThree.isReady()) readyMenus.Add(playerMenuThree);
            if (playerMenuFour.isGamepadAssigned()) registeredMenus.Add(playerMenuFour);
            if (playerMenuFour.isReady()) readyMenus.Add(playerMenuFour);

            // At least one player must be ready, and an assigned but unready menu blocks the
            // start.
            if (readyMenus.Count != 0 && registeredMenus.Count == readyMenus.Count) {
                AdvanceScene(readyMenus);
            }
        }

        private void AdvanceScene(IEnumerable<PlayerMenu> playerMenus) {
            SavePlayerData(playerMenus);

            SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
            SceneManager.LoadScene(Const.Scenes.MAP_ONE);
        }

        private void SavePlayerData(IEnumerable<PlayerMenu> playerMenus) {
            // Keys are slot numbers, so a player keeps its slot number even when an earlier slot
            // is empty.
            Dictionary<int, PlayerData> playerData = playerMenus
                .ToDictionary(playerMenu => playerNumbers[playerMenu], playerMenu => playerMenu.ToPlayerData());

            DataStore.Add(Const.DataStoreKeys.PLAYERS, playerData);
        }
    }
}
