/*
 * Holds the UI references for one airport column of the route screen; MakeRoute fills its texts
 * and flag and enables or disables its buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakeRouteUnit : MonoBehaviour 
{
    public Image imageNationalFlag;
    public Image imageCounterIcon;

    public Text textAirport;
    public Text textCity;
    public Text textSlot;
    public Text textSlotValue;
    public Text textCounter;
    public Text textCounterValue;
    public Text textOffice;
    public Text textOfficeValue;

    public Button buttonSlot;
    public Button buttonCounter;
    public Button buttonOffice;
    public Button buttonGoAirport;
}
