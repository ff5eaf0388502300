/*
 * Event data that carries the player who triggered a menu event; it is set in the constructor and
 * read-only afterwards.
 */
using System;

using Microsoft.Xna.Framework;

namespace MyBand
{
    class CPlayerIndexEventArgs : EventArgs
    {
        PlayerIndex playerIndex;

        public CPlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
