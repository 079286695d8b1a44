/*
 * Gives Unity's mouse button indices names: 0 for left, 1 for right.
 */
namespace Extension
{
    using UnityEngine;

    public static class MouseButtonId
    {
        public const int LeftClick = 0,
                         RightClick = 1;
    }
}
