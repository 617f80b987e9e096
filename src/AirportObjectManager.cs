/*
 * On start, registers this object as SceneLoader.AirportScene and hides the main game objects and
 * company info. When activated while the airport view is on, it refreshes the airport UI.
 */
using UnityEngine;

public class AirportObjectManager : MonoBehaviour
{
    public AirportUIManager _AirportUIManager;

    void Start()
    {
        SceneLoader.AirportScene = this;
        SceneLoader.GameMainScene.SetGameMainObject(false, false);
        if (SceneLoader.MoneyVCmgr != null)
        {
            SceneLoader.MoneyVCmgr.showCompanyInfo(false);
        }
    }
    public void SetAirportObject(bool state)
    {
        gameObject.SetActive(state);
        if (SceneLoader.gl.IsAirportView)
            _AirportUIManager.updateTotalView();
    }
}
