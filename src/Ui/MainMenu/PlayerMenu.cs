/*
 * Drives one lobby slot through three states: initial (no pad, play prompt), config (pad assigned,
 * character shown, Back and Play prompts) and ready. Update polls PlayerMenuInputFacade with this
 * slot's pad to move config to ready or back to initial, and ready back to config. MainMenu
 * assigns the pad with RegisterPlayer and reads isGamepadAssigned, isReady and ToPlayerData to
 * decide when to start.
 */
using System.Collections.Generic;
using Dto.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;
using Util.PlayerInput;
using Util.PlayerInput.Gamepad;

namespace Ui.MainMenu {
    public class PlayerMenu : MonoBehaviour {
        private const string MENU_INITIAL_STATE = "menu initial state";
        private const string MENU_CONFIG_STATE = "menu config state";
        private const string MENU_READY_STATE = "menu ready state";

        /// <summary>
        /// Keyed by slot number 1 to 4; RegisterPlayer with any other number throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, string> sprites = new Dictionary<int, string>();
        private readonly Dictionary<int, string> victorySprites = new Dictionary<int, string>();

        private MainMenu mainMenu;

        private Button buttonLeft;
        private Button buttonTop;
        private Button buttonRight;
        private Button buttonBottom;
        private Character character;

        /// <summary>
        /// Any marks the slot as having no pad; MainMenu uses this to find free slots.
        /// </summary>
        private GamepadInput.Index gamepadIndex;
        private int teamNumber;
        
        private string state;

        public void Start() {
            mainMenu = transform.parent.GetComponent<MainMenu>();
            
            buttonLeft = transform.Find("Button Left").GetComponent<Button>();
            buttonTop = transform.Find("Button Top").GetComponent<Button>();
            buttonRight = transform.Find("Button Right").GetComponent<Button>();
            buttonBottom = transform.Find("Button Bottom").GetComponent<Button>();
            character = transform.Find("Character").GetComponent<Character>();
            
            sprites.Add(1, Const.Sprites.MAN_ONE);
            sprites.Add(2, Const.Sprites.MAN_TWO);
            sprites.Add(3, Const.Sprites.WOMAN_ONE);
            sprites.Add(4, Const.Sprites.WOMAN_TWO);
            
            victorySprites.Add(1, Const.Sprites.VICTORY_MAN_ONE);
            victorySprites.Add(2, Const.Sprites.VICTORY_MAN_TWO);
            victorySprites.Add(3, Const.Sprites.VICTORY_WOMAN_ONE);
            victorySprites.Add(4, Const.Sprites.VICTORY_WOMAN_TWO);

            SetInitialState();
        }

        private void Update() {
            // The initial state is not polled here; leaving it happens only through
            // RegisterPlayer.
            switch (state) {
                case MENU_CONFIG_STATE:
                    HandleConfigState();
                    break;
                case MENU_READY_STATE:
                    HandleReadyState();
                    break;
            }
        }

        private void HandleConfigState() {
            // Ready is checked first, so if both inputs arrive in the same frame, the player
            // becomes ready.
            if (PlayerMenuInputFacade.PlayerReady(gamepadIndex)) {
                SetReadyState();
            } else if (PlayerMenuInputFacade.Unregister(gamepadIndex)) {
                // Going back to the initial state resets the pad to Any, which frees both the slot
                // and the pad for MainMenu to reassign.
                SetInitialState();
            }
        }

        private void HandleReadyState() {
            if (PlayerMenuInputFacade.Unready(gamepadIndex)) {
                SetConfigState();
            }
        }

        private void SetInitialState() {
            character.DisableSprite();
            buttonLeft.SetPlayPrompt();
            buttonTop.SetEmpty();
            buttonRight.SetEmpty();
            buttonBottom.SetEmpty();
            // Resetting the pad index here is what isGamepadAssigned and isOccupiedGamepad rely
            // on.
            gamepadIndex = GamepadInput.Index.Any;
            state = MENU_INITIAL_STATE;
        }

        private void SetConfigState() {
            character.EnableSprite();
            buttonLeft.SetEmpty();
            buttonTop.SetEmpty();
            buttonRight.SetBack();
            buttonBottom.SetPlay();
            state = MENU_CONFIG_STATE;
        }

        private void SetReadyState() {
            character.EnableSprite();
            buttonLeft.SetEmpty();
            buttonTop.SetEmpty();
            buttonRight.SetBack();
            buttonBottom.SetEmpty();
            state = MENU_READY_STATE;
        }

        public bool isOccupied() {
            return state != MENU_INITIAL_STATE;
        }

        public bool isReady() {
            return state == MENU_READY_STATE;
        }

        /// <summary>
        /// The slot number picks both the normal and the victory sprite; the team number is only
        /// stored, for ToPlayerData.
        /// </summary>
        public void RegisterPlayer(GamepadInput.Index gamepadIndex, int playerNumber, int teamNumber) {
            this.gamepadIndex = gamepadIndex;
            this.teamNumber = teamNumber;
            SetConfigState();
            character.SetSprite(sprites[playerNumber], victorySprites[playerNumber]);
        }

        public bool isGamepadAssigned() {
            return gamepadIndex != GamepadInput.Index.Any;
        }

        public bool isOccupiedGamepad(GamepadInput.Index index) {
            return gamepadIndex == index;
        }

        /// <summary>
        /// Copies the pad, the team and the character's current sprite paths into a new PlayerData.
        /// </summary>
        public PlayerData ToPlayerData() {
            return new PlayerData {
                GamepadIndex = gamepadIndex,
                TeamNumber = teamNumber,
                SpritePath = character.spritePath,
                VictorySpritePath = character.victorySpritePath
            };
        }
    }
}
