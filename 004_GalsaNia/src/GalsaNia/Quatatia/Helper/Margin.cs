/*
 * Serializable integer margins for the four sides: Top, Bottom, Left and Right.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Helper
{
    [System.Serializable]
    public struct Margin
    {
        public int Top;
        public int Bottom;

        public int Left;
        public int Right;
    }
}
