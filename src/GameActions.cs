/*
 * Holds the game-start and game-end callbacks invoked by the ShipStatus patches.
 */
using System;

namespace TownOfImpostors
{
    public static class GameActions
    {
        public static Action OnGameStart;
        public static Action OnGameEnd;
    }
}
