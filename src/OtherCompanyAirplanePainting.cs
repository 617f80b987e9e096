/*
 * Loads the plane model once on start with index 0.
 */
using UnityEngine;

public class OtherCompanyAirplanePainting : MonoBehaviour
{
    public PlaneModel plane_model;

    void Start()
    {
        plane_model.loadModel(0, true);
    }
}
