/*
 * Registers itself as g.sun and turns its object from SceneLoader.gl.CurrentTime, a decimal number
 * whose leading digits hold the year and whose following digit pairs hold month, day, hour, minute
 * and second.
 */
using UnityEngine;

public class Sun : MonoBehaviour {

	#region init
	void Start () {
        g.sun = this;
        // A zero time is skipped because it would decode to year 0, which DateTime rejects.
        if(SceneLoader.gl.CurrentTime > 0) {
            UpdateRotation();
        }
	}
    #endregion

    #region Update Sun's Rotation
    public void UpdateRotation() {
        Global gl = SceneLoader.gl;
        int cur_year = (int)(gl.CurrentTime / 10000000000);
        int cur_month = (int)((gl.CurrentTime / 100000000) % 100);
        int cur_day = (int)((gl.CurrentTime / 1000000) % 100);
        int cur_hour = (int)((gl.CurrentTime / 10000) % 100);
        int cur_minute = (int)((gl.CurrentTime / 100) % 100);
        int cur_second = (int)(gl.CurrentTime % 100);

        System.DateTime cur_time = new System.DateTime(cur_year, cur_month, cur_day, cur_hour, cur_minute, cur_second);
        System.DateTime korean_time = cur_time.Subtract(new System.TimeSpan(9, 0, 0));
        
        System.DateTime base_time = new System.DateTime(2017, 12, 22);
        System.TimeSpan days = (korean_time - base_time);
        Vector3 rot = Vector3.zero;
        // Yaw comes from the whole hour only: hour 12 gives 0 degrees, 18 gives 90, and 0 gives
        // -180.
        rot.y = (korean_time.Hour - 12f) / 24 * 360;
        // Pitch swings between -23.5 and +23.5 degrees over a 365.2422-day cycle counted from
        // base_time: -23.5 at day 0 and +23.5 about half a year later.
        rot.x = -23.5f * Mathf.Cos((days.Days / 365.2422f) * Mathf.PI * 2);
        transform.localEulerAngles = rot;
    }
    #endregion
}
