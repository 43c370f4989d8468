/*
 * Holds a single lookup from the nine AnchorPosition names to fixed points on the unit square.
 */
using UnityEngine;
using QuavaRa.UI;

namespace QuavaRa
{
    public static class VectorExtension
    {
        /// <summary>
        /// The normalized anchor of a position: (0, 0) is the lower left, (1, 1) the upper right.
        /// </summary>
        public static Vector2 GetAnchorForPosition(AnchorPosition position)
        {
            // Left, middle and right set x to 0, 0.5 and 1; lower, middle and upper set y the same
            // way.
            switch (position)
            {
                case AnchorPosition.LowerLeft: return new Vector2(0f, 0f);
                case AnchorPosition.MiddleLeft: return new Vector2(0f, 0.5f);
                case AnchorPosition.UpperLeft: return new Vector2(0f, 1f);
                case AnchorPosition.UpperMiddle: return new Vector2(0.5f, 1f);
                case AnchorPosition.Middle: return new Vector2(0.5f, 0.5f);
                case AnchorPosition.LowerMiddle: return new Vector2(0.5f, 0f);
                case AnchorPosition.LowerRight: return new Vector2(1f, 0f);
                case AnchorPosition.MiddleRight: return new Vector2(1f, 0.5f);
                case AnchorPosition.UpperRight: return new Vector2(1f, 1f);
                // Any value outside the nine cases falls back to the centre, the same as Middle.
                default: return new Vector2(0.5f, 0.5f);
            }
        }
    }
}
