using Util.PlayerInput.Gamepad;

namespace Dto.Player
{
    /// <summary>
    /// One ready lobby player, handed on to the map scene.
    /// </summary>
    public class PlayerData
    {
        public GamepadInput.Index GamepadIndex { get; set; }

        public int TeamNumber { get; set; }

        public string SpritePath { get; set; }

        public string VictorySpritePath { get; set; }
    }
}
