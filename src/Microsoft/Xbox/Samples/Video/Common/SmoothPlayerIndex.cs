/*
 * Holds a player index as both an int and an XNA PlayerIndex, with implicit conversions each way
 * so either form can be passed where the other is expected.
 */
using Microsoft.Xna.Framework;
using System;

namespace Microsoft.Xbox.Samples.Video.Common
{
    public class SmoothPlayerIndex
    {
        public SmoothPlayerIndex(int playerIndex)
        {
            this.PlayerIndexInt = playerIndex;
            // Enum.ToObject does not check the range, so an int such as 7 gives an undefined
            // PlayerIndex value instead of throwing.
            this.PlayerIndexEnum = (PlayerIndex)Enum.ToObject(typeof(PlayerIndex), playerIndex);
        }

        public SmoothPlayerIndex(PlayerIndex playerIndex)
        {
            this.PlayerIndexEnum = playerIndex;
            this.PlayerIndexInt = (int)playerIndex;
        }

        public readonly int PlayerIndexInt;
        public readonly PlayerIndex PlayerIndexEnum;

        public static implicit operator SmoothPlayerIndex(int playerIndex) { return new SmoothPlayerIndex(playerIndex); }
        public static implicit operator SmoothPlayerIndex(PlayerIndex playerIndex) { return new SmoothPlayerIndex(playerIndex); }
        /// <summary>
        /// Converting a null SmoothPlayerIndex to PlayerIndex or int throws, because both operators
        /// read a field of value.
        /// </summary>
        public static implicit operator PlayerIndex(SmoothPlayerIndex value) { return value.PlayerIndexEnum; }
        public static implicit operator int(SmoothPlayerIndex value) { return value.PlayerIndexInt; }
    }
}
