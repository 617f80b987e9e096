/*
 * Lets the user spin a plane model by dragging. The drag turns yaw on the model and pitch on its
 * parent. When the drag ends, the model keeps spinning while SetNormalSpeed eases the spin toward
 * rot_speed and the pitch back toward rot_ang. setModelling must be called first; until then,
 * Update and the pointer handlers do nothing. Presses are counted, so overlapping touches only
 * start one drag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class PlaneRotate : MonoBehaviour {

	public float sensitivity = 4.0f;

	Transform planeModel;

	Transform modelling;
	
	public float rot_speed = 1.5f;
	public float rot_ang = 10.0f;
	public float rot_min_ang = -10.0f;
	public float rot_max_ang = 25.0f;

	bool isHandle;	// 마우스 핸들 가능여부

	/* 마우스 핸들을 위한 변수 */
	int touch_cnt;

	Vector2 past_touch_pos;
	Vector2 touch_pos;

    Vector2 touch_vec;
    Vector2 reduce_vec;

    /* 자동 회전 변수 */
    float rotate_x;	// 기준 위치로 오기 위한 y축 회전 값
	float rotate_y;	// 기준 위치로 오기 위한 x축 회전 값

	float axis_x;	// 회전축

	void Awake()
	{
        // The model starts facing yaw 180 at pitch rot_ang, with touch_vec set so it idles at
        // rot_speed degrees per frame.
        rotate_x = 180.0f;
		rotate_y = rot_ang;
		
		axis_x = rot_speed;
		touch_vec = new Vector2 (rot_speed, 0);
	}

	public void setModelling(Transform tr)
	{
		modelling = tr;
		planeModel = modelling.parent;

		// 모델링 초기각 지정
		modelling.localEulerAngles = new Vector3 (0, rotate_x, 0);
		planeModel.localEulerAngles = new Vector3 (-rotate_y, 0, 0);

		axis_x = rot_speed;

		StartCoroutine ("SetNormalSpeed");
	}

	void Update ()
	{
		if(planeModel == null || modelling == null)
			return;

		if (isHandle) {
			if (Input.touchCount == 0 && !Input.GetMouseButton (0)) {	// PC상에서는 GetMouseButton으로 구분
				OnPointerUp ();
				return;
			}
			// Touch 0 is used when a touch exists; otherwise the mouse position is used.
			touch_pos = Input.touchCount > 0 ? Input.GetTouch (0).position : (Vector2)Input.mousePosition;
			touch_vec = touch_pos - past_touch_pos;

			rotatePlane (touch_vec);
				
			float delta_x = Input.touchCount > 0 ? Input.GetTouch (0).deltaPosition.x : touch_vec.x;
			// The last drag direction is kept as ±0.01 so that a release with no horizontal motion
			// still spins that way.
			if (delta_x != 0) {
				if (delta_x > 0) {
					axis_x = 0.01f;
				} else {
					axis_x = -0.01f;
				}
					
			}
		} else {
			// While coasting, x loses reduce_vec.x every frame and y is replaced by reduce_vec.y.
			// Once reduce_vec is zero, the spin keeps its last speed.
			touch_vec = new Vector2 (touch_vec.x - reduce_vec.x, reduce_vec.y);
			rotatePlane(touch_vec);
		}
	}

	void rotatePlane(Vector2 touch_vec)
	{
		if(planeModel == null || modelling == null)
			return;
		
		// Drag deltas are scaled by sensitivity and frame time, while coasting values are applied
		// directly as degrees per frame.
		if (isHandle) {
			rotate_x -= touch_vec.x * sensitivity * Time.deltaTime;	
			rotate_y -= touch_vec.y * sensitivity * Time.deltaTime;
		} else {
			rotate_x -= touch_vec.x;	
			rotate_y -= touch_vec.y;
		}

		rotate_x = rotate_x % 360;
		rotate_y = rotate_y % 360;

		// Pitch is kept within rot_min_ang to rot_max_ang, which is -10 to 25 by default.
		rotate_y = Mathf.Clamp (rotate_y, rot_min_ang, rot_max_ang);

		modelling.localEulerAngles = new Vector3 (0, rotate_x, 0);

		planeModel.localEulerAngles = new Vector3 (-rotate_y, 0, 0);

		if (isHandle) {
			past_touch_pos = touch_pos;
		}
	}

	IEnumerator SetNormalSpeed()
	{
		float gap_x = 0;
		float gap_y = 0;

		// gap_x is how far the spin is from ±rot_speed, keeping its sign. For example, 10 gives
		// 8.5 and -10 gives -8.5.
		if (touch_vec.x >= 0) {
			gap_x = touch_vec.x - rot_speed;
		}
        
		if(touch_vec.x < 0)
        {
            gap_x = touch_vec.x + rot_speed;
		}
        
		// Unity reports the x angle as 0 to 360, so a low pitch is caught near 0 and a high pitch
		// near 360. For example, x at 355 (pitch 5) gives gap_y = 350 - 355 = -5, which raises the
		// pitch toward 10.
		if (planeModel.localEulerAngles.x % 360 >= 0) {
			if (planeModel.localEulerAngles.x % 360 <= rot_min_ang * -1 + 1) {
                gap_y = -rot_ang - planeModel.localEulerAngles.x;
			} else if (planeModel.localEulerAngles.x % 360 <= 360 ) {
				if (planeModel.localEulerAngles.x % 360 >= 360 - rot_max_ang) {
                    gap_y = 360 - rot_ang - planeModel.localEulerAngles.x;
				}
			}
		}

		float loog_cnt = 50;
		// The gaps are spread over 50 steps of 0.02 s, about one second, after which reduce_vec is
		// cleared.
		for (int i = 0; i < loog_cnt; i++) {
			reduce_vec = new Vector2(gap_x/loog_cnt, gap_y/loog_cnt);
			yield return new WaitForSeconds(0.02f);
		}

		reduce_vec = Vector2.zero;
		StopCoroutine("SetNormalSpeed");
	}

	public void OnPointerDown()
	{
		if(planeModel == null || modelling == null)
			return;
		
		// Overlapping presses only raise the count; a drag starts only on the first one.
		touch_cnt++;
		if (touch_cnt > 1) {
			return;
		}

		StopCoroutine ("SetNormalSpeed");
		isHandle = true;
		past_touch_pos = Input.touchCount > 0 ? new Vector2(Input.GetTouch (0).position.x, Input.GetTouch (0).position.y) : (Vector2)Input.mousePosition;
	}

	public void OnPointerUp()
	{
		if(planeModel == null || modelling == null)
			return;
		
		touch_cnt--;
		if (touch_cnt > 0) {
			return;
		}
		touch_cnt = 0;

		if (touch_vec.x == 0) {
			touch_vec.x = axis_x;
		}

        isHandle = false;
		// The release vector becomes a per-frame coasting speed clamped to ±15 degrees.
		touch_vec.x = Mathf.Clamp (touch_vec.x * sensitivity * Time.deltaTime, -15.0f, 15.0f);

		StartCoroutine ("SetNormalSpeed");
	}
}
