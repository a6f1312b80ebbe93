/*
 * Groups string constants that other code uses as lookup keys: animator parameters, input axes, a
 * data store key, direction names, PlayerPrefs keys, scene paths, sprite paths and tags.
 */
namespace Util
{
    public static class Const
    {
        public static class AnimatorParameters
        {
            public const string VELOCITY_X = "VelocityX";
        }

        public static class Axis
        {
            public const string HORIZONTAL = "Horizontal";
            public const string VERTICAL = "Vertical";
        }

        public static class DataStoreKeys
        {
            public const string PLAYERS = "players";
        }

        public static class Direction
        {
            public const string LEFT = "left";
            public const string RIGHT = "right";
            public const string UP = "up";
            public const string DOWN = "down";
            public const string NONE = "none";
        }

        public static class PlayerPrefsKeys
        {
            /// <summary>
            /// AudioManager reads and writes the volumes under these keys, so renaming one means
            /// earlier saved values are no longer found.
            /// </summary>
            public const string MASTER_VOLUME = "master-volume";
            public const string MUSIC_VOLUME = "music-volume";
            public const string EFFECTS_VOLUME = "effects-volume";
        }

        public static class Scenes
        {
            /// <summary>
            /// These are scene paths, so they include the folder as well as the scene name.
            /// </summary>
            public const string MAIN_MENU = "Scenes/MainMenu";
            public const string MAP_ONE = "Scenes/Map-1";
        }

        public static class Sprites
        {
            /// <summary>
            /// Private, so it is used only to prefix the sprite paths below, and each one is joined
            /// into a single constant string.
            /// </summary>
            private const string ROOT_PATH = "Sprites&Animations/";

            // Normal
            public const string MAN_ONE = ROOT_PATH + "GGJ2020/Character/Man One/Man One";
            public const string MAN_TWO = ROOT_PATH + "GGJ2020/Character/Man Two/Man Two";
            public const string WOMAN_ONE = ROOT_PATH + "GGJ2020/Character/Woman One/Women One";
            public const string WOMAN_TWO = ROOT_PATH + "GGJ2020/Character/Woman Two/Woman Two";

            // Victory
            public const string VICTORY_MAN_ONE = ROOT_PATH + "GGJ2020/Character/Victory/Man (Blue)";
            public const string VICTORY_MAN_TWO = ROOT_PATH + "GGJ2020/Character/Victory/Man (Red)";
            public const string VICTORY_WOMAN_ONE = ROOT_PATH + "GGJ2020/Character/Victory/Woman (Blue)";
            public const string VICTORY_WOMAN_TWO = ROOT_PATH + "GGJ2020/Character/Victory/Woman (Red)";
        }

        public static class Tags
        {
            /// <summary>
            /// One tag per Team value, to tell the players of each side apart.
            /// </summary>
            public const string TEAM_ONE_PLAYER = "TeamOnePlayer";
            public const string TEAM_TWO_PLAYER = "TeamTwoPlayer";
        }
    }
}
