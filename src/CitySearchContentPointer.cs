/*
 * Label that a search result row fills with a city name or airport code.
 */
using UnityEngine;
using UnityEngine.UI;

public class CitySearchContentPointer : MonoBehaviour
{
    public Text nation_name;
}
