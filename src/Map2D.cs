/*
 * Places a marker and name label for each of the first 100 cities twice. The first set is 2D UI
 * dots and labels at each city's stored map position. The second set is 3D dots on the earth
 * sphere, with labels on a separate canvas. Start waits 0.2 seconds of scaled time, then builds
 * the 2D set and then the 3D set. make3D reads the sphere collider radius before placing anything,
 * because MarkCitySymbol3D needs it. Every marker is named by its city index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Map2D : MonoBehaviour
{
    public const float MAP_WIDTH = 1280;
    public const float MAP_HEIGHT = 718.75f;
    public const float MAP_ORIGIN_X = -1.1074f;
    public const float MAP_ORIGIN_Y = -43.3032f;


    public GameObject objCityContainer;
    public GameObject objLabelContainer;
    public Canvas label_canvas;
    public Transform trEarth3D;
    /// <summary>
    /// Read from the sphere collider in make3D before any city is placed, and used as the sphere
    /// radius in MarkCitySymbol3D.
    /// </summary>
    private float earth_radius;

    const int city_begin = 0;
    /// <summary>
    /// Markers are built for indices 0 to 99, so City must hold at least 100 entries.
    /// </summary>
    const int city_end = 100;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.2f);
        make2D();
        make3D();


    }

    private void make2D()
    {
        GameObject objDot = Resources.Load<GameObject>("Prefabs/GameMain/dot2D");
        GameObject objTxt = Resources.Load<GameObject>("Prefabs/GameMain/Text2D");
        CityDotPointer2D[] ddot = new CityDotPointer2D[ city_end ];
        LabelPointer[] dtxt = new LabelPointer[ city_end ];

        for (int i = 0; i < city_end; i++)
        {
            GameObject obj = (GameObject)Instantiate(objTxt);
            dtxt[i] = obj.GetComponent<LabelPointer>();
            dtxt[i].rectTr.SetParent(objLabelContainer.transform, false);

            obj = (GameObject)Instantiate(objDot);
            ddot[i] = obj.GetComponent<CityDotPointer2D>();
            ddot[i].rectTr.SetParent(objCityContainer.transform, false);

            dtxt[i].name = i.ToString();
            ddot[i].name = i.ToString();

            Vector2 pos = MarkCitySymbol(i);
            ddot[i].rectTr.anchoredPosition = pos;
            // Dots and labels share the city's position and are scaled to a tenth of their size.
            ddot[i].rectTr.localScale = Vector3.one * 0.1f;
            dtxt[i].rectTr.anchoredPosition = pos;
            dtxt[i].rectTr.localScale = Vector3.one * 0.1f;
            dtxt[i].cityName.text = g.gl.City[i].name;

        }
    }
    private void make3D()
    {
        earth_radius = trEarth3D.GetComponent<SphereCollider>().radius;
        GameObject objDot = Resources.Load<GameObject>("Prefabs/GameMain/dot");
        GameObject objTxt = Resources.Load<GameObject>("Prefabs/GameMain/Text");

        LabelPointer obj2 = objTxt.GetComponent<LabelPointer>();
        // Outlines are turned off on the loaded prefab itself, so every label instantiated from it
        // afterwards starts without outlines.
        obj2.cityName.GetComponent<Outline>().enabled = false;
        for (int j = 0; j < obj2.airportSlot.Length; j++)
        {
            obj2.airportSlot[j].GetComponent<Outline>().enabled = false;
        }
        CityDotPointer3D[] ddot = new CityDotPointer3D[ city_end ];
        LabelPointer[] dtxt = new LabelPointer[ city_end ];

        for (int i = 0; i < city_end; i++)
        {
            GameObject obj = (GameObject)Instantiate(objDot);
            ddot[i] = obj.GetComponent<CityDotPointer3D>();
            ddot[i].name = i.ToString();
            ddot[i].tr.SetParent(trEarth3D, false);
            ddot[i].tr.localScale = new Vector3(2.25f, 2.25f, 2.25f);
            ddot[i].tr.localPosition = MarkCitySymbol3D(i);
            // After the dot is placed on the sphere in local space, it is turned 90 degrees about
            // the world up axis around the earth's center.
            ddot[i].tr.RotateAround(trEarth3D.position, Vector3.up, 90f);
            // Doubling the offset from the center gives a point further out on the same radial
            // line, so LookAt turns each dot to face away from the earth.
            Vector3 v = ddot[i].tr.position - trEarth3D.position;
            v = v * 2;
            v = v + trEarth3D.position;
            ddot[i].tr.LookAt(v, Vector3.up);
        }

        for (int i = 0; i < city_end; i++)
        {
            GameObject obj = (GameObject)Instantiate(objTxt);
            dtxt[i] = obj.GetComponent<LabelPointer>();

            dtxt[i].rectTr.SetParent(label_canvas.transform);
            dtxt[i].rectTr.localScale = new Vector3(0.0009f, 0.0009f, 0.0015f);
            dtxt[i].name = i.ToString();
            // Each label copies its dot's position and rotation, turns 180 degrees about its own
            // up axis, and moves 0.0082 back along its local z.
            dtxt[i].rectTr.position = ddot[i].tr.position;
            dtxt[i].rectTr.rotation = ddot[i].tr.rotation;
            dtxt[i].rectTr.Rotate(0f, 180f, 0f, Space.Self);
            dtxt[i].rectTr.Translate(0f, 0f, -0.0082f, Space.Self);
            dtxt[i].cityName.text = g.gl.City[i].name;

        }
    }
    private Vector2 MarkCitySymbol(int idx)
    {
        Vector2 temp;
        // Without the shared game state every marker falls back to the origin.
        if (g.gl != null)
        {
            temp.x = g.gl.City[idx].position[0];
            temp.y = g.gl.City[idx].position[1];
        }
        else
        {
            temp = Vector2.zero;
        }
        return temp;
    }
    private Vector3 MarkCitySymbol3D(int idx)
    {
        Vector3 temp;
        if (g.gl != null)
        {
            // Treats location[1] as the angle from the x-y plane and location[0] as the angle
            // around z, both in radians, which puts the point on a sphere of radius earth_radius.
            // With both angles at 0 the result is (-earth_radius, 0, 0).
            float a = g.gl.City[idx].location[1];
            float b = g.gl.City[idx].location[0];
            float xx = (-earth_radius) * Mathf.Cos(a) * Mathf.Cos(b);
            float yy = earth_radius * Mathf.Cos(a) * Mathf.Sin(b);
            float zz = earth_radius * Mathf.Sin(a);
            temp = new Vector3(xx, yy, zz);
        }
        else
        {
            temp = Vector3.zero;
        }
        return temp;
    }
}
