/*
 * Pans, rotates and zooms an airport camera rig from touch input, and moves this object to preset
 * or random views. Update checks the subview and animation flags, then runs the single-touch
 * began, moved and ended handlers and the two-finger handler, all of which write touch_vec. The
 * same touch_vec keeps panning the rig, with decay, after the finger stops. Panning and yaw move
 * _CameraMoveObject, and zoom moves _MainCamera along its local z. setCameraAnimation saves this
 * object's pose and blocks touch input until resetCameraPosition restores it, either when called
 * directly or three seconds after setBusinessObject.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraControl : MonoBehaviour {

	public GameObject _CameraMoveObject;
	public Camera _MainCamera;
	public GameObject _AudioListenerObject;
	public GameObject _endingParticle;
	Vector2 touchPos0;
	Vector2 touchPos1;
	
	/// <summary>
	/// Last drag delta in screen pixels; it is also the pan velocity that Update keeps applying and
	/// shrinking after the finger stops or lifts.
	/// </summary>
	Vector2 touch_vec = Vector2.zero;
	/// <summary>
	/// Scale from screen pixels to world units, recomputed on each frame that handles touch. It is
	/// negative because zoom z stays between -60 and -20, so the rig moves opposite to the drag.
	/// </summary>
	float sensitivity;
	Vector2 touch_pos;
	Vector2 past_touch_pos;
	/// <summary>
	/// Set only by a single-touch Began that was not over UI, and cleared by Ended; TouchMoved pans
	/// only while it is true.
	/// </summary>
	bool is_camera_move;
	
	// limit
	private float limitCameraDistance = 100f;
	// zoom limit
	private float minZoom = -60;
	/// <summary>
	/// Clamp range for _MainCamera local z; -20 is the nearest zoom and -60 the farthest.
	/// </summary>
	private float maxZoom = -20;

	// for ipinch
	const float minPinchDistance = 0.0f;
	float pinchDistanceDelta;
	float pinchDistance;
	/// <summary>
	/// Set to 5 in Awake; it scales both the pinch distance change and the twist angle.
	/// </summary>
	float pinchRatio;
    const float perspectiveZoomSpeed = 0.125f;    
    const float orthoZoomSpeed = 0.125f;     
	
	Vector3 savedCameraPos, savedCameraRotation, savedCameraZoom;
	/// <summary>
	/// While true, Update skips all touch handling, so the view set by setCameraAnimation is not
	/// dragged away.
	/// </summary>
	bool isCameraAnimation;
	
	void Awake ()
	{
		// Publishes this instance through g.airport_camera_control; OnEnable repeats this and
		// OnDisable clears it.
		g.airport_camera_control = this;
		pinchRatio = 5.0f;
	}

	void OnEnable ()
	{
		g.airport_camera_control = this;
	}

	void OnDisable ()
	{
		g.airport_camera_control = null;
	}
	
	void Update()
	{
		// Once the ending flag is set nothing moves, including any leftover pan velocity.
		if( g.gl.IsEnding )
			return;
		
		if(!SceneLoader.gl.IsAirportSubView && !isCameraAnimation) {
			// Example: z = -40, a frame time of 0.016 s and ZoomSpeed 1 give 2 * 0.016 * -0.8 =
			// -0.0256 world units per pixel; at z = -60 this becomes -0.0384, so pans cover more
			// ground when zoomed out.
			sensitivity = 2 * Time.deltaTime * (_MainCamera.transform.localPosition.z/50f)* g.gl.ZoomSpeed;
            // Order matters: TouchBegan zeroes touch_vec before TouchMoved can set a new delta,
            // and the glide step below runs after all of these in the same frame.
            TouchBegan ();
            TouchMoved ();
            TouchEnded ();
            MultiTouch ();
        }
		
		// Runs even when touch handling is skipped, so a pan keeps gliding into a subview or an
		// animation using the last sensitivity.
		if(isCameraMoving()) {
			// Example of the decay: a 10-pixel delta falls below 1 after about 32 frames (10 *
			// 0.93^32 ≈ 0.98), at which point isCameraMoving stops it.
			touch_vec *= 0.93f;
			CameraMove(touch_vec.x, touch_vec.y);
		}
	}

	void TouchBegan ()
	{
        bool is_ui_pointer = false;

		if (Input.touchCount != 1)
			return;

		if (Input.GetTouch(0).phase != TouchPhase.Began)
			return;

		touch_pos = Input.GetTouch(0).position;

		// A touch that starts on a UI element is ignored, and is_camera_move and touch_vec are
		// left as they were.
		if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
			is_ui_pointer = true;
		}
		if(is_ui_pointer) return;

		touch_vec = Vector2.zero;
		
		if(!SceneLoader.gl.IsAirportSubView) {
			past_touch_pos = touch_pos;
			is_camera_move = true;
		}
	}

	void TouchMoved ()
	{
		if (Input.touchCount != 1)
			return;

		if (Input.GetTouch(0).phase != TouchPhase.Moved)
			return;

		touch_pos = Input.GetTouch(0).position;

		if(is_camera_move) {
			touch_vec = touch_pos - past_touch_pos;
			if(touch_vec.magnitude == 0f) return;
			CameraMove(touch_vec.x, touch_vec.y);
			past_touch_pos = touch_pos;
		}

	}

	void TouchEnded ()
	{
        bool is_ui_pointer = false;

		if (Input.touchCount != 1)
			return;

		if (Input.GetTouch(0).phase != TouchPhase.Ended)
			return;

		// touch_vec keeps the last drag delta, so the rig glides on after the finger lifts.
		if(is_camera_move) {
			is_camera_move = false;
		}

		touch_pos = Input.GetTouch(0).position;

		if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
			is_ui_pointer = true;
		}
		if(is_ui_pointer) return;
	}
	
	void MultiTouch()
	{
		bool is_ui_pointer = false;
		
		if( Input.touchCount != 2 )
			return;
		
		if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
			is_ui_pointer = true;
		}
		if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(1).fingerId)) {
			is_ui_pointer = true;
		}
		if(is_ui_pointer) return;

		
		Touch touch0 = Input.touches[0];
		Touch touch1 = Input.touches[1];
		
		// began
		if( touch0.phase == TouchPhase.Began || touch1.phase == TouchPhase.Began ){
			touch_vec = Vector2.zero;
			past_touch_pos = (touch0.position + touch1.position)/2f;
		}
		
		// Calculate must run first, because the zoom below reads pinchDistanceDelta, which
		// Calculate resets on each call.
		Calculate();
		
		CameraRotate();
		
		// Example: fingers that spread 4 pixels in one frame give a delta of 4 * 5 = 20, so z
		// moves by 20 * 0.125 = 2.5 (ZoomSpeed 1), from -40 to -37.5, and is then clamped to [-60,
		// -20].
		if(Mathf.Abs(pinchDistanceDelta) > 0f) {
			_MainCamera.transform.localPosition = new Vector3 (0, 0, _MainCamera.transform.localPosition.z + pinchDistanceDelta * perspectiveZoomSpeed * g.gl.ZoomSpeed );
			_MainCamera.transform.localPosition = new Vector3 (0, 0, Mathf.Clamp (_MainCamera.transform.localPosition.z, minZoom, maxZoom));
			
			// The motion of the midpoint becomes touch_vec, which the glide step in Update
			// applies. Two-finger panning therefore only updates while the finger distance is also
			// changing.
			touch_vec = (touch0.position + touch1.position)/2f - past_touch_pos;
			if(touch_vec.magnitude != 0) {
				past_touch_pos = (touch0.position + touch1.position)/2f;
			}
		}
		
		
		// ended
		if( touch0.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Ended ){
			// When one finger lifts, the reference becomes the remaining finger's position instead
			// of the old midpoint.
			if( touch0.phase == TouchPhase.Ended )
				past_touch_pos = Input.GetTouch (1).position;
			else if( touch1.phase == TouchPhase.Ended)
				past_touch_pos = Input.GetTouch (0).position;
		}
	}

	bool isCameraMoving()
	{
		// Truncating to int treats any component under 1 pixel as zero, and this is what ends the
		// glide.
		if((int)Mathf.Abs (touch_vec.x) > 0 || (int)Mathf.Abs (touch_vec.y) > 0) {
			return true;
		}
		return false;
	}
	
	void CameraRotate()
	{
		float rotate = 0f;
		float last_rotate = 0f;

		Touch touch0 = Input.touches[0];
		Touch touch1 = Input.touches[1];
		
		last_rotate = Angle (touch0.position, touch1.position);
		// The angle one frame earlier is rebuilt from position minus deltaPosition for each
		// finger.
		float rotate_angle = Angle (touch0.position - touch0.deltaPosition, touch1.position - touch1.deltaPosition);
		// DeltaAngle returns the signed shortest difference, so crossing 0/360 does not produce a
		// 359-degree jump.
		rotate = Mathf.DeltaAngle (rotate_angle, last_rotate);
		
		if (Mathf.Abs (rotate) > 0f) {
			// With pinchRatio 5 and ZoomSpeed 1 the factor is about 15.7, so a 2-degree twist
			// turns the rig about 31.4 degrees around its own Y axis.
			rotate *= Mathf.PI * pinchRatio * g.gl.ZoomSpeed;
		} else {
			last_rotate = rotate = 0f;
		}

		Quaternion rotation = _CameraMoveObject.transform.rotation;
		if(Mathf.Abs(rotate) > 0f) {
			Vector3 r = Vector3.zero;
 			r.y = rotate;
			rotation *= Quaternion.Euler(r);
		}
		 _CameraMoveObject.transform.rotation = rotation;
	}
	
	float Angle(Vector2 pos1, Vector2 pos2)
	{
		// Returns the counterclockwise angle from +x to pos1→pos2, in the range [0, 360).
		// Vector2.Angle alone is unsigned, so the z of the cross product, which equals -from.y,
		// identifies the lower half.
		Vector2 from = pos2 - pos1;
		Vector2 to = new Vector2(1f, 0f);
		float angle = Vector2.Angle(from, to);
		Vector3 n = Vector3.Cross(from, to);
		// Example: from = (0, -1) gives Angle 90 and n.z = 1, so the result is 270.
		if (n.z > 0)
			angle = 360 - angle;
		return angle;
	}

	void CameraMove (float moveX, float moveY)
	{
		// Screen x maps to local x and screen y to local z, so a drag slides the rig across the
		// ground in its own rotated frame.
		_CameraMoveObject.transform.Translate (new Vector3(moveX * sensitivity, 0, moveY * sensitivity), Space.Self);
		
		// World x is clamped to ±100 and z to ±200; each clamp also sets y back to 0.
		if( _CameraMoveObject.transform.position.x < -limitCameraDistance) {
			_CameraMoveObject.transform.position = new Vector3 (-limitCameraDistance, 0, _CameraMoveObject.transform.position.z);
		} else if( _CameraMoveObject.transform.position.x > limitCameraDistance ) {
			_CameraMoveObject.transform.position = new Vector3 (limitCameraDistance, 0, _CameraMoveObject.transform.position.z);
		}
		
		if( _CameraMoveObject.transform.position.z < -limitCameraDistance*2) {
			_CameraMoveObject.transform.position = new Vector3 (_CameraMoveObject.transform.position.x, 0, -limitCameraDistance*2);
		} else if( _CameraMoveObject.transform.position.z > limitCameraDistance*2) {
			_CameraMoveObject.transform.position = new Vector3 (_CameraMoveObject.transform.position.x, 0, limitCameraDistance*2);
		}
	}

	void Calculate()
	{
		// Both values stay zero unless a finger moved this frame, so stationary fingers never
		// zoom.
		pinchDistance = pinchDistanceDelta = 0.0f;
		
		if( Input.touchCount == 2 )
		{
			Touch touch0 = Input.touches[0];
			Touch touch1 = Input.touches[1];
			
			if( touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved )
			{
				pinchDistance = Vector2.Distance(touch0.position, touch1.position);
				
				float differenceBetweenPosition = Vector2.Distance( touch0.position - touch0.deltaPosition, touch1.position - touch1.deltaPosition );
				pinchDistanceDelta = pinchDistance - differenceBetweenPosition;
				
				// minPinchDistance is 0, so any nonzero change is scaled by pinchRatio and only an
				// exact zero is discarded.
				if(Mathf.Abs(pinchDistanceDelta) > minPinchDistance) {
					pinchDistanceDelta *= pinchRatio;
				} else {
					pinchDistance = pinchDistanceDelta = 0f;
				}
			}
		}
	}
	
	float getAngle(Vector2 pos_1, Vector2 pos_2) {
		float _x = pos_2.x-pos_1.x;
		float _y = pos_2.y-pos_1.y;
		float angle = Mathf.Atan2(_x, _y);
		float angle_deg = angle * 180.0f/Mathf.PI;
		angle_deg = angle_deg%360;
		return angle_deg;
	}
	
	//////////////////////////////////////////////////////////////////////////////////////
	// 특정 오브젝트 카메라 에니메이션..
	//////////////////////////////////////////////////////////////////////////////////////
	
	public void setCameraAnimation(int selected_type)
	{
		isCameraAnimation = true;
		savedCameraPos = transform.position;
		savedCameraRotation = transform.eulerAngles;
		// The camera is saved by world position, and resetCameraPosition restores it the same way.
		savedCameraZoom = _MainCamera.transform.position;
		
		// Types 0 to 5 and 7 have presets. Any other value, such as 6, keeps the current view but
		// still saves it and sets the animation flag.
		if(selected_type == 0) {
			transform.position = AirportCameraSet.CamPosition.Hotel;
			transform.eulerAngles = AirportCameraSet.CamRotation.Hotel;
			_MainCamera.transform.localPosition = AirportCameraSet.CamZoom.Hotel;
		} else if(selected_type == 1) {
			transform.position = AirportCameraSet.CamPosition.Limousine;
			transform.eulerAngles = AirportCameraSet.CamRotation.Limousine;
			_MainCamera.transform.localPosition = AirportCameraSet.CamZoom.Limousine;
		} else if(selected_type == 2) {
			transform.position = AirportCameraSet.CamPosition.Travel;
			transform.eulerAngles = AirportCameraSet.CamRotation.Travel;
			_MainCamera.transform.localPosition = AirportCameraSet.CamZoom.Travel;
		} else if(selected_type == 4) {
			transform.position = AirportCameraSet.CamPosition.Warehouse;
			transform.eulerAngles = AirportCameraSet.CamRotation.Warehouse;
			_MainCamera.transform.localPosition = AirportCameraSet.CamZoom.Warehouse;
        } else if (selected_type == 5) { // maintenance
            transform.position = AirportCameraSet.CamPosition.Maintenance;
			transform.eulerAngles = AirportCameraSet.CamRotation.Maintenance;
			_MainCamera.transform.localPosition = AirportCameraSet.CamZoom.Maintenance;
		} else if(selected_type == 3) {
            transform.position = AirportCameraSet.CamPosition.FuelTank;
			transform.eulerAngles = AirportCameraSet.CamRotation.FuelTank;
			_MainCamera.transform.localPosition = AirportCameraSet.CamZoom.FuelTank;
        } else if (selected_type == 7)
        {
            transform.position = AirportCameraSet.CamPosition.Branch;
            transform.eulerAngles = AirportCameraSet.CamRotation.Branch;
            _MainCamera.transform.localPosition = AirportCameraSet.CamZoom.Branch;
        }
    }
	
	//////////////////////////////////////////////////////////////////////////////////////
	// 공항 랜덤 카메라 위치 설정..& 공항 건물별 카메라 위치랑 줌인위치 다르게 적용..
	//////////////////////////////////////////////////////////////////////////////////////
	
	public void setRandomCameraPosition()
	{
		int level = g.gl.AirportInfo[g.gl.SelectedCityforAirport, g.gl.SelectedAirportforAirport].level;
		if(level >= 0) {
			Vector3[] arrPos = new Vector3[8];
			arrPos[0] = new Vector3 (3,0,85);//하노이
			arrPos[1] = new Vector3 (8,0,90);//오사카
			arrPos[2] = new Vector3 (0,0,50);//차바로스크
			arrPos[3] = new Vector3 (0,0,50);//바이칼
			arrPos[4] = new Vector3 (0,0,50);//산타에우리아
			arrPos[5] = new Vector3 (0,0,14);//무스탕
			arrPos[6] = new Vector3 (0,0,10);//FSR
			arrPos[7] = new Vector3 (0,0,-25);//AMC
			
			// level indexes this eight-entry table, so it must be between 0 and 7.
			transform.position = arrPos [level];
			// Integer Random.Range excludes the upper bound, so yaw is a whole degree from 0 to
			// 359 and zoom z is -58, -57 or -56.
			transform.eulerAngles = new Vector3 (0,UnityEngine.Random.Range(0, 360),0);
			_MainCamera.transform.localPosition = new Vector3 (0,0,UnityEngine.Random.Range(-58, -55));
		}
	}
	
	public void setBusinessObject()
	{
		// Invoke finds the method by its name string, so renaming resetCameraPosition breaks this
		// delayed restore.
		Invoke ("resetCameraPosition", 3.0f);
	}
	
	public void resetCameraPosition()
	{
		isCameraAnimation = false;
		// Before any call to setCameraAnimation, the saved values are zero vectors.
		transform.position = savedCameraPos;
		transform.eulerAngles = savedCameraRotation;
		_MainCamera.transform.position = savedCameraZoom;
	}
}
