/*
 * Holds Unity's default input axis names as constants, including the spaced Mouse X and Mouse Y.
 */
namespace Extension
{
    using UnityEngine;

    public static class AxisNames
    {
        public const string Horizontal = "Horizontal",
                            Vertical = "Vertical",
                            MouseX = "Mouse X",
                            MouseY = "Mouse Y";
    }
}
