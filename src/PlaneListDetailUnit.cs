/////////////////////////////////////////////////////////////////////////////////////////
/// PlaneListDetailUnit.cs
/// 비행기 목록 세부 보기용 셀 객체 클래스
/////////////////////////////////////////////////////////////////////////////////////////
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A single row of the plane list; it reads everything from the shared game state and from the
/// PlaneListDetail that set up the scroll view.
/// </summary>
public class PlaneListDetailUnit : ScrollViewUnit
{
    public Image imageStopOver;                 ///< 기경유지 표시 이미지
    public Text textModel;                      ///< 비행기 모델명
    public Text textRoute;                      ///< 운항 노선
    public Text textPayload;                    ///< 페이로드
    public Text textRange;                      ///< 항속거리
    public Text textLife;                       ///< 남은 사용시간
    public Text textValue;                      ///< 가치
    public Text textSatisfaction;               ///< 만족도
    private PlaneListDetail plane_list_detail_vc;

    private Global gl;

    /////////////////////////////////////////////////////////////////////////////////////////
    /// Public methods
    /////////////////////////////////////////////////////////////////////////////////////////
    #region Public methods
    /// <summary>
    /// 생성자
    /// </summary>
    public PlaneListDetailUnit()
    {
    }

    /// <summary>
    /// Must run before UpdateUnit, which uses the game state and controller set here on every call;
    /// a controller that is not a PlaneListDetail leaves the field null.
    /// </summary>
    public override void Init(MonoBehaviour _unit_controller)
    {
        base.Init(_unit_controller);
        gl = SceneLoader.gl;
        plane_list_detail_vc = _unit_controller as PlaneListDetail;
    }

    public override void UpdateUnit(int _main_idx)
    {
        // main_idx is a list position; planeArray turns it into the plane index used for every
        // field below.
        main_idx = _main_idx;
        int item_order_idx = plane_list_detail_vc.planeArray[main_idx];
        textRoute.fontSize = plane_list_detail_vc.font_size;
        textModel.text = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, item_order_idx].model].name;

        // The stop-over mark is hidden first and shown again only for a route whose stop_over is
        // above 0.
        imageStopOver.color = new Color(255f, 255f, 255f, 0f);
        // Ordered planes show no life or satisfaction; planes for sale, unassigned or on a route
        // show both.
        if (gl.Plane[gl.CompanyIndex, item_order_idx].order_status > 0) {
            textRoute.color = gl.Gray;
            textRoute.text = plane_list_detail_vc.lang_mgr.getString("ordered");
            textLife.text = string.Empty;
            textSatisfaction.text = string.Empty;
        } else {
            if (gl.Plane[gl.CompanyIndex, item_order_idx].order_status < 0) {
                textRoute.color = gl.Cyan;
                textRoute.text = plane_list_detail_vc.lang_mgr.getString("on_sale");
            } else if (gl.Plane[gl.CompanyIndex, item_order_idx].route_idx == -1) {
                textRoute.color = gl.Red;
                textRoute.text = plane_list_detail_vc.lang_mgr.getString("unused_plane");
            } else {
                textRoute.color = gl.Gray;
                textRoute.text = gl.City[gl.Route[gl.CompanyIndex, gl.getRouteArrayIndex(gl.Plane[gl.CompanyIndex, item_order_idx].route_idx)].city[0]].name + " - " + gl.City[gl.Route[gl.CompanyIndex, gl.getRouteArrayIndex(gl.Plane[gl.CompanyIndex, item_order_idx].route_idx)].city[1]].name;
                if (gl.Route[gl.CompanyIndex, gl.getRouteArrayIndex(gl.Plane[gl.CompanyIndex, item_order_idx].route_idx)].stop_over > 0) {
                    imageStopOver.color = new Color(255f, 255f, 255f, 255f);
                }
            }

            // Lifetime is shown divided by 10, truncated toward zero, and zero or negative values
            // are red. Example: 125 shows 12m.
            if (gl.Plane[gl.CompanyIndex, item_order_idx].lifetime_left <= 0) {
                textLife.text = gl.Plane[gl.CompanyIndex, item_order_idx].lifetime_left / 10 + "m";
                textLife.color = gl.Red;
            } else {
                textLife.text = gl.Plane[gl.CompanyIndex, item_order_idx].lifetime_left / 10 + "m";
                textLife.color = gl.Gray;
            }
            // Satisfaction is stored in tenths of a percent: 875 shows 87.5%.
            textSatisfaction.text = string.Format("{0:0.0}%", gl.Plane[gl.CompanyIndex, item_order_idx].satisfaction / 10f);
        }
        // Distance unit 0 shows kilometres, any other value miles.
        if (gl.DistanceUnits == 0) {
            textRange.text = Currency.currency(gl.Plane[gl.CompanyIndex, item_order_idx].flight_range) + "km";
        } else {
            textRange.text = Currency.currency(gl.Kilometers2Miles(gl.Plane[gl.CompanyIndex, item_order_idx].flight_range)) + "mi";
        }

        // Passenger models list seats per class, for example 120/30/8; cargo models show
        // seat_num[0] with a t suffix.
        if (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, item_order_idx].model].classnum > 0) {
            textPayload.text = gl.Plane[gl.CompanyIndex, item_order_idx].seat_num[0] + "/" + gl.Plane[gl.CompanyIndex, item_order_idx].seat_num[1] + "/" + gl.Plane[gl.CompanyIndex, item_order_idx].seat_num[2];
        } else {
            textPayload.text = gl.Plane[gl.CompanyIndex, item_order_idx].seat_num[0] + "t";
        }

        // A value of 0 marks a leased plane.
        if (gl.Plane[gl.CompanyIndex, item_order_idx].value == 0) {
            textValue.text = plane_list_detail_vc.lang_mgr.getString("leased");
        } else {
            textValue.text = Currency.currencyDollorK(gl.Plane[gl.CompanyIndex, item_order_idx].value);
        }
    }

    /// <summary>
    /// Forwards the list position, not the plane index, since TabList maps it through planeArray.
    /// </summary>
    public void OnSelectUnit()
    {
        plane_list_detail_vc.TabList(main_idx);
    }
    #endregion Public methods
}
