/*
 * Unity component that only holds public references to UI texts and a RectTransform, with no logic
 * of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabelPointer : MonoBehaviour {
    public Text cityName;
    public Text[] airportSlot;
    public RectTransform rectTr;
}
