/*
 * Places one dot per city on a sphere and draws curved route lines between cities with Vectrosity
 * VectorLines. The lines are kept in five lists: the user's routes, other companies' routes, the
 * user's and others' routes touching one selected city, and a temporary route being built. Setup
 * must run first, because it creates the lists, reads the sphere radius and stores the global
 * state; InitCity then creates labels and dots and, during play, builds the routes. Each list
 * entry is a discrete VectorLine that holds up to 200 curves, and a per-category counter decides
 * when a new one starts and where each curve's points go. A draw mode switches between showing all
 * routes and showing only the selected city's routes, and the dot mesh and material come from the
 * global city and airport data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Vectrosity;
using UnityEngine.UI;
using DG.Tweening;

public class MapManager3D : MonoBehaviour, IMapManager {

    /// <summary>
    /// Line widths passed to VectorLine: USER is used for user and city-user curves, TEMP for the
    /// route being made, OTHER for the two other-company categories.
    /// </summary>
    private const float USER_LINE_WIDTH = 2.0f;
    private const float OTHER_LINE_WIDTH = 1.5f;
    private const float TEMP_LINE_WIDTH = 4.0f;

    /// <summary>
    /// Each curve uses 15 segments, which a discrete line stores as 30 points. This is why
    /// InitCurve writes curve n at point offset 30 * n, and why 200 curves fill the 6000-point
    /// buffer exactly.
    /// </summary>
    private const int SEGMENT_NUM = 15;
    /// <summary>
    /// User lines are full white (passenger) or yellow (cargo); the OTHER_ colors are the same hues
    /// at half brightness.
    /// </summary>
    private Color USER_PASSENGER_COLOR = new Color(1.00f, 1.00f, 1.00f, 1.00f);
    private Color USER_CARGO_COLOR = new Color(1.00f, 1.00f, 0.00f, 1.00f);
    private Color OTHER_PASSENGER_COLOR = new Color(0.50f, 0.50f, 0.50f, 1.00f);
    private Color OTHER_CARGO_COLOR = new Color(0.50f, 0.50f, 0.00f, 1.00f);
    
    /// <summary>
    /// Cap on user plus other curves in InitOtherRoute. It is not const because InitRoute lowers it
    /// to 2000 on devices with under 520 MB of system memory.
    /// </summary>
    private int LINE_TOTAL_MAX = 4000;

    private const int label_num = 80;
    
    public Mesh[] dot_mesh;
    public Material[] dot_material;
    public Material[] line_material;
    public RectTransform[] city_touch_mark;
    
    public Transform trUserLineContainer;
    public Transform trOtherUserLineContainer;
    public Transform trCityRouteLineContainer;
    public Transform trOtherCityRouteLineContainer;
    public Canvas label_canvas;

    /// <summary>
    /// Indexed by city number 0..486; InitCity fills every slot, and the line and symbol methods
    /// look cities up here.
    /// </summary>
    [HideInInspector]
    public CityDotPointer3D[] cities;
    [HideInInspector]
    public LabelPointer[] labels;

    private PlanetManager _pmgr;
    private Global gl;
    private Transform tr;

    /// <summary>
    /// Each element is one VectorLine batch of up to 200 curves. InitCurve only ever appends to the
    /// last element.
    /// </summary>
    private List<VectorLine> user_route;
    private List<VectorLine> other_route;
    private List<VectorLine> city_touch_route;
    private List<VectorLine> other_city_touch_route;
    private List<VectorLine> temp_make_route;
    private DRAW_LINE_MODE draw_line_mode;
    private MAKE_ROUTE_MODE make_route_mode;
    /// <summary>
    /// Curves added per category since the matching list was last emptied. Each reset happens
    /// together with a list clear, so count % 200 stays in step with the batches. temp_make_route
    /// has no counter, so every temp curve gets its own VectorLine.
    /// </summary>
    private int user_line_count = 0;
    private int other_line_count = 0;
    private int city_touch_line_count = 0;
    private int other_city_touch_line_count = 0;
    private float earth_radius;
    private Vector3 CITY_SCALE = new Vector3(2.25f, 2.25f, 3.15f);
    /// <summary>
    /// Curve ends are lifted this far along each dot's local z axis; CITY_DOT_HEIGHT shifts the dot
    /// itself along the same axis.
    /// </summary>
    private const float LINE_HEIGHT = 0.008f;
    private const float CITY_DOT_HEIGHT = -0.005f;

    public Light front_light;
    public Light sun_light;
    
    private enum DRAW_LINE_MODE {
        DRAW_ALL_ROUTE,
        DRAW_SELECTED_CITY_ROUTE,
    }

    private enum MAKE_ROUTE_MODE {
        MAKE_NORMAL_ROUTE,
        MAKE_STOP_OVER_ROUTE,
    }
    
    private enum LINE_CATEGORY {
        USER_ROUTE,
        OTHER_ROUTE,
        CITY_USER_ROUTE,
        CITY_OTHER_ROUTE,
        TEMP_MAKE_ROUTE,
    }

    public int LabelNum {
        get { return label_num; }
    }

    /// <summary>
    /// Registers this instance in SceneLoader.Mmgr and sets up state needed by every other method.
    /// The night-blend preference defaults to 1 when it has never been saved.
    /// </summary>
    public void Setup(PlanetManager _pmgr) {
        SceneLoader.Mmgr = this;
        this._pmgr = _pmgr;
        gl = SceneLoader.gl;
        tr = transform;

        user_route = new List<VectorLine> ();
        other_route = new List<VectorLine> ();
        city_touch_route = new List<VectorLine> ();
        other_city_touch_route = new List<VectorLine> ();
        temp_make_route = new List<VectorLine> ();
        earth_radius = GetComponent<SphereCollider> ().radius;

        int night_blend = PlayerPrefs.GetInt ("NIGHT_BLEND", 1);
        ChangeEarthSetting (night_blend);
    }

    /// <summary>
    /// A value of 1 enables only the sun light; any other value enables only the front light.
    /// </summary>
    public void ChangeEarthSetting (int night_blend) {
        if (night_blend == 1) {
            front_light.enabled = false;
            sun_light.enabled = true;
        } else {
            front_light.enabled = true;
            sun_light.enabled = false;
        }
    }

    public void InitCity() {
		GameObject city_dot = Resources.Load<GameObject> ("Prefabs/GameMain/dot");
        GameObject city_label = Resources.Load<GameObject> ("Prefabs/GameMain/Text");
		// On devices with under 520 MB, outlines are turned off on the loaded prefab itself, so
		// every label instantiated below comes without them.
		if (SystemInfo.systemMemorySize < 520) {
			LabelPointer lp = city_label.GetComponent<LabelPointer> ();
			lp.cityName.GetComponent<Outline> ().enabled = false;
			for (int a = 0; a < lp.airportSlot.Length; ++a) {
				lp.airportSlot[a].GetComponent<Outline>().enabled = false;
			}
		}

        cities = new CityDotPointer3D[487];
        // A fixed pool of label objects under the label canvas, scaled down to fit the world-space
        // canvas.
        labels = new LabelPointer[label_num];
        for (int a = 0; a < labels.Length; ++a) {
            GameObject labelObj = Instantiate (city_label);
            labels[a] = labelObj.GetComponent<LabelPointer> ();
            labels[a].rectTr.SetParent (label_canvas.transform);
            labels[a].rectTr.localScale = new Vector3 (0.0009f, 0.0009f, 0.0015f);
        }
        // Runs after the pool is filled, because ChangeCityLabelSize walks every label.
        ChangeCityLabelSize(gl.CityLabelSize);
        // Each dot is placed from its latitude and longitude and rotated 90 degrees about the
        // world Y axis through the world origin. It is then turned to face a point at twice its
        // offset from this transform, and shifted by CITY_DOT_HEIGHT along its own z.
        for (int a = 0; a < 487; ++a) {
            GameObject cityObj = Instantiate (city_dot);
            cities[a] = cityObj.GetComponent<CityDotPointer3D> ();
            cities[a].name = a.ToString ();
            cities[a].tr.SetParent (tr);
            cities[a].tr.localScale = CITY_SCALE;
            cities[a].tr.localPosition = MarkCitySymbol (a);
            cities[a].tr.RotateAround (Vector3.zero, Vector3.up, 90f);
            Vector3 between = cities[a].tr.position - tr.position;
            between *= 2;
            cities[a].tr.LookAt (between, Vector3.up);
            cities[a].tr.Translate (0, 0, CITY_DOT_HEIGHT, Space.Self);
        }

        // Symbols and routes need game data, so they are only built while a game is being played.
        if (gl.IsGamePlaying) {
            UpdateAllCitySymbol ();
            SceneLoader.Cmgr.MoveToCity(gl.MainCity[0], false);
            InitRoute ();
        }
    }

    /// <summary>
    /// location[0] is used as longitude and location[1] as latitude, and both go straight into
    /// Mathf.Cos and Sin, which take radians. For example, (0, 0) gives (-r, 0, 0), and a latitude
    /// of π/2 gives (0, 0, r) at any longitude. The method returns zero if gl is not set.
    /// </summary>
    private Vector3 MarkCitySymbol (int idx) {
        Vector3 ret_vec;
        if (gl != null) {
            float latitude = gl.City [idx].location [1];
            float longitude = gl.City [idx].location [0];
            float x = -earth_radius * Mathf.Cos (latitude)*Mathf.Cos (longitude);
            float y = earth_radius * Mathf.Cos (latitude) * Mathf.Sin (longitude);
            float z = earth_radius*Mathf.Sin (latitude);
            ret_vec = new Vector3 (x, y, z);
        } else {
            ret_vec = Vector3.zero;
        }
        return ret_vec;
    }

    private void InitRoute() {
        // Vectrosity needs the 3D camera set before any Draw3D call.
        VectorLine.SetCamera3D (Camera.main);

		if (SystemInfo.systemMemorySize < 520) {
			LINE_TOTAL_MAX = 2000;
		}

        if (gl != null) {
            // ShowCargoRoute of 2 or more builds no lines and returns before SetVisibleLine. Other
            // companies' lines are built only when they are shown or a start airport is chosen.
            if (gl.ShowCargoRoute >= 2) return;
            InitUserRoute ();

			if (gl.ShowOtherRoute || _pmgr.StartAirportIdx >= 0) {
                InitOtherRoute (LINE_TOTAL_MAX);
            }
        }

        SetVisibleLine ();
    }

    /// <summary>
    /// Adds one curve per route of the shown classify, skipping routes with cs == 1, and stops at
    /// 2000 user curves. The color stays black if the classify is neither passenger nor cargo.
    /// Every batch is then redrawn and parented to the user container.
    /// </summary>
    private void InitUserRoute() {
        Color line_color = Color.black;
        if (gl.ShowCargoRoute == GameConstants.Passenger) {
            line_color = USER_PASSENGER_COLOR;
        } else if (gl.ShowCargoRoute == GameConstants.Cargo) {
            line_color = USER_CARGO_COLOR;
        }
        for (int a = 0; a < gl.RouteNum [gl.CompanyIndex]; ++a) {
            if (user_line_count >= 2000)	break;
            if (gl.Route [gl.CompanyIndex, a].classify != gl.ShowCargoRoute || gl.Route [gl.CompanyIndex, a].cs == 1) {
                continue;
            }
            InitCurve (user_route, line_color, gl.Route [gl.CompanyIndex, a].city [0], gl.Route [gl.CompanyIndex, a].city [1], user_line_count.ToString (), LINE_CATEGORY.USER_ROUTE);
        }
        for (int a = 0; a < user_route.Count; ++a) {
            user_route [a].Draw3D ();
            user_route [a].rectTransform.SetParent (trUserLineContainer);
        }
    }

    /// <summary>
    /// RouteSum is only read with a &lt; b, so each city pair is scanned once: 486*487/2 = 118,341
    /// pairs. Both loops break as soon as user plus other curves reach the cap, so user curves
    /// built earlier reduce the room left here.
    /// </summary>
    private void InitOtherRoute(int line_total_max) {
        if (gl.ShowCargoRoute == 2)	return;
        Color line_color = Color.black;
        if (gl.ShowCargoRoute == GameConstants.Passenger) {
            line_color = OTHER_PASSENGER_COLOR;
        } else if (gl.ShowCargoRoute == GameConstants.Cargo) {
            line_color = OTHER_CARGO_COLOR;
        }
        for (int a = 0; a < 486; ++a) {
            for (int b = a + 1; b < 487; b++) {
                if (gl.RouteSum [gl.CompanyIndex, a, b].company_num [gl.ShowCargoRoute] > 0) {
                    InitCurve (other_route, line_color, a, b, other_line_count.ToString (), LINE_CATEGORY.OTHER_ROUTE);
                }
                if (other_line_count + user_line_count >= line_total_max)	break;
            }
            if (other_line_count + user_line_count >= line_total_max)	break;
        }
        for (int a = 0; a < other_route.Count; ++a) {
            other_route [a].Draw3D ();
            other_route [a].rectTransform.SetParent (trOtherUserLineContainer);
        }
    }

    /// <summary>
    /// Appends one curved line from city index_0 to index_1 into the last batch of the given list,
    /// starting a new batch when needed.
    /// </summary>
    private void InitCurve(List<VectorLine> line, Color line_color, int index_0, int index_1, string name_tag, LINE_CATEGORY line_category) {
        Vector3[] ends = new Vector3[2];
        // Each dot is moved up by LINE_HEIGHT, read, and moved back, so the ends sit above the
        // dots while the dots end where they started.
        cities[index_0].tr.Translate (0, 0, LINE_HEIGHT, Space.Self);
        ends[0] = cities[index_0].tr.position;
        cities[index_0].tr.Translate (0, 0, -LINE_HEIGHT, Space.Self);
        cities[index_1].tr.Translate (0, 0, LINE_HEIGHT, Space.Self);
        ends[1] = cities[index_1].tr.position;
        cities[index_1].tr.Translate (0, 0, -LINE_HEIGHT, Space.Self);

        float line_width = 0.0f;
        if (line_category == LINE_CATEGORY.TEMP_MAKE_ROUTE) {
            line_width = TEMP_LINE_WIDTH;
        } else if (line_category == LINE_CATEGORY.USER_ROUTE || line_category == LINE_CATEGORY.CITY_USER_ROUTE) {
            line_width = USER_LINE_WIDTH;
        } else {
            line_width = OTHER_LINE_WIDTH;
        }

        int temp_line_count = 0;
        if (line_category == LINE_CATEGORY.USER_ROUTE) {
            temp_line_count = user_line_count;
            ++user_line_count;
        } else if (line_category == LINE_CATEGORY.OTHER_ROUTE) {
            temp_line_count = other_line_count;
            ++other_line_count;
        } else if (line_category == LINE_CATEGORY.CITY_USER_ROUTE) {
            temp_line_count = city_touch_line_count;
            ++city_touch_line_count;
        } else if (line_category == LINE_CATEGORY.CITY_OTHER_ROUTE) {
            temp_line_count = other_city_touch_line_count;
            ++other_city_touch_line_count;
        }
        // The slot within the batch: for example, the 201st user curve has count 200, giving slot
        // 0 and a new VectorLine; the 202nd has slot 1 and goes to offset 30 in that line.
        temp_line_count %= 200;
       
        if (temp_line_count == 0) {
            VectorLine one_line = new VectorLine (name_tag, new List<Vector3>(6000), line_width, LineType.Discrete);
            one_line.layer = 0;
            int material_idx;
            // Material 0 is used for user and temp lines, material 1 for other companies' lines.
            if (line_category == LINE_CATEGORY.USER_ROUTE || line_category == LINE_CATEGORY.CITY_USER_ROUTE || line_category == LINE_CATEGORY.TEMP_MAKE_ROUTE) {
                material_idx = 0;
            } else {
                material_idx = 1;
            }
            one_line.material = line_material[material_idx];
            one_line.SetColor (line_color);
            line.Add (one_line);
        }

        // The control-handle length grows with the angle between the ends. An angle of 0 gives
        // 1.7R - 0.7R = R; an angle of 180 degrees gives cos(π/2.1) ≈ 0.075, so about 1.65R, where
        // R = 0.976 * earth_radius.
        float radius = 0.976f * earth_radius;
        float angle = Vector3.Angle (ends [0], ends [1]);
        float height = 1.7f * radius - 0.7f * radius * Mathf.Cos (angle * Mathf.Deg2Rad / 2.1f);
        Vector3 vec_1 = ends [0] - tr.position;
        Vector3 vec_2 = ends [1] - tr.position;
        // Each end vector is rotated by a third of the angle about the axis normal to both. The
        // sign is chosen so that the start turns toward the end, and the end is turned the
        // opposite way, toward the start.
        Vector3 between = Vector3.Cross (vec_1, vec_2);
        Quaternion q1 = Quaternion.AngleAxis (angle / 3.0f, between);
        Quaternion q2 = Quaternion.AngleAxis (-angle / 3.0f, between);
        if (Vector3.Distance (q1 * vec_1, vec_2) < Vector3.Distance (q2 * vec_1, vec_2)) {
            vec_1 = q1 * vec_1;
            vec_2 = q2 * vec_2;
        } else {
            vec_1 = q2 * vec_1;
            vec_2 = q1 * vec_2;
        }
        vec_1.Normalize ();
        vec_2.Normalize ();
        // The handles are unit directions scaled by height, used as positions from the world
        // origin. The curve is written at point offset 30 * slot in the batch.
        line [line.Count - 1].MakeCurve (ends [0], height * vec_1, ends [1], height * vec_2, SEGMENT_NUM, 30 * temp_line_count);
    }

    /// <summary>
    /// In all-routes mode, other companies' lines are built lazily when enabled and empty, and
    /// destroyed with their counter reset when disabled, rather than only hidden. City mode only
    /// toggles its container.
    /// </summary>
    public void SetVisibleLine() {
        if (gl == null)	return;
        
        switch (draw_line_mode) {
        case DRAW_LINE_MODE.DRAW_ALL_ROUTE:
            if (gl.ShowOtherRoute || _pmgr.StartAirportIdx >= 0) {
                if (other_route.Count == 0) {
                    InitOtherRoute (LINE_TOTAL_MAX);
                }
                trOtherUserLineContainer.gameObject.SetActive (true);
            } else {
                if (other_route.Count > 0) {
                    VectorLine.Destroy (other_route);
                    other_route.Clear ();
                    other_line_count = 0;
                }
                trOtherUserLineContainer.gameObject.SetActive (false);
            }
            break;

        case DRAW_LINE_MODE.DRAW_SELECTED_CITY_ROUTE:
			if (gl.ShowOtherRoute || _pmgr.StartAirportIdx >= 0) {
                trOtherCityRouteLineContainer.gameObject.SetActive (true);
            } else {
                trOtherCityRouteLineContainer.gameObject.SetActive (false);
            }
            break;
        }
    }

    /// <summary>
    /// Destroys and rebuilds all route lists except the temporary one. In city mode it then
    /// rebuilds the city view for the selected city, or for the start or end route while one is
    /// being made.
    /// </summary>
    public void ReDrawLine() {
        VectorLine.Destroy (user_route);
        user_route.Clear ();
        VectorLine.Destroy (other_route);
        other_route.Clear ();
        VectorLine.Destroy (city_touch_route);
        city_touch_route.Clear ();
        VectorLine.Destroy (other_city_touch_route);
        other_city_touch_route.Clear ();
        user_line_count = 0;
        other_line_count = 0;
        city_touch_line_count = 0;
        other_city_touch_line_count = 0;

        InitRoute ();

        if (draw_line_mode == DRAW_LINE_MODE.DRAW_SELECTED_CITY_ROUTE) {
            if (_pmgr.StartRoute == -1) {
                ShowCityRoute (gl.SelectedCity);
            } else {
                if (make_route_mode == MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE) {
                    ShowCityRoute (_pmgr.StartRoute);
                } else {
                    ShowCityRoute (_pmgr.EndRoute);
                }
            }
        }
    }

    public void ReDrawWidth() {
        StartCoroutine (ReDrawWidth_Coroutine ());
    }

    /// <summary>
    /// Updates one VectorLine per frame for the first four lists, to spread the redraw cost. The
    /// temp lines are all updated in the final frame.
    /// </summary>
    private IEnumerator ReDrawWidth_Coroutine() {
        for (int a = 0; a < user_route.Count; a++) {
            user_route [a].SetWidth (USER_LINE_WIDTH);
            user_route[a].Draw3D ();
            yield return null;
        }

        for (int a = 0; a < other_route.Count; a++) {
            other_route [a].SetWidth (OTHER_LINE_WIDTH);
            other_route [a].Draw3D ();
            yield return null;
        }

        for (int a = 0; a < city_touch_route.Count; a++) {
            city_touch_route [a].SetWidth (USER_LINE_WIDTH);
            city_touch_route [a].Draw3D ();
            yield return null;
        }

        for (int a = 0; a < other_city_touch_route.Count; a++) {
            other_city_touch_route [a].SetWidth (OTHER_LINE_WIDTH);
            other_city_touch_route [a].Draw3D ();
            yield return null;
        }

        for (int a = 0; a < temp_make_route.Count; a++) {
            temp_make_route [a].SetWidth (TEMP_LINE_WIDTH);
            temp_make_route [a].Draw3D ();
        }
    }

    /// <summary>
    /// Returns the dot's own world position, without the LINE_HEIGHT lift used for line ends.
    /// </summary>
    public Vector3 GetCityPosition(int idx) {
        if (idx >= cities.Length) {
            Debug.LogError ("Out of Bounds Index in GetCityPosition(), Planetmanger.cs");
        }
        return cities[idx].tr.position;
    }

    /// <summary>
    /// Always clears every temp line, including a stop-over leg. When visible, it draws start to
    /// end as the first temp line.
    /// </summary>
    public void ShowTempRouteLine (bool visible) {
        VectorLine.Destroy (temp_make_route);
        temp_make_route.Clear ();
        if (visible) {
            InitCurve (temp_make_route, new Color (1f, 1f, 0f, 1f), _pmgr.StartRoute, _pmgr.EndRoute, "Temp_Route", LINE_CATEGORY.TEMP_MAKE_ROUTE);
            for (int a = 0; a < temp_make_route.Count; ++a) {
                temp_make_route [a].Draw3D ();
                temp_make_route[a].rectTransform.SetParent (trCityRouteLineContainer);
            }
        }
    }

    /// <summary>
    /// Removes only the second temp line, the stop-over leg, by destroying its GameObject, and when
    /// visible adds end to stop-over. Call ShowTempRouteLine first so that the leg lands at index
    /// 1.
    /// </summary>
    public void ShowStopOverTempRouteLine (bool visible) {
        if (temp_make_route.Count > 1) {
            Destroy (temp_make_route [1].rectTransform.gameObject);
            temp_make_route.RemoveAt (1);
        }
        if (visible) {
            InitCurve (temp_make_route, new Color (1f, 1f, 0f, 1f), _pmgr.EndRoute, _pmgr.SoRoute, "Temp_Route", LINE_CATEGORY.TEMP_MAKE_ROUTE);
            for (int a = 0; a < temp_make_route.Count; ++a) {
                temp_make_route [a].Draw3D ();
                temp_make_route[a].rectTransform.SetParent (trCityRouteLineContainer);
            }
        }
    }

    /// <summary>
    /// Appends the given routes to the existing user batches without rebuilding them. The classify
    /// check reads only the first route, and both temp lines are cleared first.
    /// </summary>
    public void AddUserRouteLine(List<int> route_ary_idx) {
        if (gl == null || route_ary_idx == null || route_ary_idx.Count <= 0)	return;
        if (gl.Route[gl.CompanyIndex,route_ary_idx[0]].classify != gl.ShowCargoRoute)	return;

        ShowStopOverTempRouteLine (false);
        ShowTempRouteLine (false);

        Color line_color = Color.black;
        if (gl.ShowCargoRoute == GameConstants.Passenger) {
            line_color = USER_PASSENGER_COLOR;
        } else if (gl.ShowCargoRoute == GameConstants.Cargo) {
            line_color = USER_CARGO_COLOR;
        }
        for (int a = 0; a < route_ary_idx.Count; ++a) {
            InitCurve (user_route, line_color, gl.Route [gl.CompanyIndex, route_ary_idx[a]].city [0], gl.Route [gl.CompanyIndex, route_ary_idx[a]].city [1], user_line_count.ToString (), LINE_CATEGORY.USER_ROUTE);
        }
        for (int a = 0; a < user_route.Count; ++a) {
            user_route [a].Draw3D ();
            user_route[a].rectTransform.SetParent (trUserLineContainer);
        }
    }

    /// <summary>
    /// Switches to city mode, hides the all-route containers and rebuilds both city lists from
    /// scratch. The lists are cleared before the ShowCargoRoute check, so the old lines disappear
    /// even when nothing new is drawn.
    /// </summary>
    public void ShowCityRoute(int idx) {
        if (gl == null)	return;

        draw_line_mode = DRAW_LINE_MODE.DRAW_SELECTED_CITY_ROUTE;
        trOtherUserLineContainer.gameObject.SetActive (false);
        trUserLineContainer.gameObject.SetActive (false);

		if (gl.ShowOtherRoute || _pmgr.StartAirportIdx >= 0) {
            trOtherCityRouteLineContainer.gameObject.SetActive (true);
        } else {
            trOtherCityRouteLineContainer.gameObject.SetActive (false);
        }
        VectorLine.Destroy (city_touch_route);
        city_touch_route.Clear ();
        city_touch_line_count = 0;
        VectorLine.Destroy (other_city_touch_route);
        other_city_touch_route.Clear ();
        other_city_touch_line_count = 0;

        if (gl.ShowCargoRoute >= 2) 	return;
        Color line_color = Color.black;
        if (gl.ShowCargoRoute == GameConstants.Passenger) {
            line_color = USER_PASSENGER_COLOR;
        } else if (gl.ShowCargoRoute == GameConstants.Cargo) {
            line_color = USER_CARGO_COLOR;
        }

        for (int a = 0; a < gl.RouteNum [gl.CompanyIndex]; ++a) {
            if (gl.Route [gl.CompanyIndex, a].city [0] != idx && gl.Route [gl.CompanyIndex, a].city [1] != idx) {
                continue;
            }
            if (gl.Route [gl.CompanyIndex, a].classify != gl.ShowCargoRoute || gl.Route [gl.CompanyIndex, a].cs == 1) {
                continue;
            }
            InitCurve (city_touch_route, line_color, gl.Route [gl.CompanyIndex, a].city [0], gl.Route [gl.CompanyIndex, a].city [1], city_touch_line_count.ToString (), LINE_CATEGORY.CITY_USER_ROUTE);
        }
        for (int a = 0; a < city_touch_route.Count; ++a) {
            city_touch_route [a].Draw3D ();
            city_touch_route[a].rectTransform.SetParent (trCityRouteLineContainer);
        }

        Color other_color = Color.black;
        if (gl.ShowCargoRoute == GameConstants.Passenger) {
            other_color = OTHER_PASSENGER_COLOR;
        } else if (gl.ShowCargoRoute == GameConstants.Cargo) {
            other_color = OTHER_CARGO_COLOR;
        }
        // RouteSum keeps each pair under [smaller, larger], so the two loops read [idx, a] above
        // idx and [a, idx] below it. For idx = 10, a = 11..486 reads [10, a] and a = 9..0 reads
        // [a, 10]. Each curve starts at idx.
        for (int a = idx + 1; a < 487; ++a) {
            if (gl.RouteSum [gl.CompanyIndex, idx, a].company_num [gl.ShowCargoRoute] > 0) {
                InitCurve (other_city_touch_route, other_color, idx, a, other_city_touch_line_count.ToString (), LINE_CATEGORY.CITY_OTHER_ROUTE);
            }
        }
        for (int a = idx - 1; a >= 0; --a) {
            if (gl.RouteSum [gl.CompanyIndex, a, idx].company_num [gl.ShowCargoRoute] > 0) {
                InitCurve (other_city_touch_route, other_color, idx, a, other_city_touch_line_count.ToString (), LINE_CATEGORY.CITY_OTHER_ROUTE);
            }
        }
        for (int a = 0; a < other_city_touch_route.Count; ++a) {
            other_city_touch_route [a].Draw3D ();
            other_city_touch_route[a].rectTransform.SetParent (trOtherCityRouteLineContainer);
        }
    }

    /// <summary>
    /// Leaves city mode, sets every selection index in gl and _pmgr to -1, removes city and temp
    /// lines and hides all touch marks. The user container is reactivated after SetVisibleLine has
    /// set the other container.
    /// </summary>
    public void ClearCityRoute() {
        if (gl == null)	return;
        draw_line_mode = DRAW_LINE_MODE.DRAW_ALL_ROUTE;

        gl.SelectedCity = -1;
        _pmgr.StartRoute = -1;
        _pmgr.StartAirportIdx = -1;
        _pmgr.EndRoute = -1;
        _pmgr.EndAirportIdx = -1;
        _pmgr.SoRoute = -1;
        _pmgr.SoAirportIdx = -1;

        VectorLine.Destroy (city_touch_route);
        city_touch_route.Clear ();
        city_touch_line_count = 0;
        VectorLine.Destroy (other_city_touch_route);
        other_city_touch_route.Clear ();
        other_city_touch_line_count = 0;
        VectorLine.Destroy (temp_make_route);
        temp_make_route.Clear ();
        for (int a = 0; a < city_touch_mark.Length; ++a) {
            city_touch_mark [a].gameObject.SetActive (false);
        }

        SetVisibleLine ();
        trUserLineContainer.gameObject.SetActive (true);
    }

    /// <summary>
    /// idx picks the mark and city_idx the city. The mark takes the dot's position and rotation, is
    /// flipped 180 degrees about its local Y, and is nudged along its own z.
    /// </summary>
    public void SetCityTouchMark(int idx, bool visible, int city_idx) {
        city_touch_mark [idx].gameObject.SetActive (visible);
        if (visible) {
            city_touch_mark [idx].position = cities [city_idx].tr.position;

            SetSpriteRotation (city_touch_mark [idx], city_idx);
            city_touch_mark [idx].Translate (0, 0, -0.0026f, Space.Self);
        }
    }

    private void SetSpriteRotation(RectTransform a, int idx) {
        a.rotation = cities [idx].tr.rotation;
        a.Rotate (0, 180, 0, Space.Self);
    }

    /// <summary>
    /// type indexes both dot_material and dot_mesh, so the two arrays must line up.
    /// </summary>
    public void ChangeCitySymbol(int idx, int type) {
        cities [idx]._renderer.material = dot_material [type];
        cities [idx].mesh_filter.mesh = dot_mesh [type];
    }

    /// <summary>
    /// Restores the previous selection unless it equals current_selected_symbol, then gives the new
    /// one symbol type 3.
    /// </summary>
    public void ChangeSelectedCitySymbolColor(int current_selected_symbol, int selected_symbol) {
        if (_pmgr.PastSelectedIdx != current_selected_symbol && _pmgr.PastSelectedIdx >= 0) {
            RestoreColor (_pmgr.PastSelectedIdx);
        }
        ChangeCitySymbol (selected_symbol, 3);
    }

    /// <summary>
    /// Symbol priority: a branch, then an airport among the three owned by the user, then a hub,
    /// then common. The tint is applied afterwards, so a full city keeps its type but shows red.
    /// </summary>
    public void RestoreColor(int idx) {
        if (gl.UserCity [gl.CompanyIndex, idx].branch > 0) {
            ChangeCitySymbol (idx, CityDotPointer2D.Type.WithBranch);
        } else if (gl.AirportInfo [idx, 0].own == gl.UserIDNum [gl.CompanyIndex] || gl.AirportInfo [idx, 1].own == gl.UserIDNum [gl.CompanyIndex] || gl.AirportInfo [idx, 2].own == gl.UserIDNum [gl.CompanyIndex]) {
            ChangeCitySymbol (idx, CityDotPointer2D.Type.WithBase);
        } else if (gl.City [idx].hub > 0) {
            ChangeCitySymbol (idx, CityDotPointer2D.Type.Hub);
        } else {
            ChangeCitySymbol (idx, CityDotPointer2D.Type.Common);
        }
        // Tints red only when all three airports have no free slots.
        if (gl.AirportInfo [idx, 0].total_slot <= gl.AirportInfo [idx, 0].used_slot && gl.AirportInfo [idx, 1].total_slot <= gl.AirportInfo [idx, 1].used_slot && gl.AirportInfo [idx, 2].total_slot <= gl.AirportInfo [idx, 2].used_slot) {
            ChangeCitySymbolColor (idx, gl.Red);
        }
    }

    private void ChangeCitySymbolColor(int idx, Color color) {
        // Renderer.material gives this renderer its own material copy, so only this dot is tinted.
        // The next ChangeCitySymbol replaces the copy and removes the tint.
        cities [idx]._renderer.material.color = color;
    }

    public void UpdateAllCitySymbol() {
        if (gl == null) return;
        for (int a = 0; a < cities.Length; ++a) {
            RestoreColor(a);
        }
    }

    /// <summary>
    /// Only hides dots; a dot hidden here is not re-shown by any method in this class.
    /// </summary>
    public void UpdateNotExistCitySymbol() {
        for (int a = 0; a < cities.Length; ++a) {
            if (gl.City [a].exist == 0) {
                cities [a].gameObject.SetActive (false);
            }
        }
    }

    public void StartleCitySymbolAnimation(int idx) {
        // The scale is reset first so that a restarted animation begins from the base size. The
        // pulse then runs over four frames: +0.1, +0.2, +0.1, then base.
        cities [idx].tr.localScale = CITY_SCALE;
        StartCoroutine (StartleCitySymbol(cities[idx].tr));
    }

    private IEnumerator StartleCitySymbol(Transform city_transform) {
        city_transform.localScale = CITY_SCALE + new Vector3 (0.1f, 0.1f, 0.1f);
        yield return null;
        city_transform.localScale = CITY_SCALE + new Vector3 (0.2f, 0.2f, 0.2f);
        yield return null;
        city_transform.localScale = CITY_SCALE + new Vector3 (0.1f, 0.1f, 0.1f);
        yield return null;
        city_transform.localScale = CITY_SCALE;
    }

    /// <summary>
    /// Slot text is always 4 smaller than the size passed in. City names are 2 smaller except for
    /// Korean. For example, size 20 gives names at 18 (or 20) and slots at 16.
    /// </summary>
    public void ChangeCityLabelSize(int size) {
        int nameSize = size;
        int slotSize = size - 4;
        if (SceneLoader.gl.Language != (int)LANG.KOREAN) {
            nameSize -= 2;
        }
        // Applies to every pooled label, so InitCity must have created them first.
        for (int i = 0; i < labels.Length; ++i) {
            labels [i].cityName.fontSize = nameSize;
            for (int a = 0; a < labels[i].airportSlot.Length; ++a) {
                labels[i].airportSlot[a].fontSize = slotSize;
            }
        }
    }
}
