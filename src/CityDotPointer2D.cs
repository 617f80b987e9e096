using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the references of a 2D dot marker for one city.
/// </summary>
public class CityDotPointer2D : MonoBehaviour {

    public Image imageDot;
    public RectTransform rectTr;
    public RectTransform rectTrDot;

    /// <summary>
    /// Dot symbol types, the index of the dot's sprite (2D) or material and mesh (3D).
    /// </summary>
    public class Type {
        public const int Hub = 0;
        public const int Common = 1;
        public const int WithBase = 2;
        public const int Selected = 3;
        public const int WithBranch = 4;
    }
}
