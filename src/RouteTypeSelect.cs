/*
 * Keeps a route-type panel over the selected city every frame and shows a notice bubble on it.
 * With MapType 0 the city's 3D position is projected through the main camera into canvas
 * coordinates; otherwise the 2D city position is scaled and lifted by the map scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouteTypeSelect : MonoBehaviour {
    
    public Button buttonPassenger;
    public Button buttonCargo;
    public Button buttonStopover;
    public Image imageStopover;
    public Sprite[] spriteStopover;
    public Text textRouteNotice;
    public RectTransform rectTrRouteNotice;
    public RectTransform rectTrCanvas;

    private RectTransform rect_tr;
    private Global gl;
    private Camera _camera;
    
    private int notice_type = -1;
    public int NoticeType { get { return notice_type; } }

    private void Awake() {
        rect_tr = GetComponent<RectTransform>();
        gl = SceneLoader.gl;
        _camera = Camera.main;
    }
    private void OnEnable() {
        updatePosition();
    }

    private void Update() {
        updatePosition();
    }
    
    private void updatePosition() {
        // A negative SelectedCity leaves the panel where it was.
        if (gl.SelectedCity < 0) {
            return;
        }
        if (gl.MapType == 0) {
            Vector3 city_position = SceneLoader.Mmgr.GetCityPosition(gl.SelectedCity);
            Vector2 pos;
            // When the camera's forward vector and the city position point the same way (positive
            // dot product), the panel is moved off-canvas to (-2000, -2000).
            if (Vector3.Dot(_camera.transform.forward, city_position) > 0) {
                pos = new Vector2(-2000f, -2000f);
            } else {
                Vector3 vp = _camera.WorldToViewportPoint(city_position);
                // Shifting the 0..1 viewport by 0.5 and scaling by the canvas size gives an offset
                // from the canvas center; vp.x 0.75 on a 1280-wide canvas gives 320.
                pos = new Vector2((vp.x - 0.5f) * rectTrCanvas.sizeDelta.x, (vp.y - 0.5f) * rectTrCanvas.sizeDelta.y);
                // The lift grows as the field of view narrows: fov 40 adds 5, fov 20 adds 10.
                pos.y += (200f / _camera.fieldOfView);
            }
            rect_tr.anchoredPosition = pos;
        } else {
            Vector2 pos = SceneLoader.Mmgr.GetCityPosition(gl.SelectedCity) * 1.125f; //화면 안 꽉차니까
            pos.y += 2.2f * g.map_mgr_2d.MapScale;
            rect_tr.anchoredPosition = pos;
        }
    }

    public void setNotice(int type, string notice) {
        notice_type = type;
        textRouteNotice.name = name;
        textRouteNotice.text = notice;
        rectTrRouteNotice.gameObject.SetActive(true);
        Vector2 size = rectTrRouteNotice.sizeDelta;
        // Makes the bubble 56 units wider than the text's preferred width.
        size.x = textRouteNotice.preferredWidth + 56;
        rectTrRouteNotice.sizeDelta = size;
    }

    public void clearNotice() {
        textRouteNotice.text = string.Empty;
        rectTrRouteNotice.gameObject.SetActive(false);
    }
}
