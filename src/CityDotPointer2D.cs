using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the references of a 2D dot marker for one city.
/// </summary>
public class CityDotPointer2D : MonoBehaviour {

    public Image imageDot;
    public RectTransform rectTr;
    public RectTransform rectTrDot;
}
