/*
 * Turns one-finger drags and two-finger pinches into camera rotation and field-of-view changes
 * around the globe, and keeps a pooled set of city labels placed and filled for the cities now on
 * screen. Each Update runs the touch handlers in a fixed order (began, moved, ended, multi-touch),
 * then counts visible cities, then reacts to any field-of-view change. touch_vec carries the last
 * drag delta between frames as momentum, and past_touch_pos holds the previous finger point. While
 * is_map_rotating is set, by a rotation tween or SetIsMoving, all touch input is ignored. rotate_X
 * and rotate_Y hold the accumulated angles, and SetCameraRotate resyncs them whenever the
 * transform is set directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;


public class CameraManager : MonoBehaviour, ICameraManager {

    /// <summary>
    /// Every group is switched together between alpha 0 and 1, and element 0's alpha is read
    /// everywhere as the flag for whether labels are shown, so the array must not be empty.
    /// </summary>
    public CanvasGroup[] _labelCanvasGroup;     //標上表示(1) 標下表示(0)

    //パブリック
    public PlanetManager _pmgr;

    //プライベート
    private MapManager3D _mmgr;
    /// <summary>
    /// Indices into _mmgr.cities of on-screen cities, at most LabelNum of them; entry i is drawn by
    /// label slot i in SetCityLabel.
    /// </summary>
    private List<int> _indexList;

    private Camera _camera;
    /// <summary>
    /// Multiplied by the field of view in SetCityLabel; at fov 20 a label's scale is (0.001, 0.001,
    /// 0.0016).
    /// </summary>
    private Vector3 LABEL_SIZE = new Vector3(0.00005f, 0.00005f, 0.00008f);
    /// <summary>
    /// Start points used in TouchEnded to tell a tap from a drag; both are zeroed after every lift,
    /// and the city one stays zero if labels were hidden at touch start.
    /// </summary>
    private Vector2 city_touch_start_pos = Vector2.zero;
    private Vector2 earth_touch_start_pos = Vector2.zero;
    private Vector2 past_touch_pos;

    private Vector2 touch_pos;
    /// <summary>
    /// The last drag delta in pixels; after release Update divides it by 1.07 each frame to give
    /// inertia until both components drop below 1.
    /// </summary>
    private Vector2 touch_vec = Vector2.zero;

    private Transform _tr;
    private Ray _ray;
    private RaycastHit[] _hit_oj;

    private float sensitivity;
    private float pinchRatio;
    private const float minPinchDistance = 000f;
    private float pinchDistance, pinchDistanceDelta;
    private const float perspectiveZoomSpeed = 0.15f;
    private const float orthoZoomSpeed = 0.15f;

    private float start_fov = 60.0f;
    private float past_fov = 60.0f;
    /// <summary>
    /// Overwritten in Start from the screen density.
    /// </summary>
    private float SENSI_VALUE = 2.5f;
    private bool is_planet_move = false;
    private bool is_start_zoom_touch = false;

	private int _labelCount = 0;

    private int fov_direction = -1;

    private const float MinZoom = 3.0f;
    private const float MaxZoom = 60.0f;

    /// <summary>
    /// At fov above 30 labels are hidden, and 30 is also one of ZoomOut's stops.
    /// </summary>
    private const float LabelShowTreshold = 30.0f;

    private float rotate_X = 0f;
    private float rotate_Y = 0f;

    /// <summary>
    /// The zoom band (0 to 3) last passed to ReDrawWidth; it changes at the end of a pinch when fov
    /// crosses 40, 20, 15 or 10.
    /// </summary>
    private int route_drawing_mode = 0;

    private float desired_fov = 0f;

    private bool is_map_rotating = false;

    void Start () {

        SceneLoader.Cmgr = this;

        _mmgr = _pmgr.GetComponent<MapManager3D> ();

        is_map_rotating = false;

        _indexList = new List<int>();
        _camera = Camera.main;
        _tr = this.transform;

        // dpi / 2.54 is pixels per centimetre; at 400 dpi this gives (int)3.94 = 3 and pinchRatio
        // (int)1.57 = 1, and any result truncated to 0 is raised to 0.5 by the clamps below.
        SENSI_VALUE = (int)(0.025f * Screen.dpi / 2.54f);
        pinchRatio = (int)(0.01f * Screen.dpi / 2.54f);

        SENSI_VALUE = Mathf.Clamp(SENSI_VALUE, 0.5f, 5f);
        pinchRatio = Mathf.Clamp(pinchRatio, 0.5f, 10f);
	}
	
	void Update () {
        // Early in the tutorial all camera input and label updates are frozen.
        if(g.gl.TutorialOn && g.gl.TutorialIdx < 13){
            return;
        }

        RotateCityTouchMark();

        //回転スピード取得
        sensitivity = (SENSI_VALUE * Time.deltaTime) * (_camera.fieldOfView / MaxZoom) * g.gl.ZoomSpeed;

        // Each handler returns unless the touch count and phase match, so at most one of the
        // single-finger ones acts per frame; sensitivity is computed just above so this frame's
        // rotations use it, e.g. SENSI 3, 16 ms, fov 30, ZoomSpeed 1 gives 0.024 degrees per
        // pixel, slower when zoomed in.
        TouchBegan();   //最初のタップ
        TouchMoved();   //タップ中
        TouchEnded();   //指を離した時

        MultiTouch();   //ピンチ

        // Must run before CheckFieldOfView, which stores past_fov; CheckCitySymbol compares
        // against the previous frame's fov and fills _labelCount for the checks below.
        CheckCitySymbol();
        CheckFieldOfView();

        if(isCameraRotating()){
            // Momentum decay: 10 px shrinks below 1 px after 35 frames (10 / 1.07^35 < 1), after
            // which isCameraRotating turns false.
            if(!is_map_rotating && touch_vec.sqrMagnitude > 0f) {
                touch_vec /= 1.07f;
                cameraRotate(touch_vec);
            }

            // Alpha is switched only on a transition, keyed on element 0: show when the visible
            // count fits in LabelNum, hide when it exceeds it.
            if(_labelCount <= _mmgr.LabelNum && _labelCanvasGroup[0].alpha==0f) {
                for(int i=0; i<_labelCanvasGroup.Length; i++) {
                    _labelCanvasGroup[i].alpha = 1f;
                }
            }
            else if(_labelCount > _mmgr.LabelNum && _labelCanvasGroup[0].alpha==1f) {
                for(int i=0; i<_labelCanvasGroup.Length; i++) {
                    _labelCanvasGroup[i].alpha = 0f;
                }
            }

            // Passes false so only slots whose city changed are rewritten; while zooming,
            // CheckFieldOfView already does a full refresh.
            if(g.gl != null && !g.gl.IsZooming)
			    SetCityLabel(false);
        }
    }

    private void RotateCityTouchMark() {
        for(int i=0; i<_mmgr.city_touch_mark.Length; i++) {
            // Maps fov 3..60 to a scale of 1..2, e.g. fov 31.5 gives 1.5.
            float rate = ((_camera.fieldOfView - MinZoom) / (MaxZoom - MinZoom)) * 1f + 1f;
            _mmgr.city_touch_mark[i].localScale = new Vector3(rate, rate, rate);
            // Spins each mark 50 degrees per second about its local z.
            _mmgr.city_touch_mark[i].Rotate(0f, 0f, Time.deltaTime*50f, Space.Self);
        }
    }

	private void TouchBegan(){
        //回転中は動かさない
        if(is_map_rotating){
            return;
        }

        bool is_pointer_onUI = false;
        if(Input.touchCount != 1){
            return;
        }else if(Input.GetTouch(0).phase != TouchPhase.Began){
            return;
        }

        _ray = _camera.ScreenPointToRay(Input.GetTouch(0).position);
        touch_pos = Input.GetTouch(0).position;

        //UI上か
        if(EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
            is_pointer_onUI = true;
        }

        if(is_pointer_onUI){
            return;
        }   

        // A new touch stops any leftover momentum.
        touch_vec = Vector2.zero;
        // Mask 1 limits hits to layer 0; RaycastAll returns hits in no set order, so they are
        // sorted nearest first.
        _hit_oj = Physics.RaycastAll(_ray ,float.PositiveInfinity ,1);
        _hit_oj = SortRaycastHitArray(_hit_oj);
        //サブボタンを閉じる
        if(g.game_main_vc!=null){
            g.game_main_vc.closeSubButtonGroup();
            g.game_main_vc.closeSubSlotButton();
        }

        // Touching empty space still starts a drag.
        if(_hit_oj.Length <= 0){
            if(g.gl != null && g.gl.TutorialOn){
                return;
            }

            earth_touch_start_pos = touch_pos;
            past_touch_pos = touch_pos;
            is_planet_move = true;
        }
        else{

            //地球
            if(_hit_oj[0].collider.CompareTag("Earth")){
                if(g.gl != null && g.gl.TutorialOn){
                    return;
                }

                earth_touch_start_pos = touch_pos;
                past_touch_pos = touch_pos;
                is_planet_move = true;
            }

            //都市
            if(_hit_oj[0].collider.CompareTag("City")){
                if(g.gl.CompanyIndex == 0){
                    RaycastHit _hit_closest = _hit_oj[0];

                    if(_hit_oj.Length != 1){
                        for(int i=0; i<_hit_oj.Length; i++){
                            if( _hit_oj[i].collider.CompareTag("Earth") ){
                                // Hits after the Earth in the sorted array lie behind it.
                                break;              //地球をヒットしたら 以降はすべて除外
                            }

                            Vector2 Hit_point = _camera.WorldToScreenPoint(_hit_closest.transform.position);       //_hitの座標
                            Vector2 loop_Hit_point = _camera.WorldToScreenPoint(_hit_oj[i].transform.position);     //ループヒットの座標

                            if( (Hit_point - touch_pos).sqrMagnitude > (loop_Hit_point - touch_pos).sqrMagnitude ){
                                _hit_closest = _hit_oj[i];
                            }
                        }
                        _hit_oj[0] = _hit_closest;              //配列0番目を タッチした座標に対する 最近座標 に変更
                    }

                    //ラベルのある時だけ
                    if(_labelCanvasGroup[0].alpha == 1f){            
                        city_touch_start_pos = touch_pos;
                    }

                    past_touch_pos = touch_pos;
                    is_planet_move = true;
                }else if(g.gl.CompanyIndex == 1){
                    if(g.gl.TutorialOn){
                        return;
                    }
                    earth_touch_start_pos = touch_pos;
                    past_touch_pos = touch_pos;
                    is_planet_move = true;
                }
            }
        }
    }

    private void TouchMoved(){
        if(is_map_rotating){
            return;
        }
        if(g.gl != null && g.gl.TutorialOn){
            return;
        }

        //指の数1本
        if(Input.touchCount != 1){
            return;
        }else if(Input.GetTouch(0).phase != TouchPhase.Moved){
            return;
        }

        touch_pos = Input.GetTouch(0).position;

        //地球を動かしている時
        if(is_planet_move){
            touch_vec = touch_pos - past_touch_pos;

            if(touch_vec.sqrMagnitude > 0f){
                cameraRotate(touch_vec);
                past_touch_pos = touch_pos;
            }
        }
    }

    private void TouchEnded(){
        if(is_map_rotating){
            return;
        }

        bool is_pointer_onUI = false;
        //指の数1本
        if(Input.touchCount != 1){
            return;
        }else if(Input.GetTouch(0).phase != TouchPhase.Ended){
            return;
        }

		// Lifting the finger always ends the drag, even over UI.
		if(is_planet_move){
			is_planet_move = false;
		}

        touch_pos = Input.GetTouch(0).position;

        //UI上か
        if(EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
            is_pointer_onUI = true;
        }

        if(is_pointer_onUI){
            return;
        }

        //街をタッチ　指を離した座標と、指をタップした座標の差が30以下
        if( (touch_pos-city_touch_start_pos).sqrMagnitude <= 30f * 30f && g.gl.CompanyIndex == 0 && _hit_oj != null && _hit_oj.Length > 0){
            if(_hit_oj[0].collider.CompareTag("City") && _labelCanvasGroup[0].alpha==1f) {
                int select_city_index = int.Parse(_hit_oj[0].collider.gameObject.name);
                _pmgr.TouchCity(select_city_index);
            }
        }//インフォパネルを閉じる    指を離した座標と、指をタップした座標の差が20以下
        else if( (touch_pos - earth_touch_start_pos).sqrMagnitude <= 20f * 20f ){
            if(g.gl != null && g.gl.TutorialOn){
                return;
            }
            CloseCityInfoShow();
        }

        // Ends the pinch marker set in MultiTouch so later taps can close info again.
        is_start_zoom_touch = false;

        city_touch_start_pos = Vector2.zero;
        earth_touch_start_pos = Vector2.zero;
    }

    //引数はRaycastHit型の配列   返り値もRaycastHit型の配列
    private RaycastHit[] SortRaycastHitArray(RaycastHit[] arr){
        if(arr.Length <= 1){
            return arr;
        }

        //ソート
        for(int i=0; i<arr.Length; i++){
            // Exchange sort: after pass i, arr[i] holds the smallest distance from i to the end;
            // the array is sorted in place, ascending, and returned.
            for(int j=i; j<arr.Length; j++){
                //距離の近い要素を前に移動
                if( arr[i].distance > arr[j].distance ){
                    RaycastHit temp = arr[i];
                    arr[i] = arr[j];
                    arr[j] = temp;
                }
            }
        }

        return arr;
    }

    //都市情報を閉じる
    private void CloseCityInfoShow() {
        // A lift that ends a gesture which included a pinch does not close the info.
        if(is_start_zoom_touch){
            return;
        }
        if(g.gl == null){
            return;
        }

        if(g.gl.CityInfoOn){
            _pmgr.OnTouchRouteInfoClear(0);
        }
        
    }

	private void MultiTouch(){
        //回転中は動かさない
        if(is_map_rotating){
            return;
        }
        if(g.gl != null && g.gl.TutorialOn){
            return;
        }

        // Only the first two touches are used when there are more.
        if(Input.touchCount < 2){
            return;
        }

        Touch touch_0 = Input.touches[0];
        Touch touch_1 = Input.touches[1];

        if( EventSystem.current.IsPointerOverGameObject(touch_0.fingerId) ||
            EventSystem.current.IsPointerOverGameObject(touch_1.fingerId) ){
                return;
        }

        // Stores the midpoint as the pan anchor and the starting fov for the band check at
        // release.
        if(touch_0.phase == TouchPhase.Began || touch_1.phase == TouchPhase.Began){
            touch_vec = Vector2.zero;
            past_touch_pos = (touch_0.position + touch_1.position) / 2f;
            start_fov = _camera.fieldOfView;
            is_start_zoom_touch = true;
        }

        if(touch_0.phase == TouchPhase.Moved || touch_1.phase == TouchPhase.Moved){
            pinchDistance = Vector2.Distance(touch_0.position, touch_1.position);

            // The previous finger distance is rebuilt from each touch's deltaPosition.
            float past_dist = Vector2.Distance(touch_0.position - touch_0.deltaPosition, touch_1.position - touch_1.deltaPosition);

            pinchDistanceDelta = pinchDistance - past_dist;

		    if( Mathf.Abs(pinchDistanceDelta) > 0f )
			    pinchDistanceDelta *= pinchRatio;
		    else
			    pinchDistance = pinchDistanceDelta = 0f;

            if( Mathf.Abs(pinchDistanceDelta) > 0f ) {

                if( _camera.orthographic ) {
                    _camera.orthographicSize -= pinchDistanceDelta * orthoZoomSpeed;
                    _camera.orthographicSize = Mathf.Max( _camera.orthographicSize, 0.1f );
                }
                else {
                    // The step is scaled by sin(fov in radians): a 10 px delta at ratio 1 and
                    // ZoomSpeed 1 gives 1.3 degrees at fov 60 but only 0.16 at fov 6, so zoom
                    // slows as it narrows.
                    _camera.fieldOfView -= pinchDistanceDelta * perspectiveZoomSpeed * g.gl.ZoomSpeed * Mathf.Sin(0.017453292f * _camera.fieldOfView);
                    _camera.fieldOfView = Mathf.Clamp(_camera.fieldOfView, MinZoom, MaxZoom);
                }
            }

            // Moving the midpoint of the two fingers pans the globe.
            touch_vec = (touch_0.position + touch_1.position) / 2f - past_touch_pos;

            if(touch_vec.sqrMagnitude > 0f) {
                cameraRotate(touch_vec);
                past_touch_pos = (touch_0.position + touch_1.position) / 2f;
            }
        }

        if(touch_0.phase == TouchPhase.Ended || touch_1.phase == TouchPhase.Ended){
            
            // Release compares start and end fov against the bands, e.g. 25 to 18 crosses 20 and
            // sets mode 2; zooming out from 12 to 16 sets mode 1 only if mode was 3.
            if(start_fov > _camera.fieldOfView) {
                if(start_fov > 20f && _camera.fieldOfView <= 20f && route_drawing_mode != 2) {
                    _mmgr.ReDrawWidth();
                    route_drawing_mode = 2;
                }
                else if(start_fov > 10f && _camera.fieldOfView <= 10f && route_drawing_mode != 3) {
                    _mmgr.ReDrawWidth();
                    route_drawing_mode = 3;
                }
            }
            else {
                if(start_fov < 40f && _camera.fieldOfView >= 40f && route_drawing_mode != 0) {
                    _mmgr.ReDrawWidth();
                    route_drawing_mode = 0;
                }
                else if(start_fov < 15f && _camera.fieldOfView >= 15f && route_drawing_mode == 3) {
                    _mmgr.ReDrawWidth();
                    route_drawing_mode = 1;
                }
            }

            is_planet_move = false;

            // The finger still down becomes the new anchor point.
            if(touch_0.phase == TouchPhase.Ended)
                past_touch_pos = Input.GetTouch(1).position;
            else if(touch_1.phase == TouchPhase.Ended)
                past_touch_pos = Input.GetTouch(0).position;

            // Cleared here only when both fingers lift in the same frame; otherwise TouchEnded
            // clears it.
            if(touch_0.phase == TouchPhase.Ended && touch_1.phase == TouchPhase.Ended) {
                is_start_zoom_touch = false;
            }
        }
	}

    /// <summary>
    /// カメラから見えているラベル検出
    /// </summary>
    private void CheckCitySymbol(){

        if(g.gl == null){
            return;
        }

        // Recounts only when fov changed since last frame or the camera is turning.
        if(past_fov != _camera.fieldOfView || isCameraRotating()){
            _labelCount = 0;
            _indexList.Clear();

			// Fov is truncated first; above 30 the count is forced to LabelNum+1, which hides
			// labels, and the index list stays empty.
			if( (int)_camera.fieldOfView > LabelShowTreshold) {
				_labelCount = _mmgr.LabelNum+1;
				return;
			}


            for(int i=0; i<_mmgr.cities.Length; i++){
                Vector3 vec = _camera.WorldToScreenPoint(_mmgr.cities[i].tr.position);

                // A city counts if active, inside the screen rectangle, and with screen z under
                // 2.5 world units from the camera.
                if(_mmgr.cities[i].gameObject.activeSelf && vec.z < 2.5f && vec.x > 0 && vec.y > 0 && vec.x < Screen.width && vec.y < Screen.height) {
                    _labelCount++;
                    
                    // The loop stops at the first city beyond LabelNum, since that count already
                    // means hide.
                    if(_labelCount <= _mmgr.LabelNum){
                        _indexList.Add(i);
                    }
                    else{
                        break;
                    }
                }
            }
        }
    }


    private void CheckFieldOfView(){

        //カメラのズームが動いているか
        if(past_fov != _camera.fieldOfView){
            if(g.gl != null){
                g.gl.IsZooming = true;
            }

            if(_labelCount <= _mmgr.LabelNum && _labelCanvasGroup[0].alpha==0f) {
                for(int i=0; i<_labelCanvasGroup.Length; i++) {
                    _labelCanvasGroup[i].alpha = 1f;
                }
            }
            else if(_labelCount > _mmgr.LabelNum && _labelCanvasGroup[0].alpha==1f) {
                for(int i=0; i<_labelCanvasGroup.Length; i++) {
                    _labelCanvasGroup[i].alpha = 0f;
                }
            }

            //ズーム中に都市名称を変更する
            SetCityLabel(true);
        }else{
            if(g.gl != null){
                g.gl.IsZooming = false;
            }
        }

        // Stored last so CheckCitySymbol and this method both compare against the previous frame.
        past_fov = _camera.fieldOfView;
    }


    /// <summary>
    /// Forces every visible slot to be rewritten.
    /// </summary>
    public void SetCityLabel() {
        SetCityLabel(true);
    }

    private void SetCityLabel(bool update_immediately_flag){
        //ラベルが非表示されているときは更新しない
        if(_labelCanvasGroup[0].alpha != 1f){
            return;
        }

        //街名テキストを再描画
        for(int i=0; i<_indexList.Count; ++i){
            int index = _indexList[i];
            string _name = index.ToString();

            //名前が一緒の時は以下を実行しない
            if(!update_immediately_flag && _mmgr.labels[i].name.Equals(_name)){
                continue;
            }

            _mmgr.labels[i].name = _name;

            // The label copies the city's pose, is turned 180 degrees about Y and pushed -0.0082
            // along its own z.
            _mmgr.labels[i].rectTr.position = _mmgr.cities[index].tr.position;
            _mmgr.labels[i].rectTr.rotation = _mmgr.cities[index].tr.rotation;
            //ラベルを180度回転させる
            _mmgr.labels[i].rectTr.Rotate(0,180f,0,Space.Self);

            _mmgr.labels[i].rectTr.Translate(0f, 0f, -0.0082f, Space.Self);                              //ラベルをローカル座標系で -z に平行移動
            _mmgr.labels[i].rectTr.localScale = LABEL_SIZE * _camera.fieldOfView;        //ラベルの大きさがズームするたびに変更

            //フォント色
            if(g.gl.CompanyIndex == 0){
                if(g.gl.UserAirport[index,0].promotion > 0 || 
                g.gl.UserAirport[index,1].promotion > 0 || 
                g.gl.UserAirport[index,2].promotion > 0){

                _mmgr.labels[i].cityName.color = g.gl.Green;
                _mmgr.labels[i].cityName.text = string.Format("★{0}", g.gl.City[index].name);

                }
                else{
                    
                    _mmgr.labels[i].cityName.color = Color.white;
                    _mmgr.labels[i].cityName.text = g.gl.City[index].name;
                }
            }else if(g.gl.CompanyIndex == 1){              //ユーザーが他社の場合   //プロモーションキャンペーンしていた時に、黄緑色にする
                if(g.gl.OtherUserPromotion[index] > 0){
                    
                    _mmgr.labels[i].cityName.color = g.gl.Green;
                    _mmgr.labels[i].cityName.text = string.Format("★{0}", g.gl.City[index].name);

                }else{
                    _mmgr.labels[i].cityName.color = Color.white;
                    _mmgr.labels[i].cityName.text = g.gl.City[index].name;
                }
            }else{
                _mmgr.labels[i].cityName.color = Color.white;
                _mmgr.labels[i].cityName.text = g.gl.City[index].name;
            }

            //空港名
            _mmgr.labels[i].cityName.rectTransform.localPosition = Vector3.zero;
            // The name drops further as fov grows, e.g. fov 10 gives -0.0039.
            _mmgr.labels[i].cityName.rectTransform.Translate(0f, -0.0025f - (_camera.fieldOfView * 0.00014f),0f, Space.Self); 

            // Slot text is "used/owned  +request", e.g. 2, 5 and 1 give "2/5  +1"; with no owned
            // slots but requests only "+1"; otherwise empty.
            for(int j=0; j<3; j++){
                //スロット表示
                if(g.gl.UserAirport[index,j].owned_slot > 0){
                    string request_slot_str = string.Empty;
                    if(g.gl.UserAirport[index,j].request_slot > 0){
                        request_slot_str = string.Format("+{0}",g.gl.UserAirport[index,j].request_slot);
                    }

                    _mmgr.labels[i].airportSlot[j].text = string.Format("{0}/{1}  {2}",g.gl.UserAirport[index,j].used_slot,g.gl.UserAirport[index,j].owned_slot,request_slot_str);
                }else if(g.gl.UserAirport[index,j].owned_slot<=0 && g.gl.UserAirport[index,j].request_slot > 0){
                    _mmgr.labels[i].airportSlot[j].text = string.Format("+{0}",g.gl.UserAirport[index,j].request_slot);
                }else{
                    _mmgr.labels[i].airportSlot[j].text = string.Empty;
                }

                // Each slot line starts at half the name's width to the left and sits lower by fov
                // * 0.00062 * j * fontSize / 16.
                _mmgr.labels[i].airportSlot[j].rectTransform.anchoredPosition = new Vector2((-_mmgr.labels[i].cityName.preferredWidth/2f),0f);
                _mmgr.labels[i].airportSlot[j].rectTransform.Translate(0f,-0.0033f - (_camera.fieldOfView * 0.0011f) - ((_camera.fieldOfView * 0.00062f) * j * (_mmgr.labels[i].airportSlot[j].fontSize / 16f)),0f,Space.Self);
            }
        }

        //テキスト情報が更新されなかったラベルは空にする
        for(int i=_indexList.Count; i<_mmgr.labels.Length; ++i) {
            // Slots past the visible count are blanked, and the "Default" name stops them matching
            // any city index in the next partial update.
            _mmgr.labels[i].name = "Default";
            _mmgr.labels[i].cityName.text = string.Empty;
            _mmgr.labels[i].airportSlot[0].text = string.Empty;
            _mmgr.labels[i].airportSlot[1].text = string.Empty;
            _mmgr.labels[i].airportSlot[2].text = string.Empty;
        }
    }
    
    //-----------------------------------ここから回転

    /// <summary>
    /// カメラ回転用
    /// </summary>
    private void cameraRotate(Vector2 v){

        // Vertical finger movement drives pitch, horizontal drives yaw.
        float x_Sensi = v.y * sensitivity;
        float y_Sensi = v.x * sensitivity;

        if(y_Sensi >= 25f){
            y_Sensi = 25f;
        }

        rotate_X += x_Sensi;
        rotate_Y += y_Sensi;

        rotate_X %= 360.0f;
        rotate_Y %= 360.0f;

        // After the modulo, pitch is held within 65 degrees, e.g. 70 becomes 65.
        rotate_X = Mathf.Clamp(rotate_X, -65f, 65f);

        //実際にカメラの向きを変える
        _tr.eulerAngles = new Vector3(-rotate_X, rotate_Y, 0);
    }

    private bool isCameraRotating() {
        //回転フラグ
        if( Mathf.Abs(touch_vec.x) >= 1.0f || Mathf.Abs(touch_vec.y) >= 1.0f || is_map_rotating){
            return true;
        }

        return false;
    }

    
    /// <summary>
    /// Turns Unity's 0..360 euler angles back into the signed pitch cameraRotate uses: euler.x 330
    /// gives rotate_X -330, which is below -65 with -330+360 = 30 under 65, so it becomes 30.
    /// </summary>
    public void SetCameraRotate(Vector3 euler) {

        rotate_X = -euler.x;
        rotate_Y = euler.y;

        rotate_X %= 360.0f;
        rotate_Y %= 360.0f;

        //-65度未満かつ +360度 < 65度
        if(rotate_X < -65f && rotate_X + 360f < 65f) {
            rotate_X += 360f;
        }
        //65度超かつ -360度 > -65度
        else if(rotate_X > 65f && rotate_X - 360f > -65f) {
            rotate_X -= 360f;
        }
    }

    private void SetFieldOfViewAnimation(float des_fov, float duration) {
        // Tweens fov and calls ReDrawWidth on completion; route_drawing_mode is not updated here.
        _camera.DOFieldOfView(des_fov, duration).OnComplete( () => {
                //アニメ終了時の処理      
			_mmgr.ReDrawWidth();
		});
    }

    private void SetRotateAnimation(int dest_idx, float remain_time){

        // Touch input stays blocked until the tween's completion callback clears this flag.
        is_map_rotating = true;
        //目的地の位置からcityPositionをセットする
        Vector3 city_position = _mmgr.GetCityPosition(dest_idx);

        // Turns so the forward axis points opposite the city position vector; the callback resyncs
        // rotate_X and rotate_Y so the next drag continues from the new pose.
        _tr.DORotate(Quaternion.LookRotation(-city_position).eulerAngles, remain_time, RotateMode.Fast).OnComplete( () => {
            //アニメ終了時の処理
            is_map_rotating = false;
            SetCameraRotate(_tr.eulerAngles);
        } );
    }
    
    /// <summary>
    /// Lets other code lock touch input the same way a rotation tween does.
    /// </summary>
    public void SetIsMoving( bool is_moving ){
        is_map_rotating = is_moving;
    }

    public bool GetIsMoving(){
        return is_map_rotating;
    }
    //---------------------------------------------ここまで回転

    public void ZoomOut() {

        // Steps out to the next stop: below 15 to 15, 15..30 to 30, 30..45 to 45, else 60.
        float des_fov = MaxZoom;
        if(_camera.fieldOfView >= MaxZoom )
            return;

        if(_camera.fieldOfView < 15f) {
            des_fov = 15f;
        }else if(_camera.fieldOfView >= 15f && _camera.fieldOfView < LabelShowTreshold) {
            des_fov = LabelShowTreshold;
        }else if(_camera.fieldOfView >= LabelShowTreshold && _camera.fieldOfView < 45f) {
            des_fov = 45f;
        }else if(_camera.fieldOfView >= 45f) {
            des_fov = MaxZoom;
        }

        float fovDiff = Mathf.Abs(des_fov - _camera.fieldOfView);
        // One second per 30 degrees with a 0.2 s floor: 10 to 15 gives 0.2 s, 30 to 45 gives 0.5
        // s.
        float tweenTime = Mathf.Max(0.2f, fovDiff/LabelShowTreshold);

        SetFieldOfViewAnimation(des_fov, tweenTime);
    }

    public void MoveToCity(int city_idx, bool animate) {
        if(animate) {

            Vector3 city_position = _mmgr.GetCityPosition( city_idx );//目的地の位置からcityPositionをセットする
            // Duration is 0.8 s plus 0.8 s per 180 degrees of turn, e.g. 90 degrees gives 1.2 s,
            // kept in 0.8..1.6.
            float dif_angle = Quaternion.Angle( Quaternion.LookRotation(-city_position), _tr.rotation ) / 180f * 0.8f + 0.8f;

            dif_angle = Mathf.Clamp(dif_angle, 0.8f, 1.6f);

            SetRotateAnimation(city_idx, dif_angle);

            // When fov already truncates to 7 the zoom targets 8 instead.
            if((int)_camera.fieldOfView == 7) {
                SetFieldOfViewAnimation(8f, dif_angle);
            }
            else {
                SetFieldOfViewAnimation(7f, dif_angle);
            }
        }
        else {
            // The instant path sets the rotation and resyncs the angles without changing fov.
            Vector3 city_position = _mmgr.GetCityPosition( city_idx );
            _tr.rotation = Quaternion.LookRotation(-city_position);
            SetCameraRotate(_tr.eulerAngles);
        }
    } 
}
