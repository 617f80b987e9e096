/*
 * Holds the text of one pooled row in the ending's scrolling route list.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndingUnit : MonoBehaviour
{
	public Text textRoute;
}
