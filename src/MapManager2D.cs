/*
 * Drives a flat, horizontally wrapping 2D world map: touch panning, pinch and animated zooming,
 * city dot and label placement, and route lines drawn with Vectrosity. Setup must run first; it
 * wires the global game state and calls InitTouchVariables, which draws the map once, and InitCity
 * then builds the pooled dots and labels and the initial routes. Each frame Update handles
 * touches, which change map_center and map_scale, and then reselects the visible cities and
 * refreshes labels. Every position is kept in unscaled map units and converted with map_scale plus
 * map_center. Route line widths follow route_drawing_mode, which changes at zoom thresholds.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

public class MapManager2D : MonoBehaviour, ICameraManager, IMapManager
{
    /// <summary>
    /// Unscaled map size in canvas units. The literals 1280, 640 and 359.375 used below equal
    /// MAP_WIDTH, half of it and half of MAP_HEIGHT.
    /// </summary>
    public const float MAP_WIDTH = 1280f;
    public const float MAP_HEIGHT = 718.75f;
    public const float MAP_ORIGIN_X = -1.1074f;
    public const float MAP_ORIGIN_Y = -43.3032f;
    private Color USER_PASSENGER_COLOR = new Color(1f, 1f, 1f, 1f);
    private Color USER_CARGO_COLOR = new Color(1f, 1f, 0f, 1f);
    private Color OTHER_PASSENGER_COLOR = new Color(0.5f, 0.5f, 0.5f, 1f);
    private Color OTHER_CARGO_COLOR = new Color(0.5f, 0.5f, 0f, 1f);
    private const float USER_LINE_WIDTH = 0.3f, OTHER_LINE_WIDTH = 0.26f, TEMP_LINE_WIDTH = 0.4f;
    /// <summary>
    /// Cap on user plus other route segments built in InitOtherRoute; InitRoute lowers it to 2000
    /// on devices reporting under 520 MB of memory.
    /// </summary>
    private int LINE_TOTAL_MAX = 4000;
    private const int SEGMENT_NUM = 15;
    /// <summary>
    /// Size of the dot and label pools; CheckCitySymbol stops collecting visible cities at this
    /// count.
    /// </summary>
    private const int label_num = 136;
    /// <summary>
    /// Below this map_scale no labels are listed and the label and dot containers are hidden.
    /// </summary>
    private const float LabelShowTreshold = 6f;

    public Sprite[] spriteDots;
    public RectTransform[] city_touch_mark;
    public GameObject objUserRouteContainer, objOtherUserRouteContainer, objCityRouteContainer, objOtherCityRouteContainer;
    [HideInInspector]
    public CityDotPointer2D[] cities;
    [HideInInspector]
    public LabelPointer[] labels;
    public GameObject objCityContainer;
    public GameObject objLabelContainer;
    public RectTransform rectTrCanvas, rectTrWorldMap;
    public Camera _camera;
    public Material line_material;
    private PlanetManager _pmgr;

    /// <summary>
    /// City indices chosen by CheckCitySymbol as on screen, in the order the pool slots use them.
    /// </summary>
    private List<int> _indexList;

    private Global gl;
    private Transform tr;
    private VectorLine user_route, other_route, city_touch_route, other_city_touch_route, temp_make_route;

    private enum DRAW_LINE_MODE { DRAW_ALL_ROUTE, DRAW_SELECTED_CITY_ROUTE };
    private DRAW_LINE_MODE draw_line_mode;
    private enum LINE_CATEGORY { USER_ROUTE, OTHER_ROUTE, CITY_USER_ROUTE, CITY_OTHER_ROUTE, TEMP_MAKE_ROUTE };
    private enum MAKE_ROUTE_MODE { MAKE_NORMAL_ROUTE, MAKE_STOP_OVER_ROUTE };
    private MAKE_ROUTE_MODE make_route_mode;
    private int user_line_count = 0, other_line_count = 0;
    private Vector3 LABEL_SIZE;
    /// <summary>
    /// Screen-pixel touch positions; touch_vec is the last frame's pan delta and also carries the
    /// fling after release.
    /// </summary>
    private Vector2 touch_pos, prev_touch_pos, touch_start_pos, touch_vec;
    private float drag_threshold;
    private bool touch_end;
    /// <summary>
    /// Map offset in canvas units at the current scale, so a city at unscaled p sits at p *
    /// map_scale + map_center.
    /// </summary>
    private Vector2 map_center;
    private float map_scale, min_scale = 1f, max_scale = 32f;
    private float canvas2screen_ratio;
    private Vector2 view_size;
    private UnityEngine.EventSystems.PointerEventData pointer_event_data;
    private List<UnityEngine.EventSystems.RaycastResult> raycast_results;
    private float pre_map_scale, start_map_scale = 0;
    private bool is_map_moving = false, is_not_map_touch;
    private Vector3 CITY_SCALE = new Vector3(0.75f, 0.75f, 1.05f);
    /// <summary>
    /// route_drawing_mode 0 to 3 picks the line width multiplier 2.4, 1.4, 1.0 or 0.5; _labelCount
    /// above label_num means labels are hidden.
    /// </summary>
    private int _labelCount = 0, route_drawing_mode = 0;
    private struct city_symbol
    {
        public int type;
        public Color color;
    };
    /// <summary>
    /// Per-city sprite type and tint, indexed by city index for all 487 cities.
    /// </summary>
    private city_symbol[] city_symbols;

    private void InitTouchVariables()
    {
        // canvas2screen_ratio turns screen-pixel drags into canvas units; with a 1280-wide canvas
        // on a 2560-pixel screen it is 0.5, so a 100 px drag pans 50 units.
        view_size = rectTrCanvas.sizeDelta;
        canvas2screen_ratio = rectTrCanvas.sizeDelta.x / Screen.width;
        touch_vec = Vector2.zero;
        map_center = Vector2.zero;
        // The minimum scale makes the map at least fill the canvas height; a 720-high canvas gives
        // 720 / 718.75, about 1.0017.
        min_scale = Mathf.Max(1f, rectTrCanvas.sizeDelta.y / MAP_HEIGHT);
        map_scale = min_scale;
        // Tap-versus-drag distance is 1% of screen width, kept within 5 to 50 px, so a 1920 px
        // screen gives 19.2 px.
        drag_threshold = Mathf.Clamp(Screen.width * 0.01f, 5f, 50f);
        pointer_event_data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        raycast_results = new List<UnityEngine.EventSystems.RaycastResult>();
        is_map_moving = false;
        is_not_map_touch = false;
        DrawMap();
    }
    private void TouchBegan()
    {
        #region not except cases
        // Ignored while an animated move runs, and only a single finger's Began phase starts a map
        // touch.
        if (is_map_moving) { return; }
        if (Input.touchCount != 1) { return; }
        if (Input.GetTouch(0).phase != TouchPhase.Began) { return; }
        #endregion
        touch_end = false;
        raycast_results.Clear();
        pointer_event_data.position = Input.GetTouch(0).position;
        // UI raycast at the touch point; the hits are kept and reused by TouchEnded to pick a
        // tapped city.
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(pointer_event_data, raycast_results);
        // If any hit lies outside the Map2D layer the touch belongs to other UI, and the move and
        // end handlers then leave the map alone.
        is_not_map_touch = IsNotMapTouch();
        if (is_not_map_touch) { return; }
        touch_pos = Input.GetTouch(0).position;
        // touch_start_pos is kept for the tap distance test in TouchEnded; prev_touch_pos is the
        // base for the next pan delta.
        prev_touch_pos = touch_start_pos = touch_pos;
        if (g.game_main_vc != null)
        {
            g.game_main_vc.closeSubButtonGroup();
            g.game_main_vc.closeSubSlotButton();
        }
    }
    private void TouchMoved()
    {
        #region not except cases
        if (is_map_moving) { return; }
        if (Input.touchCount != 1) { return; }
        if (Input.GetTouch(0).phase != TouchPhase.Moved) { return; }
        #endregion
        touch_pos = Input.GetTouch(0).position;
        // For non-map touches the previous position still follows the finger so that no stored
        // delta builds up.
        if (is_not_map_touch) { prev_touch_pos = touch_pos; return; }
        touch_vec = touch_pos - prev_touch_pos;
        // During the tutorial panning is suppressed, but prev_touch_pos is still updated so that
        // the map does not jump later.
        if (touch_vec.sqrMagnitude > float.Epsilon && !gl.TutorialOn)
        {
            map_center += touch_vec * canvas2screen_ratio;
            DrawMap();
        }
        prev_touch_pos = touch_pos;
    }
    private void TouchEnded()
    {
        #region not except cases
        if (is_map_moving) { return; }
        if (Input.touchCount != 1) { return; }
        if (Input.GetTouch(0).phase != TouchPhase.Ended) { return; }
        #endregion
        touch_end = true;
        // The release position is read before the non-map check, but only map touches use it.
        Vector2 _touch_pos = Input.GetTouch(0).position;
        if (is_not_map_touch) { return; }
        // Skipped when the UI event system has a selected object.
        if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
        {
            float d = Vector2.Distance(touch_start_pos, _touch_pos);
            // A short tap with raycast hits, company index 0 and visible labels selects a city;
            // the dot's GameObject name is the city index, as set in SetCityLabel.
            if (d < drag_threshold && raycast_results.Count > 0 && gl.CompanyIndex == 0 && objLabelContainer.activeSelf)
            {
                int closest_idx = GetClosestRaycastResultIdx();
                if (closest_idx >= 0)
                {
                    int city_idx = int.Parse(raycast_results[closest_idx].gameObject.name);
                    _pmgr.TouchCity(city_idx);
                }
            }
            else if (d < drag_threshold * .8f)
            {
                if (gl.TutorialOn) { return; }
                CloseCityInfoShow();
            }
        }
    }
    private void MultiTouch()
    {
        #region not except cases
        if (is_map_moving) { return; }
        if (Input.touchCount != 2) { return; }
        #endregion
        // Two-finger pinch: the midpoint pans the map and the change in finger distance zooms it.
        Touch touch1 = Input.touches[0];
        Touch touch2 = Input.touches[1];
        touch_end = false;
        if (is_not_map_touch)
        {
            prev_touch_pos = (touch1.position + touch2.position) / 2;
            return;
        }
        Vector2 touch_pos = (touch1.position + touch2.position) / 2;
        // When a finger lands, the pinch midpoint and the starting scale are recorded so that the
        // end of the pinch can compare scales.
        if (touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
        {
            prev_touch_pos = (touch1.position + touch2.position) / 2;
            start_map_scale = map_scale;
        }

        if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
        {
            float now_distance = Vector2.Distance(touch1.position, touch2.position);
            float before_distance = Vector2.Distance(touch1.position - touch1.deltaPosition, touch2.position - touch2.deltaPosition);
            float distance_delta = now_distance - before_distance;
            // Zoom factor is the distance ratio raised to gl.ZoomSpeed; fingers going from 200 to
            // 220 px with speed 1 give 1.1, so scale 4 becomes 4.4.
            float delta = Mathf.Pow(now_distance / before_distance, gl.ZoomSpeed);
            if (Mathf.Abs(distance_delta) > float.Epsilon)
            {
                map_scale *= delta;
                // If the scale hit a limit, delta is reset to 1 so that the anchoring offset below
                // becomes zero and the map only pans.
                if (map_scale < min_scale || map_scale > max_scale) { delta = 1f; }
                map_scale = Mathf.Clamp(map_scale, min_scale, max_scale);
            }

            touch_vec = touch_pos - prev_touch_pos;
            if (touch_vec.sqrMagnitude > float.Epsilon)
            {
                map_center += touch_vec * canvas2screen_ratio;
                prev_touch_pos = touch_pos;
            }
            Vector2 center_offset;
            // Keeps the map point under the pinch midpoint fixed: new center = center + (center −
            // s)(delta − 1), with s the midpoint's offset from screen center in canvas units. With
            // center 0, s = 100 and delta 1.1, the center moves by −10.
            center_offset.x = (map_center.x - (touch_pos.x - Screen.width / 2f) * canvas2screen_ratio) * (delta - 1f);
            center_offset.y = (map_center.y - (touch_pos.y - Screen.height / 2f) * canvas2screen_ratio) * (delta - 1f);
            map_center += center_offset;
            DrawMap();
        }
        if (touch1.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Ended)
        {
            // The remaining finger becomes the pan base so that a following single-finger drag
            // starts without a jump.
            if (touch1.phase == TouchPhase.Ended)
            {
                prev_touch_pos = touch2.position;
            }
            else if (touch2.phase == TouchPhase.Ended)
            {
                prev_touch_pos = touch1.position;
            }
            if (start_map_scale > 0)
            {
                // Width modes change only when a threshold is crossed during this pinch. Zooming
                // in past 8 selects mode 2 and past 24 selects mode 3; zooming out to 4 or below
                // selects mode 0, and to 8 or below from mode 3 selects mode 1. The tests are
                // else-if chains, so one pinch from 6 to 30 ends in mode 2.
                if (start_map_scale < map_scale)
                {
                    if (start_map_scale < 8f && map_scale >= 8f && route_drawing_mode != 2)
                    {
                        route_drawing_mode = 2;
                        ReDrawWidth();
                    }
                    else if (start_map_scale < 24f && map_scale >= 24f && route_drawing_mode != 3)
                    {
                        route_drawing_mode = 3;
                        ReDrawWidth();
                    }
                }
                else
                {
                    if (start_map_scale > 4f && map_scale <= 4f && route_drawing_mode != 0)
                    {
                        route_drawing_mode = 0;
                        ReDrawWidth();
                    }
                    else if (start_map_scale > 8f && map_scale <= 8f && route_drawing_mode == 3)
                    {
                        route_drawing_mode = 1;
                        ReDrawWidth();
                    }
                }
            }
        }
    }

    private void DrawMap()
    {
        // Every change of map_scale or map_center passes through here to be clamped and applied to
        // the map transform.
        map_scale = Mathf.Clamp(map_scale, min_scale, max_scale);
        // Horizontal wrap: at scale 2 the limit is ±1920, so a center of −2000 jumps by 2560 to
        // 560 and shows the same view on the next copy of the map.
        if (map_center.x < -1280f * (map_scale - 0.5f)) { map_center.x += MAP_WIDTH * map_scale; }
        else if (map_center.x > MAP_WIDTH * (map_scale - 0.5f)) { map_center.x -= MAP_WIDTH * map_scale; }
        // The vertical margin is half the map height times the scale above minimum, so at
        // min_scale the map cannot move vertically.
        float map_center_marginh = 359.375f * (map_scale - min_scale);
        if (map_center.y < -map_center_marginh) { map_center.y = -map_center_marginh; }
        else if (map_center.y > map_center_marginh) { map_center.y = map_center_marginh; }
        rectTrWorldMap.localScale = Vector3.one * map_scale;
        rectTrWorldMap.anchoredPosition = map_center;
    }
    /// <summary>
    /// Returns the index of the City-tagged hit whose screen position is nearest the touch,
    /// compared by squared pixel distance, or −1 when no hit is City-tagged.
    /// </summary>
    private int GetClosestRaycastResultIdx()
    {
        int idx = -1;
        float closest_dist = float.MaxValue;
        for (int i = 0; i < raycast_results.Count; i++)
        {
            if (raycast_results[i].gameObject.CompareTag("City"))
            {
                Vector2 screen_pos = UnityEngine.RectTransformUtility.WorldToScreenPoint(_camera, raycast_results[i].gameObject.transform.position);
                float distance = Vector2.SqrMagnitude(pointer_event_data.position - screen_pos);
                if (distance < closest_dist)
                {
                    idx = i;
                    closest_dist = distance;
                }
            }
        }
        return idx;
    }
    /// <summary>
    /// True as soon as any non-null hit is on a layer other than Map2D; an empty hit list counts as
    /// a map touch.
    /// </summary>
    private bool IsNotMapTouch()
    {
        for (int i = 0; i < raycast_results.Count; i++)
        {
            if (raycast_results[i].gameObject != null)
            {
                if (raycast_results[i].gameObject.layer != LayerMask.NameToLayer("Map2D")) { return true; }
            }
        }
        return false;
    }
    public void SetIsMoving(bool is_moving) { is_map_moving = is_moving; }
    public bool GetIsMoving() { return is_map_moving; }

    public void SetCityLabel() { SetCityLabel(true); }
    /// <summary>
    /// Fills pool slot i with city _indexList[i]. With update_immediately_flag false, slots whose
    /// label name already matches their city are skipped, so a pan refreshes only the slots that
    /// changed.
    /// </summary>
    private void SetCityLabel(bool update_immediately_flag)
    {
        if (!objLabelContainer.activeSelf) { return; }
        for (int i = 0; i < _indexList.Count; i++)
        {
            int idx = _indexList[i];
            string name = idx.ToString();
            if (!update_immediately_flag && labels[i].name.Equals(name)) { continue; }
            labels[i].name = name;
            cities[i].gameObject.SetActive(true);
            cities[i].name = name;
            Vector2 pos = MarkCitySymbol(idx);
            // Chooses the wrapped copy of the city nearest the current view: if the position plus
            // the unscaled view offset falls beyond ±640, the label is shifted one map width the
            // other way.
            if (pos.x < 0f && pos.x + map_center.x / map_scale < -640f) { pos.x += MAP_WIDTH; }
            else if (pos.x >= 0f && pos.x + map_center.x / map_scale > 640f) { pos.x -= MAP_WIDTH; }
            cities[i].rectTr.anchoredPosition = pos;
            // The containers scale with the map, so 1/map_scale keeps dots and labels a constant
            // on-screen size.
            cities[i].rectTr.localScale = LABEL_SIZE * (1f / map_scale);
            labels[i].rectTr.anchoredPosition = pos;
            labels[i].rectTr.localScale = LABEL_SIZE * (1f / map_scale);
            cities[i].imageDot.sprite = spriteDots[city_symbols[idx].type];
            cities[i].imageDot.color = city_symbols[idx].color;
            // A promotion (any of the three user airports for company 0, or the other-user value
            // for company 1) turns the name green with a star prefix.
            if ((gl.CompanyIndex == 0 && (gl.UserAirport[idx, 0].promotion > 0 || gl.UserAirport[idx, 1].promotion > 0 || gl.UserAirport[idx, 2].promotion > 0))
                || (gl.CompanyIndex == 1 && gl.OtherUserPromotion[idx] > 0))
            {
                labels[i].cityName.color = gl.Green;
                labels[i].cityName.text = string.Format("★{0}", gl.City[idx].name);
            }
            else
            {
                labels[i].cityName.color = Color.white;
                labels[i].cityName.text = gl.City[idx].name;
            }

            // Each of the three airport lines shows used/owned slots plus pending requests, for
            // example used 3, owned 5, requested 2 gives "3/5  +2"; it shows only "+n" when
            // nothing is owned, and nothing otherwise.
            for (int j = 0; j < 3; j++)
            {
                if (gl.UserAirport[idx, j].owned_slot > 0)
                {
                    string request_slot = string.Empty;
                    if (gl.UserAirport[idx, j].request_slot > 0)
                    {
                        request_slot = string.Format("+{0}", gl.UserAirport[idx, j].request_slot);
                    }
                    labels[i].airportSlot[j].text = string.Format("{0}/{1}  {2}", gl.UserAirport[idx, j].used_slot, gl.UserAirport[idx, j].owned_slot, request_slot);
                }
                else if (gl.UserAirport[idx, j].owned_slot <= 0 && gl.UserAirport[idx, j].request_slot > 0)
                {
                    labels[i].airportSlot[j].text = string.Format("+{0}", gl.UserAirport[idx, j].request_slot);
                }
                else { labels[i].airportSlot[j].text = string.Empty; }
                // Slot lines are stacked under the city name, each one line height plus 4 units
                // lower, starting half the name's preferred width to the left.
                labels[i].airportSlot[j].rectTransform.anchoredPosition = new Vector2(-labels[i].cityName.preferredWidth / 2, -labels[i].cityName.preferredHeight - j * (labels[i].airportSlot[j].preferredHeight + 4));
            }
        }
        // Unused pool slots are hidden and renamed "Default", which no index string equals, so the
        // next partial refresh rewrites them.
        for (int i = _indexList.Count; i < labels.Length; i++)
        {
            cities[i].gameObject.SetActive(false);
            labels[i].name = "Default";
            labels[i].cityName.text = string.Empty;
            labels[i].airportSlot[0].text = string.Empty;
            labels[i].airportSlot[1].text = string.Empty;
            labels[i].airportSlot[2].text = string.Empty;
        }
    }

    //animation start
    public void ZoomOut()
    {
        // Zooms out to two thirds of the current scale, clamped. Duration is the scale change over
        // half the max scale: from 12 to about 8.0 the change is about 4, giving 0.25 s.
        if (map_scale <= min_scale) { return; }
        float desired_map_scale = map_scale * 0.667f;
        desired_map_scale = Mathf.Clamp(desired_map_scale, min_scale, max_scale);
        float duration = Mathf.Abs(desired_map_scale - map_scale) / (max_scale * 0.5f);
        StartCoroutine(Zoom_Coroutine(desired_map_scale, duration));
    }
    private IEnumerator Zoom_Coroutine(float desired_map_scale, float duration)
    {
        // Uses real time, so the animation ignores Time.timeScale; it runs 0.1 s past duration
        // with step held at 1 by InverseLerp, so the last frames land exactly on the target.
        float start_time = Time.realtimeSinceStartup;
        float start_map_scale = map_scale;
        while (Time.realtimeSinceStartup - start_time < duration + 0.1f)
        {
            float pre_map_scale = map_scale;
            float step = Mathf.InverseLerp(0f, duration, Time.realtimeSinceStartup - start_time);
            map_scale = Mathf.Lerp(start_map_scale, desired_map_scale, step);
            // The per-frame scale ratio shifts the center by (center + half canvas size / scale) ×
            // (ratio − 1) before DrawMap clamps and wraps it.
            float map_scale_delta = map_scale / pre_map_scale;
            Vector2 move_center;
            move_center.x = (map_center.x + rectTrCanvas.sizeDelta.x * 0.5f / map_scale) * (map_scale_delta - 1f);
            move_center.y = (map_center.y + rectTrCanvas.sizeDelta.y * 0.5f / map_scale) * (map_scale_delta - 1f);
            map_center += move_center;
            DrawMap();
            yield return null;
        }
        // Reapplies line widths for the current route_drawing_mode once the zoom ends.
        ReDrawWidth();
    }
    private IEnumerator MoveToCity_Coroutine(int city_idx, float desired_map_scale)
    {
        // is_map_moving blocks all touch handlers until the move finishes.
        is_map_moving = true;
        // The target center is the negated city position in unscaled units, compared with the
        // current center divided by scale.
        Vector2 desired_map_center = -MarkCitySymbol(city_idx);
        float delta = desired_map_center.x - map_center.x / map_scale;
        // Takes the shorter way around the wrap: with the target at −600 and the current unscaled
        // center at 500, delta is −1100 while delta + 1280 is 180, so the target becomes 680.
        if (Mathf.Abs(delta) > Mathf.Abs(delta + 1280f)) { desired_map_center.x += 1280f; }
        else if (Mathf.Abs(delta) > Mathf.Abs(delta - 1280f)) { desired_map_center.x -= 1280f; }
        // Duration combines travel and zoom: 320 unscaled units (0.5 s) plus a scale change from 4
        // to 20 (16/32 = 0.5 s) gives 1 s.
        float duration = Vector2.Distance(map_center / map_scale, desired_map_center) / 640f + Mathf.Abs(desired_map_scale - map_scale) / max_scale;
        // The target is converted to scaled canvas units only after the duration is computed from
        // unscaled distances.
        desired_map_center *= desired_map_scale;
        float start_time = Time.realtimeSinceStartup;
        Vector2 start_map_center = map_center;
        float start_map_scale = map_scale;
        while (Time.realtimeSinceStartup - start_time < duration + 0.1f)
        {
            float step = Mathf.InverseLerp(0f, duration, Time.realtimeSinceStartup - start_time);
            map_center = Vector2.Lerp(start_map_center, desired_map_center, step);
            map_scale = Mathf.Lerp(start_map_scale, desired_map_scale, step);
            DrawMap();
            yield return null;
        }
        // Widths are reapplied only when the scale changed by more than a tenth of the scale
        // range, which is 3.1 with the default limits.
        if (Mathf.Abs(desired_map_scale - start_map_scale) > (max_scale - min_scale) * 0.1f) { ReDrawWidth(); }
        is_map_moving = false;
    }
    //animation end

    public void MoveToCity(int city_idx, bool animate)
    {
        if (animate)
        {
            // Animated moves aim at scale 20, or 19 when already at 20, so the camera always
            // visibly zooms.
            float desired_map_scale = map_scale == 20f ? 19f : 20f;
            StartCoroutine(MoveToCity_Coroutine(city_idx, desired_map_scale));
        }
        else
        {
            // Without animation the map jumps to center the city at the current scale.
            Vector2 city_symbol = MarkCitySymbol(city_idx);
            map_center = -city_symbol * map_scale;
            DrawMap();
        }
    }
    private void CheckCitySymbol()
    {
        if (gl == null) { return; }

        // Runs when the scale changed since the last frame or while the map is moving. It relies
        // on pre_map_scale, which CheckMapScale updates after this call in Update.
        if (pre_map_scale != map_scale || isMapMoving())
        {
            _labelCount = 0;
            _indexList.Clear();
            // At low zoom, label_num + 1 is stored so that the label_num tests in CheckMapScale
            // and Update hide the labels.
            if (map_scale < LabelShowTreshold)
            {
                _labelCount = label_num + 1;
                return;
            }
            float[] x = new float[2];
            float y;
            bool is_game_playing = gl.IsGamePlaying;
            // Outside a game, only cities whose exist flag is 1 are shown.
            for (int i = 0; i < 487; i++)
            {
                if (!is_game_playing && gl.City[i].exist != 1) { continue; }
                Vector2 pos = MarkCitySymbol(i);
                x[0] = pos.x * map_scale + map_center.x;
                // x[1] is the city's wrapped copy one map width to the other side, so a city
                // visible only across the seam still gets a label.
                if (pos.x < 0f)
                {
                    x[1] = (pos.x + MAP_WIDTH) * map_scale + map_center.x;
                }
                else
                {
                    x[1] = (pos.x - MAP_WIDTH) * map_scale + map_center.x;
                }
                y = pos.y * map_scale + map_center.y;
                // A city counts as visible when it lies within ±55% of the canvas size from
                // center, which is 5% of the size beyond each edge, so labels appear just before
                // entering view.
                if (y > -rectTrCanvas.sizeDelta.y * 0.55f)
                {
                    if (y < rectTrCanvas.sizeDelta.y * 0.55f)
                    {
                        for (int j = 0; j < 2; j++)
                        {
                            if (x[j] > -rectTrCanvas.sizeDelta.x * 0.55f)
                            {
                                if (x[j] < rectTrCanvas.sizeDelta.x * 0.55f)
                                {
                                    ++_labelCount;
                                    _indexList.Add(i);
                                    break;
                                }
                            }
                        }
                    }
                }
                // Collection stops once the pool is full.
                if (_labelCount >= label_num) { break; }
            }
        }
    }

    /// <summary>
    /// Sets gl.IsZooming each frame from whether the scale changed, shows or hides the label and
    /// dot containers by the visible count, and fully refreshes labels after a scale change. Update
    /// calls it after CheckCitySymbol so the two share the same pre_map_scale.
    /// </summary>
    private void CheckMapScale()
    {
        if (pre_map_scale != map_scale)
        {
            if (gl != null) { gl.IsZooming = true; }
            if (_labelCount <= label_num && !objLabelContainer.activeSelf)
            {
                objLabelContainer.SetActive(true);
                objCityContainer.SetActive(true);
            }
            else if (_labelCount > label_num && objLabelContainer.activeSelf)
            {
                objLabelContainer.SetActive(false);
                objCityContainer.SetActive(false);
            }
            SetCityLabel();
        }
        else
        {
            if (gl != null) { gl.IsZooming = false; }
        }
        pre_map_scale = map_scale;
    }

    private bool isMapMoving()
    {
        // Movement means a pan or fling vector of at least 1 unit on either axis, or a running
        // animation.
        if (Mathf.Abs(touch_vec.x) >= 1f || Mathf.Abs(touch_vec.y) >= 1f || is_map_moving)
        {
            return true;
        }
        return false;
    }
    private void CloseCityInfoShow()
    {
        if (gl == null) { return; }
        if (gl.CityInfoOn)
        {
            _pmgr.OnTouchRouteInfoClear(0);
        }
    }
    public float MapScale { get { return map_scale; } }

    /// <summary>
    /// Must run before InitCity and the touch handlers: it registers this object with SceneLoader
    /// and g, and caches gl, which most methods read.
    /// </summary>
    public void Setup(PlanetManager _pmgr)
    {
        SceneLoader.Mmgr = this;
        SceneLoader.Cmgr = this;
        g.map_mgr_2d = this;
        this._pmgr = _pmgr;

        gl = g.gl;
        tr = transform;

        // All 487 city symbols start as a plain white common dot until RestoreColorValue or
        // UpdateAllCitySymbol sets them.
        city_symbols = new city_symbol[487];
        for (int i = 0; i < city_symbols.Length; i++)
        {
            city_symbols[i].type = CityDotPointer2D.Type.Common;
            city_symbols[i].color = Color.white;
        }
        InitTouchVariables();
        _indexList = new List<int>();
        LABEL_SIZE = Vector3.one;
    }
    private void Update()
    {
        // During the tutorial before step 13 the map takes no input and does no label work.
        if (g.gl.TutorialOn && g.gl.TutorialIdx < 13) { return; }
        // Each handler checks its own touch phase, so at most the matching ones act in a frame;
        // label selection follows the position changes.
        TouchBegan();
        TouchMoved();
        TouchEnded();
        MultiTouch();
        CheckCitySymbol();
        CheckMapScale();

        if (isMapMoving())
        {
            // Fling after release: the last drag vector shrinks to 85% each frame and keeps
            // panning until its squared length reaches 1, for example 20, 17, 14.45 and so on.
            if (!is_map_moving && touch_end && touch_vec.sqrMagnitude > 1f)
            {
                touch_vec *= .85f;
                map_center += touch_vec * canvas2screen_ratio;
                DrawMap();
            }
            if (_labelCount <= label_num && !objLabelContainer.activeSelf)
            {
                objLabelContainer.SetActive(true);
                objCityContainer.SetActive(true);
            }
            else if (_labelCount > label_num && objLabelContainer.activeSelf)
            {
                objLabelContainer.SetActive(false);
                objCityContainer.SetActive(false);
            }
            // While zooming, CheckMapScale has already done a full refresh, so the partial refresh
            // runs only for pure pans.
            if (gl != null && !gl.IsZooming) { SetCityLabel(false); }
        }
    }

    public void ChangeEarthSetting(int option0)
    {
    }
    public void InitCity()
    {
        GameObject cityPrefab = Resources.Load<GameObject>("Prefabs/GameMain/dot2D");
        GameObject labelPrefab = Resources.Load<GameObject>("Prefabs/GameMain/Text2D");
        // On devices under 520 MB the label prefab's outlines are turned off before instantiation,
        // so every pooled copy inherits that.
        if (SystemInfo.systemMemorySize < 520)
        {
            LabelPointer _lp = labelPrefab.GetComponent<LabelPointer>();
            _lp.cityName.GetComponent<Outline>().enabled = false;
            for (int j = 0; j < _lp.airportSlot.Length; j++)
            {
                _lp.airportSlot[j].GetComponent<Outline>().enabled = false;
            }
        }
        // Pools are sized to label_num; SetCityLabel and CheckCitySymbol depend on this size.
        cities = new CityDotPointer2D[label_num];
        labels = new LabelPointer[label_num];
        for (int i = 0; i < labels.Length; ++i)
        {
            GameObject _label = Instantiate(labelPrefab);
            labels[i] = _label.GetComponent<LabelPointer>();
            labels[i].rectTr.SetParent(objLabelContainer.transform, false);
        }
        // Called after the label loop because it sets fonts on every pooled label.
        ChangeCityLabelSize(gl.CityLabelSize);
        for (int i = 0; i < cities.Length; i++)
        {
            GameObject _city = Instantiate(cityPrefab);
            cities[i] = _city.GetComponent<CityDotPointer2D>();
            cities[i].rectTr.SetParent(objCityContainer.transform, false);
        }
        // Outside a game play session, symbols, camera position and routes are left unset.
        if (gl.IsGamePlaying)
        {
            UpdateAllCitySymbol();
            MoveToCity(gl.MainCity[0], false);
            InitRoute();
        }
    }
    /// <summary>
    /// Returns the city's unscaled map position, or zero when no global state is set.
    /// </summary>
    private Vector2 MarkCitySymbol(int idx)
    {
        Vector2 pos;
        if (gl != null)
        {
            pos.x = gl.City[idx].position[0];
            pos.y = gl.City[idx].position[1];
        }
        else { pos = Vector2.zero; }
        return pos;
    }

    private void InitRoute()
    {
        // The lowered cap applies to the other-route scan in InitOtherRoute.
        if (UnityEngine.SystemInfo.systemMemorySize < 520) { LINE_TOTAL_MAX = 2000; }
        if (gl != null)
        {
            // A ShowCargoRoute value of 2 or more draws no route lines.
            if (gl.ShowCargoRoute >= 2) { return; }
            Color _draw_color = Color.black;
            if (gl.ShowCargoRoute == GameConstants.Passenger) { _draw_color = USER_PASSENGER_COLOR; }
            else if (gl.ShowCargoRoute == GameConstants.Cargo) { _draw_color = USER_CARGO_COLOR; }

            List<Vector2> route_points = new List<Vector2>();
            // At most the first 2000 routes are scanned; only those of the shown classification
            // with cs other than 1 are drawn.
            int num = Mathf.Min(gl.RouteNum[gl.CompanyIndex], 2000);
            user_line_count = 0;
            for (int i = 0; i < num; i++)
            {
                if (gl.Route[gl.CompanyIndex, i].classify == gl.ShowCargoRoute && gl.Route[gl.CompanyIndex, i].cs != 1)
                {
                    AddRoutePoints(route_points, gl.Route[gl.CompanyIndex, i].city[0], gl.Route[gl.CompanyIndex, i].city[1]);
                    user_line_count++;
                }
            }
            // All matching routes are merged into one discrete VectorLine, two to six points per
            // route from AddRoutePoints.
            if (user_line_count > 0) { InitLine(out user_route, LINE_CATEGORY.USER_ROUTE, route_points.ToArray(), _draw_color); }

            if (gl.ShowOtherRoute || _pmgr.StartAirportIdx >= 0)
            {
                InitOtherRoute();
            }
        }
        // The lines are already parented under this map's containers, so the shared Vectrosity
        // canvas object is destroyed here.
        Object.Destroy(VectorLine.canvas.gameObject);
        SetVisibleLine();
    }
    private void InitOtherRoute()
    {
        if (gl.ShowCargoRoute == 2) { return; }
        Color _draw_color = Color.black;
        if (gl.ShowCargoRoute == GameConstants.Passenger) { _draw_color = OTHER_PASSENGER_COLOR; }
        else if (gl.ShowCargoRoute == GameConstants.Cargo) { _draw_color = OTHER_CARGO_COLOR; }
        List<Vector2> route_points = new List<Vector2>();
        other_line_count = 0;
        // Scans each unordered city pair once (i < j) in RouteSum, 118,341 pairs for 487 cities,
        // and stops when user plus other segments reach LINE_TOTAL_MAX.
        for (int i = 0; i < 486; i++)
        {
            for (int j = i + 1; j < 487; j++)
            {
                if (gl.RouteSum[gl.CompanyIndex, i, j].company_num[gl.ShowCargoRoute] > 0)
                {
                    AddRoutePoints(route_points, i, j);
                    other_line_count++;
                }
                if (other_line_count + user_line_count >= LINE_TOTAL_MAX) { break; }
            }
            if (other_line_count + user_line_count >= LINE_TOTAL_MAX) { break; }
        }
        if (other_line_count > 0) { InitLine(out other_route, LINE_CATEGORY.OTHER_ROUTE, route_points.ToArray(), _draw_color); }
    }
    private void InitLine(out VectorLine line, LINE_CATEGORY line_category, Vector2[] points, Color line_color)
    {
        float width;
        // The base width depends on the category and is then multiplied by the mode factor; a user
        // route in mode 0 is 0.3 × 2.4 = 0.72. The table must match ReDrawWidth.
        if (line_category == LINE_CATEGORY.TEMP_MAKE_ROUTE) { width = TEMP_LINE_WIDTH; }
        else if (line_category == LINE_CATEGORY.USER_ROUTE || line_category == LINE_CATEGORY.CITY_USER_ROUTE) { width = USER_LINE_WIDTH; }
        else { width = OTHER_LINE_WIDTH; }
        float width_scale;
        if (route_drawing_mode == 0) { width_scale = 2.4f; }
        else if (route_drawing_mode == 1) { width_scale = 1.4f; }
        else if (route_drawing_mode == 2) { width_scale = 1.0f; }
        else { width_scale = 0.5f; }
        width *= width_scale;
        // LineType.Discrete draws each consecutive pair of points as a separate segment, which is
        // why AddRoutePoints always adds points in pairs.
        line = new VectorLine(line_category.ToString(), new List<Vector2>(points), null, width, LineType.Discrete);
        line.layer = LayerMask.NameToLayer("Map2D");
        line.material = line_material;
        line.SetColor(line_color);
        line.Draw();
        switch (line_category)
        {
            case LINE_CATEGORY.USER_ROUTE:
                line.rectTransform.SetParent(objUserRouteContainer.transform, false);
                break;
            case LINE_CATEGORY.OTHER_ROUTE:
                line.rectTransform.SetParent(objOtherUserRouteContainer.transform, false);
                break;
            case LINE_CATEGORY.CITY_USER_ROUTE:
                line.rectTransform.SetParent(objCityRouteContainer.transform, false);
                break;
            case LINE_CATEGORY.CITY_OTHER_ROUTE:
                line.rectTransform.SetParent(objOtherCityRouteContainer.transform, false);
                break;
            // Temporary route lines go to the city route container.
            default:
                line.rectTransform.SetParent(objCityRouteContainer.transform, false);
                break;
        }
    }
    private void AddRoutePoints(List<Vector2> route_points, int city0, int city1)
    {
        Vector2 c0 = MarkCitySymbol(city0), c1 = MarkCitySymbol(city1);
        // If the cities are more than π apart in location[0] (radians), the eastern end is moved
        // one map width west so the segment crosses the seam the short way.
        if (gl.City[city0].location[0] < gl.City[city1].location[0])
        {
            float longitude_diff = gl.City[city1].location[0] - gl.City[city0].location[0];
            if (longitude_diff > Mathf.PI) { c1.x -= MAP_WIDTH; }
        }
        else
        {
            float longitude_diff = gl.City[city0].location[0] - gl.City[city1].location[0];
            if (longitude_diff > Mathf.PI) { c0.x -= MAP_WIDTH; }
        }
        route_points.Add(c0);
        route_points.Add(c1);
        // Adds shifted copies so the route shows on both sides of the seam: c0.x = −600 and c1.x =
        // −500 add the pair at 680 and 780, and since both are negative no westward copy is added.
        if (Mathf.Min(c0.x, c1.x) < 0f)
        {
            Vector2 _c0 = c0, _c1 = c1;
            _c0.x += MAP_WIDTH; _c1.x += MAP_WIDTH;
            route_points.Add(_c0);
            route_points.Add(_c1);
        }
        if (Mathf.Max(c0.x, c1.x) >= 0f)
        {
            Vector2 _c0 = c0, _c1 = c1;
            _c0.x -= MAP_WIDTH; _c1.x -= MAP_WIDTH;
            route_points.Add(_c0);
            route_points.Add(_c1);
        }
    }
    public void SetVisibleLine()
    {
        if (gl == null) { return; }
        // In all-route mode the other-user lines are built when needed or destroyed to match the
        // ShowOtherRoute and start-airport state; in selected-city mode only the container
        // visibility changes.
        switch (draw_line_mode)
        {
            case DRAW_LINE_MODE.DRAW_ALL_ROUTE:
                {
                    if (gl.ShowOtherRoute || _pmgr.StartAirportIdx >= 0)
                    {
                        if (other_route == null) { InitOtherRoute(); }
                        objOtherUserRouteContainer.SetActive(true);
                    }
                    else
                    {
                        if (other_route != null)
                        {
                            VectorLine.Destroy(ref other_route);
                            other_route = null;
                            other_line_count = 0;
                        }
                        objOtherUserRouteContainer.SetActive(false);
                    }
                    Object.Destroy(VectorLine.canvas.gameObject);
                    break;
                }
            case DRAW_LINE_MODE.DRAW_SELECTED_CITY_ROUTE:
                {
                    if (gl.ShowOtherRoute || _pmgr.StartAirportIdx >= 0)
                    {
                        objOtherCityRouteContainer.SetActive(true);
                    }
                    else
                    {
                        objOtherCityRouteContainer.SetActive(false);
                    }
                    break;
                }
            default:
                break;
        }
    }

    public void ReDrawLine()
    {
        // Rebuilds the user, other and city route lines; the temporary route line is kept.
        VectorLine.Destroy(ref user_route);
        user_route = null;
        VectorLine.Destroy(ref other_route);
        other_route = null;
        VectorLine.Destroy(ref city_touch_route);
        city_touch_route = null;
        VectorLine.Destroy(ref other_city_touch_route);
        other_city_touch_route = null;
        user_line_count = 0;
        other_line_count = 0;
        InitRoute();
        // Reshows the selected city's routes: the selected city when no start is chosen, otherwise
        // the start or end city depending on make_route_mode.
        if (draw_line_mode == DRAW_LINE_MODE.DRAW_SELECTED_CITY_ROUTE)
        {
            if (_pmgr.StartRoute == -1) { ShowCityRoute(gl.SelectedCity); }
            else if (make_route_mode == MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE) { ShowCityRoute(_pmgr.StartRoute); }
            else { ShowCityRoute(_pmgr.EndRoute); }
        }
    }
    public void ReDrawWidth()
    {
        float width_scale;
        // Same mode-to-multiplier table as InitLine; existing lines are widened in place without
        // rebuilding their points.
        if (route_drawing_mode == 0) { width_scale = 2.4f; }
        else if (route_drawing_mode == 1) { width_scale = 1.4f; }
        else if (route_drawing_mode == 2) { width_scale = 1.0f; }
        else { width_scale = 0.5f; }
        if (user_route != null)
        {
            user_route.SetWidth(USER_LINE_WIDTH * width_scale);
            user_route.Draw();
        }
        if (other_route != null)
        {
            other_route.SetWidth(OTHER_LINE_WIDTH * width_scale);
            other_route.Draw();
        }
        if (city_touch_route != null)
        {
            city_touch_route.SetWidth(USER_LINE_WIDTH * width_scale);
            city_touch_route.Draw();
        }
        if (other_city_touch_route != null)
        {
            other_city_touch_route.SetWidth(OTHER_LINE_WIDTH * width_scale);
            other_city_touch_route.Draw();
        }
        if (temp_make_route != null)
        {
            temp_make_route.SetWidth(TEMP_LINE_WIDTH * width_scale);
            temp_make_route.Draw();
        }
    }

    public Vector3 GetCityPosition(int idx)
    {
        Vector2 c = MarkCitySymbol(idx);
        // Converts to canvas position and wraps x into ±half the scaled map width, so the nearest
        // copy of the city is returned; z is 0.
        c *= map_scale;
        c += map_center;
        if (c.x < -1280f * map_scale * .5f) { c.x += MAP_WIDTH * map_scale; }
        else if (c.x > MAP_WIDTH * map_scale * .5f) { c.x -= MAP_WIDTH * map_scale; }
        return c;
    }

    public void ShowTempRouteLine(bool visible)
    {
        VectorLine.Destroy(ref temp_make_route);
        temp_make_route = null;
        if (visible)
        {
            List<Vector2> route_points = new List<Vector2>();
            // Yellow preview from the start city to the end city, rebuilt on each call.
            AddRoutePoints(route_points, _pmgr.StartRoute, _pmgr.EndRoute);
            InitLine(out temp_make_route, LINE_CATEGORY.TEMP_MAKE_ROUTE, route_points.ToArray(), new Color(1f, 1f, 0f, 1f));
        }
        Object.Destroy(VectorLine.canvas.gameObject);
    }
    public void ShowStopOverTempRouteLine(bool visible)
    {
        VectorLine.Destroy(ref temp_make_route);
        temp_make_route = null;
        // The start-to-end leg is always drawn; the leg from the end city to the stop-over city is
        // added only when visible.
        List<Vector2> route_points = new List<Vector2>();
        AddRoutePoints(route_points, _pmgr.StartRoute, _pmgr.EndRoute);
        if (visible)
        {
            AddRoutePoints(route_points, _pmgr.EndRoute, _pmgr.SoRoute);
        }
        InitLine(out temp_make_route, LINE_CATEGORY.TEMP_MAKE_ROUTE, route_points.ToArray(), new Color(1f, 1f, 0f, 1f));
        Object.Destroy(VectorLine.canvas.gameObject);
    }
    public void AddUserRouteLine(List<int> route_ary_idx)
    {
        if (gl == null || route_ary_idx == null || route_ary_idx.Count <= 0) { return; }
        // A rebuild happens only when the first new route matches the shown cargo or passenger
        // classification.
        if (gl.Route[gl.CompanyIndex, route_ary_idx[0]].classify != gl.ShowCargoRoute) { return; }
        VectorLine.Destroy(ref temp_make_route);
        temp_make_route = null;
        ReDrawLine();
    }

    public void ShowCityRoute(int idx)
    {
        if (gl == null) { return; }
        // Hides the all-route containers and rebuilds only the lines touching city idx.
        draw_line_mode = DRAW_LINE_MODE.DRAW_SELECTED_CITY_ROUTE;
        objUserRouteContainer.SetActive(false);
        objOtherUserRouteContainer.SetActive(false);
        if (gl.ShowOtherRoute || _pmgr.StartAirportIdx >= 0)
        {
            objOtherCityRouteContainer.SetActive(true);
        }
        else
        {
            objOtherCityRouteContainer.SetActive(false);
        }
        VectorLine.Destroy(ref city_touch_route);
        city_touch_route = null;
        VectorLine.Destroy(ref other_city_touch_route);
        other_city_touch_route = null;
        if (gl.ShowCargoRoute >= 2) { return; }

        Color _draw_color = Color.black;
        if (gl.ShowCargoRoute == GameConstants.Passenger) { _draw_color = USER_PASSENGER_COLOR; }
        else if (gl.ShowCargoRoute == GameConstants.Cargo) { _draw_color = USER_CARGO_COLOR; }
        int _touch_line_count = 0;
        List<Vector2> route_points = new List<Vector2>();
        for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++)
        {
            if (gl.Route[gl.CompanyIndex, i].city[0] != idx && gl.Route[gl.CompanyIndex, i].city[1] != idx) { continue; }
            if (gl.Route[gl.CompanyIndex, i].classify == gl.ShowCargoRoute && gl.Route[gl.CompanyIndex, i].cs != 1)
            {
                AddRoutePoints(route_points, gl.Route[gl.CompanyIndex, i].city[0], gl.Route[gl.CompanyIndex, i].city[1]);
                _touch_line_count++;
            }
        }
        if (_touch_line_count > 0) { InitLine(out city_touch_route, LINE_CATEGORY.CITY_USER_ROUTE, route_points.ToArray(), _draw_color); }

        _draw_color = Color.black;
        if (gl.ShowCargoRoute == GameConstants.Passenger) { _draw_color = OTHER_PASSENGER_COLOR; }
        else if (gl.ShowCargoRoute == GameConstants.Cargo) { _draw_color = OTHER_CARGO_COLOR; }
        _touch_line_count = 0;
        route_points.Clear();
        // RouteSum is read only with the smaller index first, so cities above idx use [idx, i] and
        // cities below use [i, idx].
        for (int i = idx + 1; i < 487; i++)
        {
            if (gl.RouteSum[gl.CompanyIndex, idx, i].company_num[gl.ShowCargoRoute] > 0)
            {
                AddRoutePoints(route_points, idx, i);
                _touch_line_count++;
            }
        }
        for (int i = idx - 1; i >= 0; --i)
        {
            if (gl.RouteSum[gl.CompanyIndex, i, idx].company_num[gl.ShowCargoRoute] > 0)
            {
                AddRoutePoints(route_points, idx, i);
                _touch_line_count++;
            }
        }
        if (_touch_line_count > 0) { InitLine(out other_city_touch_route, LINE_CATEGORY.CITY_OTHER_ROUTE, route_points.ToArray(), _draw_color); }
        Object.Destroy(VectorLine.canvas.gameObject);
    }

    public void ClearCityRoute()
    {
        if (gl == null) { return; }
        draw_line_mode = DRAW_LINE_MODE.DRAW_ALL_ROUTE;
        // Resets every selection and route-making index to −1, removes the temporary and city
        // lines, hides the touch marks and returns to all-route display.
        gl.SelectedCity = -1;
        _pmgr.StartRoute = -1;
        _pmgr.StartAirportIdx = -1;
        _pmgr.EndRoute = -1;
        _pmgr.EndAirportIdx = -1;
        _pmgr.SoRoute = -1;
        _pmgr.SoAirportIdx = -1;
        VectorLine.Destroy(ref city_touch_route);
        city_touch_route = null;
        VectorLine.Destroy(ref other_city_touch_route);
        other_city_touch_route = null;
        VectorLine.Destroy(ref temp_make_route);
        temp_make_route = null;
        for (int i = 0; i < city_touch_mark.Length; i++)
        {
            city_touch_mark[i].gameObject.SetActive(false);
        }
        SetVisibleLine();
        objUserRouteContainer.SetActive(true);
    }
    public void SetCityTouchMark(int idx, bool visible, int city_idx)
    {
        // Marks come in groups of three: idx picks the mark within a group and i picks the group.
        // Group 1 is placed one map width across the seam so the mark shows on the wrapped copy.
        for (int i = 0; i < city_touch_mark.Length / 3; i++)        //To handle cross boundary on the map.
        {
            int _idx = idx + (i * 3);
            city_touch_mark[_idx].gameObject.SetActive(visible);
            if (visible)
            {
                Vector2 c = MarkCitySymbol(city_idx);
                if (i == 1)
                {
                    if (c.x < 0f) { c.x += MAP_WIDTH; }
                    else { c.x -= MAP_WIDTH; }
                }
                city_touch_mark[_idx].anchoredPosition = c;
            }
        }
    }
    public void ChangeCitySymbol(int idx, int type)
    {
        city_symbols[idx].type = type;
        SetCityLabel();
    }
    public void ChangeSelectedCitySymbolColor(int current_selected_symbol, int selected_symbol)
    {
        // The previously selected city returns to its normal symbol unless it is the one now
        // selected.
        if (_pmgr.PastSelectedIdx != current_selected_symbol && _pmgr.PastSelectedIdx >= 0)
        {
            RestoreColorValue(_pmgr.PastSelectedIdx);
        }
        city_symbols[selected_symbol].type = CityDotPointer2D.Type.Selected;
        SetCityLabel();
    }
    public void RestoreColor(int idx)
    {
        RestoreColorValue(idx);
        SetCityLabel();
    }
    private void RestoreColorValue(int idx)
    {
        // Symbol priority is branch, then a base owned by the current user at any of the three
        // airports, then hub, then common.
        if (gl.UserCity[gl.CompanyIndex, idx].branch > 0) { city_symbols[idx].type = CityDotPointer2D.Type.WithBranch; }
        else if (gl.AirportInfo[idx, 0].own == gl.UserIDNum[gl.CompanyIndex] || gl.AirportInfo[idx, 1].own == gl.UserIDNum[gl.CompanyIndex] || gl.AirportInfo[idx, 2].own == gl.UserIDNum[gl.CompanyIndex]) { city_symbols[idx].type = CityDotPointer2D.Type.WithBase; }
        else if (gl.City[idx].hub > 0) { city_symbols[idx].type = CityDotPointer2D.Type.Hub; }
        else { city_symbols[idx].type = CityDotPointer2D.Type.Common; }
        // Red is set only when all three airports' slots are fully used. Otherwise the color is
        // white.
        if (gl.AirportInfo[idx, 0].total_slot <= gl.AirportInfo[idx, 0].used_slot && gl.AirportInfo[idx, 1].total_slot <= gl.AirportInfo[idx, 1].used_slot && gl.AirportInfo[idx, 2].total_slot <= gl.AirportInfo[idx, 2].used_slot)
        {
            city_symbols[idx].color = gl.Red;
        }
        else
        {
            city_symbols[idx].color = Color.white;
        }
    }

    public void UpdateAllCitySymbol()
    {
        if (gl == null) { return; }
        for (int i = 0; i < 487; i++)
        {
            RestoreColorValue(i);
        }
        SetCityLabel();
    }

    public void UpdateNotExistCitySymbol()
    {
    }
    /// <summary>
    /// Only cities currently in a pool slot animate: the dot grows to 1.5× in 0.2 s and yoyos back,
    /// 0.4 s in all, after any running tween is stopped.
    /// </summary>
    public void StartleCitySymbolAnimation(int idx)
    {
        for (int i = 0; i < _indexList.Count; i++)
        {
            if (idx == _indexList[i])
            {
                cities[i].rectTrDot.DOKill(false);
                cities[i].rectTrDot.localScale = Vector3.one;
                cities[i].rectTrDot.DOScale(Vector3.one * 1.5f, 0.2f).
                    SetLoops(2, LoopType.Yoyo).
                    SetEase(Ease.OutSine);
                break;
            }
        }
    }
    public void ChangeCityLabelSize(int size)
    {
        // Name font is size + 5, or size + 3 for languages other than English, German and Spanish;
        // slot font is size + 1. For example, size 10 gives 15 (or 13) and 11.
        int tmp_size = size + 5;
        int tmp_size_1 = (size - 4) + 5;
        if (gl.Language != (int)LANG.ENGLISH && gl.Language != (int)LANG.GERMAN && gl.Language != (int)LANG.SPANISH) { tmp_size -= 2; }
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].cityName.fontSize = tmp_size;
            for (int j = 0; j < labels[i].airportSlot.Length; j++)
            {
                labels[i].airportSlot[j].fontSize = tmp_size_1;
            }
        }
    }

    //lng_lat2(radian) => x or y of world_map_tex(1280x718.75)  
    public static Vector2 LngLat2Position(float longitude, float latitude)
    {
        Vector2 pos;
        // x is linear in longitude, one full turn spanning MAP_WIDTH, so π/2 gives 320 plus
        // MAP_ORIGIN_X.
        pos.x = ((MAP_WIDTH * longitude / (2f * Mathf.PI)) + MAP_ORIGIN_X);
        float sin = Mathf.Sin(latitude);
        // Mercator latitude with sin clamped to ±0.9999 keeps the logarithm finite at the poles;
        // latitude 0 gives y = MAP_ORIGIN_Y.
        sin = Mathf.Min(Mathf.Max(sin, -0.9999f), 0.9999f);
        pos.y = ((MAP_WIDTH * Mathf.Log((1f + sin) / (1f - sin)) / (4f * Mathf.PI)) + MAP_ORIGIN_Y);
        return pos;
    }
}
