/*
 * Fills one row of a scrolling date list with a period counted back from the current turn, shown
 * as year.month, year.quarter/4 or a bare year depending on the report type, and reports a tap on
 * the row to the report controller. Init must run first, as it sets gl and report_vc.
 */
using UnityEngine;
using UnityEngine.UI;  

public class DateListUnit : ScrollViewUnit {

	public Text textDate;

	//Instance
	private Global gl;
	private ReportVC report_vc;

	private int _month;
	private int _quarter;
	private int _year;

	// Initialized
	public override void Init(MonoBehaviour _unit_controller){

		base.Init(_unit_controller);

		gl = SceneLoader.gl;
		report_vc = _unit_controller as ReportVC;

	}

	public override void UpdateUnit (int _main_idx) {

		main_idx = _main_idx;

		if (g.report_vc.reportType == 0) {
			
			_month = (gl.TurnNum - main_idx) % 12;
			_year = 1960 + (gl.TurnNum - main_idx) / 12;

			// A remainder of 0 means December of the prior year: turn 12 at row 0 gives 0 and year
			// 1961, which becomes 1960.12.
			if (_month == 0) {
				_month = 12; _year -= 1;
			}

			textDate.text = string.Format ("{0}.{1}", _year, _month);

		} else if (g.report_vc.reportType == 1) {

			_quarter = (gl.TurnNum - g.report_vc.gap_month - main_idx*3) % 12;
			if (_quarter == 0) {
				_quarter = 12;
			}

			_quarter = _quarter / 3;

			_year = 1960 + (gl.TurnNum - 1 - g.report_vc.gap_month - main_idx*3) / 12;

			if (_quarter == 0) {
				_quarter = 4;
				_year -= 1;
			}
			textDate.text = string.Format ("{0}.{1}/4", _year, _quarter);

		} else {

			_year = 1960 + (gl.TurnNum - 1 - g.report_vc.gap_month - main_idx * 12) / 12;
			textDate.text = string.Format ("{0}", _year);
		}
	}

	public void SelectUnit() {
		report_vc.OnSelectDate (main_idx);
	}

}
