namespace GARRETRA
{
    public static class Constants
    {
        /// <summary>
        /// Stars a mini-game can gather by replays from the menu.
        /// </summary>
        public const int MaxMiniGameGrindingStar = 3;
    }
}
