/*
 * Integer ids for Rewired input actions, action categories, controller map layouts and players,
 * kept as constants so code can name them instead of using raw numbers. An action id such as JUMP
 * (2) is what IPlayerInput.GetButton takes as its actionId. The ids are identifiers, not indexes:
 * they are neither contiguous nor in declaration order, so no code should loop over them or derive
 * one from another. The attributes carry each id's category and friendly name as metadata and do
 * not change the value.
 */
namespace RewiredConsts
{
    /// <summary>
    /// Because this class is named Action, it clashes with System.Action in files that import both
    /// System and RewiredConsts, so such files need a qualified name.
    /// </summary>
    public static class Action
    {
        /// <summary>
        /// Menu actions use ids from 4 to 39 with gaps, interleaved with gameplay ids; for example,
        /// UI_CANCEL is 4 while BOOST is 15.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Go back in menu")]
        public const int UI_CANCEL = 4;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Enter menu select menu point")]
        public const int UI_SUBMIT = 5;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Context Action 1")]
        public const int UI_ACTION_1 = 17;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Context Action 2")]
        public const int UI_ACTION_2 = 18;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Menu navigation left")]
        public const int UI_HORIZONTAL = 6;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Menu navigation right")]
        public const int UI_VERTICAL = 9;
        /// <summary>
        /// The four menu directions are not numbered left, right, up, down: LEFT is 10, DOWN 11, UP
        /// 12 and RIGHT 13.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Action0")]
        public const int UI_LEFT = 10;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Action0")]
        public const int UI_RIGHT = 13;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Action0")]
        public const int UI_UP = 12;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Action0")]
        public const int UI_DOWN = 11;
        /// <summary>
        /// The primary and secondary left/right pairs are not numbered in order: primary right is
        /// 22, secondary left 21 and secondary right 20.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Primary Navigation Left")]
        public const int UI_NAVI_PRIMARY_LEFT = 19;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Primary Navigation Right")]
        public const int UI_NAVI_PRIMARY_RIGHT = 22;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Secondary Navigation Left")]
        public const int UI_NAVI_SECONDARY_LEFT = 21;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Secondary Navigation Right")]
        public const int UI_NAVI_SECONDARY_RIGHT = 20;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Secondary Context Action 1")]
        public const int UI_SECONDARY_ACTION_1 = 32;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Secondary Context Action 2")]
        public const int UI_SECONDARY_ACTION_2 = 33;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Secondary Menu Navigation Left")]
        public const int UI_SECONDARY_HORIZONTAL = 34;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Secondary Menu Navigation Right")]
        public const int UI_SECONDARY_VERTICAL = 35;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Action2")]
        public const int UI_SECONDARY_LEFT = 36;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Action3")]
        public const int UI_SECONDARY_RIGHT = 37;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Action4")]
        public const int UI_SECONDARY_UP = 38;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu Actions", friendlyName = "Action5")]
        public const int UI_SECONDARY_DOWN = 39;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Make player jump")]
        public const int JUMP = 2;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Makes player faster")]
        public const int BOOST = 15;
        /// <summary>
        /// A single axis covers both acceleration and braking, while mouse play has the separate
        /// buttons MOUSE_ACCELERATE (29) and MOUSE_BRAKE (30).
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Player Acceleration Braking")]
        public const int ACCELERATION_AXIS = 3;
        /// <summary>
        /// Relative steering turns from the player's view on one axis. Absolute steering uses two
        /// axes, 0 horizontal and 1 vertical, to point toward a direction in camera view.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Steer (turn left or right, player view)")]
        public const int STEER_RELATIVE_AXIS = 14;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Turns player to specified direction, camera view")]
        public const int STEER_ABSOLUTE_VERTICAL_AXIS = 1;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Turns player to specified direction, camera view")]
        public const int STEER_ABSOLUTE_HORIZONTAL_AXIS = 0;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Mouse Button for acceleration")]
        public const int MOUSE_ACCELERATE = 29;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Mouse Button for braking")]
        public const int MOUSE_BRAKE = 30;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Take a screenshot")]
        public const int SCREENSHOT = 16;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Show debug overlay")]
        public const int DEBUG_OVERLAY_TOGGLE = 23;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Reset player to checkpoint")]
        public const int RESET_PLAYER = 25;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game Play", friendlyName = "Reset game")]
        public const int RESET_GAME = 24;
    }

    /// <summary>
    /// Category ids are 0 and 2, with no category 1 here.
    /// </summary>
    public static class Category
    {
        public const int DEFAULT = 0;
        public const int GAMEPLAY = 2;
    }

    public static class Layout
    {
        public static class CustomController
        {
            public const int DEFAULT = 0;
        }

        /// <summary>
        /// Joystick layout ids 6, 8 and 9 share names with GamepadConfigurations Absolute, Relative
        /// and RelativeInverted but not their values 0, 1 and 2, so an enum value cannot be cast to
        /// a layout id.
        /// </summary>
        public static class Joystick
        {
            public const int DEFAULT = 0;
            public const int STEERINGABSOLUTE = 6;
            public const int STEERINGRELATIVE = 8;
            public const int STEERINGRELATIVEINVERTED = 9;
        }

        /// <summary>
        /// DEFAULT, DEFAULTINVERTED and DEFAULTWITHOUTSTEERING are 0, 1 and 2, the same numbers as
        /// KeyboardConfigurations Default, Inverted and MouseSteering. TEXTINPUT is 3 even though
        /// it is listed second.
        /// </summary>
        public static class Keyboard
        {
            public const int DEFAULT = 0;
            public const int TEXTINPUT = 3;
            public const int DEFAULTINVERTED = 1;
            public const int DEFAULTWITHOUTSTEERING = 2;
        }

        public static class Mouse
        {
            public const int DEFAULT = 0;
        }
    }

    /// <summary>
    /// Player ids 0 to 3 number the players, and SYSTEM uses the distant id 9999999 so it does not
    /// collide with them.
    /// </summary>
    public static class Player
    {
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "System")]
        public const int SYSTEM = 9999999;
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "First Player")]
        public const int PLAYER0 = 0;
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Second Player")]
        public const int PLAYER1 = 1;
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Third Player")]
        public const int PLAYER2 = 2;
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Fourth Player")]
        public const int PLAYER3 = 3;
    }
}
