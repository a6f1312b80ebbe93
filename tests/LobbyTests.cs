/*
 * Tests the main menu lobby, where each PlayerMenu slot takes one gamepad. Gamepads join with X,
 * get ready with A and step back with B. Once all joined slots are ready, the MAP_ONE scene loads
 * and the slots' players are stored in DataStore under PLAYERS, numbered from 1. Slot and Shown
 * read a slot's state and the sprite shown by one of its named children.
 */
using System.Collections.Generic;
using Dto.Player;
using Example;
using Ui.MainMenu;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;
using Util.DI;
using Xunit;
using Button = Util.PlayerInput.Gamepad.GamepadInput.Button;
using Index = Util.PlayerInput.Gamepad.GamepadInput.Index;

namespace Tests {
    public class LobbyTests : EngineTest {
        private const string ROOT = "Sprites&Animations/GGJ2020/Character/";

        private static PlayerMenu Slot(int number) {
            // Slot numbers are 1-based. They rely on FindObjectsOfType listing the slots in slot
            // order, as the last test's expected order assumes.
            return Object.FindObjectsOfType<PlayerMenu>()[number - 1];
        }

        private static string Shown(PlayerMenu slot, string child) {
            // Returns null when the child's renderer has no sprite.
            return slot.transform.Find(child).GetComponent<SpriteRenderer>().sprite?.name;
        }

        [Fact]
        public void GamepadsJoinGetReadyAndStartTheMatchWithTheMenuMusic() {
            Host.LoadMainMenu();
            Assert.True(Object.FindObjectOfType<AudioSource>().isPlaying);

            Host.Press(Button.X, Index.Two);
            Host.Press(Button.X, Index.Five);
            // Slots fill in press order: gamepad Two takes slot 1 and gamepad Five takes slot 2.
            Assert.True(Slot(1).isOccupiedGamepad(Index.Two));
            Assert.True(Slot(2).isOccupiedGamepad(Index.Five));
            Assert.Equal(ROOT + "Man Two/Man Two", Shown(Slot(2), "Character"));
            Assert.True(Slot(2).transform.Find("Character").GetComponent<SpriteRenderer>().enabled);
            // Of a joined slot's prompt children, the first two show nothing, the third shows Back
            // and the fourth shows Play.
            Assert.Equal(new[] {null, null, "UI/Back", "UI/Play"}, System.Array.ConvertAll(Host.PROMPTS, p => Shown(Slot(1), p)));

            Host.Press(Button.A, Index.Two);
            Host.Frame();
            Assert.True(Slot(1).isReady());
            // One ready slot out of two joined ones does not start the match.
            Assert.Equal(Const.Scenes.MAIN_MENU, SceneManager.GetActiveScene().name);

            Host.Press(Button.A, Index.Five);
            Host.Frame();
            Assert.Equal(Const.Scenes.MAP_ONE, SceneManager.GetActiveScene().name);
            var players = DataStore.Get<Dictionary<int, PlayerData>>(Const.DataStoreKeys.PLAYERS);
            Assert.Equal(new[] {1, 2}, players.Keys);
            // Player 1 is on team 2 with Man One and the blue victory sprite; player 2 is on team
            // 1 with Man Two.
            Assert.Equal((Index.Two, 2, ROOT + "Man One/Man One", ROOT + "Victory/Man (Blue)"),
                (players[1].GamepadIndex, players[1].TeamNumber, players[1].SpritePath, players[1].VictorySpritePath));
            Assert.Equal((Index.Five, 1, ROOT + "Man Two/Man Two"), (players[2].GamepadIndex, players[2].TeamNumber, players[2].SpritePath));
        }

        [Fact]
        public void BackTurnsReadyIntoJoinedThenFreesTheSlot() {
            Host.LoadMainMenu();
            Host.Press(Button.X, Index.One);
            Host.Press(Button.X, Index.Two);
            Host.Press(Button.A, Index.One);
            Assert.True(Slot(1).isReady());
            Host.Press(Button.B, Index.One);
            // The first B only cancels ready, and the slot keeps its gamepad and its Play prompt.
            // The second B frees the slot, hides its character and shows the join prompt, without
            // leaving the menu.
            Assert.False(Slot(1).isReady());
            Assert.True(Slot(1).isOccupied());
            Assert.Equal("UI/Play", Shown(Slot(1), "Button Bottom"));

            Host.Press(Button.B, Index.One);
            Assert.False(Slot(1).isGamepadAssigned());
            Assert.False(Slot(1).transform.Find("Character").GetComponent<SpriteRenderer>().enabled);
            Assert.Equal("UI/Play Prompt", Shown(Slot(1), "Button Left"));
            Assert.Equal(Const.Scenes.MAIN_MENU, SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AGamepadTakesOneSlotAndAFifthGetsNone() {
            Host.LoadMainMenu();
            Host.Press(Button.X, Index.Three);
            Host.Press(Button.X, Index.Three);
            // A second X from gamepad Three must not take slot 2 as well.
            Assert.False(Slot(2).isGamepadAssigned());

            foreach (var index in new[] {Index.One, Index.Two, Index.Four, Index.Five}) {
                // All four keys are pressed before one frame, so they join in the same frame. The
                // three free slots take One, Two and Four in that order, and Five gets none.
                Input.PressKey(Util.PlayerInput.Gamepad.GamepadInput.GetKeyCode(Button.X, index));
            }
            Host.Frame();
            Assert.Equal(new[] {Index.Three, Index.One, Index.Two, Index.Four},
                System.Array.ConvertAll(Object.FindObjectsOfType<PlayerMenu>(), slot => slot.ToPlayerData().GamepadIndex));
        }
    }
}
