/*
 * Draws a line chart of game history inside a UI RectTransform, using Vectrosity lines and cloned
 * Text labels. On Awake it removes any existing VectorCanvas, works out the current month and year
 * from the turn count, and picks a data series by the global GraphIndex. Each series goes through
 * three calls in order. A setDefault… method measures the frame, finds the data range and sets the
 * scale fields. drawDefaultGraphFrame then draws the axes, ticks and labels from those fields, and
 * drawGraph maps each value to a point with the same fields. The long, int and float overloads all
 * share this state, and is_float_type selects the float fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

public class GraphManager : MonoBehaviour {
	/// <summary>
	/// The chart area. Its rect size sets the frame width and height, and every line and label is
	/// parented to it with a bottom-left anchor, so point coordinates are pixels from its
	/// lower-left corner.
	/// </summary>
	public RectTransform _RectGraphFrame;

	/// <summary>
	/// Length in pixels of each x-axis tick, drawn upward from the axis.
	/// </summary>
	private float xGridHeight = 6f;

	/// <summary>
	/// Length in pixels of each y-axis tick, drawn rightward from the axis.
	/// </summary>
	private float yGridWidth = 6f;

	/// <summary>
	/// Prefab cloned once per axis label; it must carry a Text component.
	/// </summary>
	public GameObject _TextObject;

	/// <summary>
	/// When set, the x-axis line, its ticks and its labels are all skipped.
	/// </summary>
	public bool _HideXGridLine;

	/// <summary>
	/// Flips the y axis in the frame and in the long drawGraph: the lowest value is drawn at the
	/// top and the highest at the bottom.
	/// </summary>
	public bool _SetReverse;

	[HideInInspector]
	public Text[] textXGrid;

	[HideInInspector]
	public Text[] textYGrid;

	[HideInInspector]
	public string x_axis_text;

	[HideInInspector]
	public string y_axis_text;

	[HideInInspector]
	public int start_array_idx;

	[HideInInspector]
	public int lines;

	/// <summary>
	/// Holds the frame axes, ticks and y lines made by drawDefaultGraphFrame; the data line from
	/// drawGraph is not added here.
	/// </summary>
	private List<VectorLine> line_list;

	private float graph_frame_width;

	private float graph_frame_height;

	private Color frame_color;

	private float frame_width;

	private Color line_color;

	public float line_width;

	private float x_grid_width;

	/// <summary>
	/// Horizontal margin in pixels, kept at both the left and right ends of the plotted points.
	/// </summary>
	public float x_grid_gap;

	/// <summary>
	/// Number of x points and ticks; the counts 60, 12 and 4 each have their own label rule.
	/// </summary>
	private int x_grid_points_num;

	/// <summary>
	/// Pixel distance between neighbouring x points: the usable width divided by one less than the
	/// point count.
	/// </summary>
	private float x_grid_offset;

	private long y_max_value;

	private long y_grid_max_value;

	private long y_grid_min_value;

	private float y_max_value_float;

	private float y_grid_max_value_float;

	private float y_grid_min_value_float;

	/// <summary>
	/// Pixel height the y grid spans. It loses one y_grid_gap when the minimum is zero and two
	/// otherwise.
	/// </summary>
	private float y_grid_height;

	/// <summary>
	/// Vertical margin in pixels. It is always kept at the top, and also below the first grid line
	/// when the minimum is not zero.
	/// </summary>
	public float y_grid_gap;

	private int y_grid_points_num;

	private float y_grid_offset;

	/// <summary>
	/// Pixels per data unit, which drawGraph uses to turn a value into a height.
	/// </summary>
	private float value_offset;

	/// <summary>
	/// Data units between neighbouring y grid lines, which is also the label step.
	/// </summary>
	private float grid_value;

	private int graph_value_num;

	/// <summary>
	/// Set when both the minimum and the maximum are zero. The labels then show a lone 0, or rank
	/// numbers on rank graphs.
	/// </summary>
	private bool is_non_data;

	/// <summary>
	/// Set when the minimum and maximum are equal and not zero.
	/// </summary>
	private bool is_one_data;

	/// <summary>
	/// Selects the float fields in drawDefaultGraphFrame. Only the float setup methods set it, and
	/// no method in this class clears it.
	/// </summary>
	private bool is_float_type;

	/// <summary>
	/// Month (1–12) and year of the current turn, worked out in Awake; they drive the x-axis
	/// labels.
	/// </summary>
	private int past_month;

	private int past_year;

	private Global gl;

	private void Awake()
	{
		gl = g.gl;
		// Removes any existing object named VectorCanvas before new lines are built.
		removeGraph();

		if (gl != null)
		{
			// TurnNum counts months from 1960. Turn 25 gives month 1 of 1962; turn 24 gives month
			// 0 of 1962, which the check below turns into month 12 of 1961.
			past_month = gl.TurnNum % 12;
			past_year = 1960 + gl.TurnNum / 12;

			if (past_month == 0){
				past_month = 12;
				past_year -= 1;
			}
		}

		x_axis_text = string.Empty;
		y_axis_text = string.Empty;

		frame_color = Color.white;
		frame_width = 4f;

		// Builds the whole graph at once, so _RectGraphFrame, _TextObject and the gap fields must
		// already be set when Awake runs.
		SetGraphIdx();
	}

	private void InitDrawRoute()
	{
		// Points Vectrosity's line canvas at the main camera.
		VectorLine.SetCanvasCamera(Camera.main);
	}

	/// <summary>
	/// Fills a 60-entry array for the series chosen by GraphIndex, then sets the scale, draws the
	/// frame and draws the line. Any index outside 0–6 draws nothing.
	/// </summary>
	public void SetGraphIdx(){
		long[] values = new long[60];

		// Index 0 multiplies each stored value by 1,000,000 before plotting.
		if (SceneLoader.gl.GraphIndex == 0)
		{
			for(int i=0; i<60; i++)
				values[i] = (gl.UserHistory[0,0, i]*1000000);

			setDefaultGraphValue(60, 6, values);
			drawDefaultGraphFrame();
			drawGraph(values, Color.yellow);
		}
		else if (SceneLoader.gl.GraphIndex == 1)
		{
			for(int i=0; i<60; i++)
				values[i] = gl.UserHistory[0,1, i];

			setDefaultGraphValue(60, 6, values);
			drawDefaultGraphFrame();
			drawGraph(values, Color.yellow);
		}
		else if (SceneLoader.gl.GraphIndex == 2)
		{
			for(int i=0; i<60; i++)
				values[i] = gl.UserHistory[0,2, i];

			setDefaultGraphValue(60, 6, values);
			drawDefaultGraphFrame();
			drawGraph(values, Color.yellow);
		}
		else if (SceneLoader.gl.GraphIndex == 3)
		{
			// These two histories fill as many slots as they hold. Any slot past their length
			// stays 0 and still counts in the min/max scan.
			for(int i=0; i<gl.TravelerHistory.Length; i++)
				values[i] = (long)gl.TravelerHistory[i];

			setDefaultGraphValue(60, 6, values);
			drawDefaultGraphFrame();
			drawGraph(values, Color.yellow);
		}
		else if (SceneLoader.gl.GraphIndex == 4)
		{
			for(int i=0; i<gl.FuelPriceHistory.Length; i++)
				values[i] = (long)gl.FuelPriceHistory[i];

			setDefaultGraphValue(60, 6, values);
			drawDefaultGraphFrame();
			drawGraph(values, Color.yellow);
		}
		else if (SceneLoader.gl.GraphIndex == 5)
		{
			// A stored rank of 0 or above _RE_RANK_OVER_NUM becomes -1, which drawGraph skips. A
			// valid rank is stored one lower, so rank 1 becomes 0, and the labels add the 1 back.
			for(int i=0; i<60; i++){
				if (gl.UserHistory[0, 4+g.rank_vc.rank_category, i] == 0 || 
					gl.UserHistory[0,4+g.rank_vc.rank_category, i] > CommonConst._RE_RANK_OVER_NUM){
					values[i] = -1;
				}else{
					values[i] = gl.UserHistory[0,4+g.rank_vc.rank_category, i]-1;
				}
			}


				
			// The minimum starts at values[0], which may be -1. Any valid rank replaces a negative
			// minimum, so it stays -1 only when no month has a valid rank. A maximum of -1 means no
			// month was valid.
			long minimum = values[0];
			long maximum = -1;

			for(int i=0; i<60; i++){
				long temp = values[i];
				if ((minimum > temp || minimum < 0) && temp >= 0)
					minimum = temp;
				if (maximum < temp && temp >= 0)
					maximum = temp;
			}
				
			// A plain scan by setDefaultGraphValue would take the -1 markers as the minimum, so
			// the range found above is passed in directly.
			setDefaultGraphMinMaxValue(60, 6, minimum, maximum);
			drawDefaultGraphFrame();
			drawGraph(values, Color.yellow);
		}
		else if (SceneLoader.gl.GraphIndex == 6)
		{
			// Same as index 5, but the ranks come from selectedUserRankGraph in rank_vc.
			for(int i=0; i<60; i++){
				if (g.rank_vc.selectedUserRankGraph[i] == 0 || g.rank_vc.selectedUserRankGraph[i] > CommonConst._RE_RANK_OVER_NUM){
					values[i] = -1;
				}else{
					values[i] = g.rank_vc.selectedUserRankGraph[i]-1;
				}
			}


			long minimum = values[0];
			long maximum = -1;

			for(int i=0; i<60; i++){
				long temp = values[i];
				if ((minimum > temp || minimum < 0) && temp >= 0)
					minimum = temp;
				if (maximum < temp && temp >= 0)
					maximum = temp;
			}


			setDefaultGraphMinMaxValue(60, 6, minimum, maximum);
			drawDefaultGraphFrame();
			drawGraph(values, Color.yellow);
		}
	}

	/// <summary>
	/// Sets the x spacing and y scale from a given minimum and maximum instead of scanning values.
	/// Bounds that are both zero mark no data, and equal non-zero bounds mark one value; each case
	/// changes how the y labels are written.
	/// </summary>
	public void setDefaultGraphMinMaxValue(int _x_grid_num, int _y_grid_num, long _min, long _max)
	{
		x_grid_points_num = _x_grid_num;
		y_grid_points_num = _y_grid_num;

		graph_frame_width = _RectGraphFrame.rect.width;
		graph_frame_height = _RectGraphFrame.rect.height;
		y_grid_min_value = _min;
		y_grid_max_value = _max;
		is_non_data = false;
		is_one_data = false;

		if (y_grid_min_value == 0 && y_grid_max_value == 0) {
			is_non_data = true;
		} else if (y_grid_min_value != 0 && y_grid_min_value == y_grid_max_value) {
			is_one_data = true;
		}

		// With 60 points there are 59 gaps. A 600-pixel frame with x_grid_gap 20 leaves 560
		// pixels, so x_grid_offset is about 9.49.
		x_grid_width = graph_frame_width - (x_grid_gap*2);
		x_grid_offset = x_grid_width / (x_grid_points_num-1);

		setMinMaxBaseValue(y_grid_min_value, y_grid_max_value);
	}

	/// <summary>
	/// Finds the minimum and maximum of the values, then sets the same scale fields as the min/max
	/// overload.
	/// </summary>
	public void setDefaultGraphValue(int _x_grid_num, int _y_grid_num, long[] _values)
	{
		x_grid_points_num = _x_grid_num;
		y_grid_points_num = _y_grid_num;

		graph_frame_width = _RectGraphFrame.rect.width;
		graph_frame_height = _RectGraphFrame.rect.height;
		int _value_num = _values.Length;

		y_grid_min_value = _values [0];
		// The maximum starts at 0, not at the first value, so an all-negative series still gets 0
		// as its maximum. Index 0 is read first, so the array must not be empty.
		y_grid_max_value = 0;

		for(int i=0; i<_value_num; i++)
		{
			if (_values [i] < y_grid_min_value) {
				y_grid_min_value = _values [i];

			} else if (_values [i] > y_grid_max_value) {
				y_grid_max_value = _values [i];
			}
		}
		is_non_data = false;
		is_one_data = false;

		if (y_grid_min_value == 0 && y_grid_max_value == 0) {
			is_non_data = true;
		} else if (y_grid_min_value != 0 && y_grid_min_value == y_grid_max_value) {
			is_one_data = true;
		}

		x_grid_width = graph_frame_width - (x_grid_gap*2);
		x_grid_offset = x_grid_width / (x_grid_points_num-1);

		setMinMaxBaseValue (y_grid_min_value, y_grid_max_value);
	}

	/// <summary>
	/// Picks a round step for the y grid and a minimum that is a multiple of it, then sets the top,
	/// the grid height and the pixel scale. For example, min 0 and max 1000 with six steps: 1000/6
	/// = 166, setCeil gives 200, and the round-up below gives 500, so the axis runs from 0 to 3000.
	/// </summary>
	public void setMinMaxBaseValue(long min, long max){
		long value = max - min;
		value /= y_grid_points_num;

		long baseValue;

		// A maximum below the minimum gives a negative step, so its size is used instead.
		if(value < 0){
			value *= -1;
			baseValue = setCeil (value);
		}else{
			baseValue = setCeil (value);
		}

		// standard ends as the largest power of ten not above baseValue, or 1 when baseValue is 0.
		// For 200 it is 100.
		long standard = 1;
		bool isFinish = false;

		while(!isFinish){
			if (baseValue / (standard*10) > 0) {
				standard *= 10;
			}else{
				isFinish = true;
			}
		}


		// A step that is not a whole multiple of standard goes up to 5 or 10 times standard: 250
		// becomes 500.
		if (baseValue % standard > 0) { // 끝자리가 0이 아닌 경우
			if (baseValue/standard == 0) {
				baseValue = standard;
			}
			else if (baseValue/standard >= 1 && baseValue/standard < 5)
			{
				//5
				baseValue = standard * 5;
			}
			else
			{
				//10
				baseValue = standard*10;
			}

		} else {
			// A whole multiple moves up one notch on the 1, 2, 5, 10 ladder: 100 becomes 200, 200
			// becomes 500, and 500 becomes 1000.
			if (baseValue/standard == 0) {
				baseValue = standard;
			} else if (baseValue/standard == 1) {
				baseValue = standard*2;
			} else if (baseValue/standard >= 2 && baseValue/standard < 5){
				baseValue = standard*5;
			} else {
				baseValue = standard*10;
			}
		}

		// A negative minimum moves down to a multiple strictly below it: -130 with step 50 becomes
		// -150. A positive one is floored to a multiple, or to 0 when it is within one step of 0:
		// with step 500, 1200 gives 1000 and 300 gives 0.
		long newMinmum = min;

		if(min < 0){
			newMinmum *= -1;
			newMinmum = (-1) * (((newMinmum / baseValue)+1)*baseValue);
		}else{
			if (newMinmum - baseValue <= 0)
				newMinmum = 0;
			else
				newMinmum = (newMinmum / baseValue)*baseValue;
		}
			
		y_grid_min_value = newMinmum;

		if (y_grid_min_value == 0) {
			y_grid_height = graph_frame_height - y_grid_gap;
		} else {
			y_grid_height = graph_frame_height - y_grid_gap*2;
		}

		grid_value = baseValue;
		// There are y_grid_points_num steps, so the frame draws one more line than this count.
		y_grid_offset = y_grid_height / (y_grid_points_num);
		y_grid_max_value = y_grid_min_value+(baseValue*y_grid_points_num);

		// Pixels per unit: with a 300-pixel grid height and six 500-unit steps, each step is 50
		// pixels and value_offset is 0.1.
		value_offset = y_grid_offset / grid_value;
	}

	/// <summary>
	/// Rounds a positive value up to base/5, base/4, base/2 or base, where base is the smallest
	/// power of ten not below it: 166 gives 200, 230 gives 250, 400 gives 500 and 700 gives 1000.
	/// Zero stays 0.
	/// </summary>
	private long setCeil(long value){
		long baseValue = 1;

		while (value > baseValue)
			baseValue = baseValue * 10;
		
		if (value <= baseValue / 5) {
			value = ((value + baseValue - 1) / baseValue) * baseValue / 5;
		} else if (value <= baseValue / 4) {
			value = ((value + baseValue - 1) / baseValue) * baseValue / 4;
		} else if (value <= baseValue / 2) {
			value = ((value + baseValue - 1) / baseValue) * baseValue / 2;
		} else {
			value = ((value + baseValue - 1) / baseValue) * baseValue;
		}

		return value;
	}

	/// <summary>
	/// Truncates a value to a coarse multiple by its size. It rounds to billions at 10^18 and
	/// above, to millions from one million, to thousands from 1000, and to tens below that; values
	/// under 5 are raised by 1 instead. So 2,345,678 gives 2,000,000, 47 gives 40 and 3 gives 4.
	/// </summary>
	private long setFloor(long value){
		if (value >= 1000000000000000000) {
			value = value / 1000000000 * 1000000000;
		} else if (value >= 1000000000000000) {
			value = value / 1000000 * 1000000;
		} else if (value >= 1000000000000) {
			value = value / 1000000 * 1000000;
		} else if (value >= 1000000000) {
			value = value / 1000000 * 1000000;
		} else if (value >= 1000000) {
			value = value / 1000000 * 1000000;
		} else if (value >= 1000) {
			value = value / 1000 * 1000;
		} else if (value < 5) {
			value += 1;
		} else {
			value = value / 10 * 10;
		}

		return value;
	}

	/// <summary>
	/// Scales over y_grid_points_num - 1 steps: the step is the range divided by the step count,
	/// rounded up by setCeil, and the top is min plus that many steps. It reads y_grid_height and
	/// y_grid_min_value from the fields, so those must be set first. For example, 0 to 1000 over
	/// five steps gives a step of 200 and a top of 1000.
	/// </summary>
	private void setGridValueAndMaxValue(long min, long max){
		float value = (float)(max - min) / (float)(y_grid_points_num - 1);

		long step = Mathf.CeilToInt(value);
		step = setCeil (step);
		grid_value = step;
		grid_value = Mathf.Ceil(grid_value);
		y_grid_max_value = min+(step*(y_grid_points_num - 1));
		value_offset = y_grid_height / (y_grid_max_value - y_grid_min_value);
	}

	/// <summary>
	/// Same scan and scale as the long[] overload, for int data.
	/// </summary>
	public void setDefaultGraphValue(int _x_grid_num, int _y_grid_num, int[] _values)
	{
		x_grid_points_num = _x_grid_num;
		y_grid_points_num = _y_grid_num;

		graph_frame_width = _RectGraphFrame.rect.width;
		graph_frame_height = _RectGraphFrame.rect.height;
		int _value_num = _values.Length;

		y_grid_min_value = _values [0];
		y_grid_max_value = 0;

		for(int i=0; i<_value_num; i++)
		{
			if (_values [i] < y_grid_min_value) {
				y_grid_min_value = _values [i];

			} else if (_values [i] > y_grid_max_value) {
				y_grid_max_value = _values [i];
			}
		}
		is_non_data = false;
		is_one_data = false;

		if (y_grid_min_value == 0 && y_grid_max_value == 0) {
			is_non_data = true;
		} else if (y_grid_min_value != 0 && y_grid_min_value == y_grid_max_value) {
			is_one_data = true;
		}

		x_grid_width = graph_frame_width - (x_grid_gap*2);
		x_grid_offset = x_grid_width / (x_grid_points_num-1);

		setMinMaxBaseValue (y_grid_min_value, y_grid_max_value);
	}

	/// <summary>
	/// Rebuilds the axes, ticks and labels from the fields set by a setDefault… call, which must
	/// run first.
	/// </summary>
	public void drawDefaultGraphFrame()
	{
		int line_pos = 0;
		// A new list replaces the old one; this method does not destroy lines from an earlier
		// call.
		line_list = new List<VectorLine>();

		List<Vector2> line_points = new List<Vector2>();

		if (!_HideXGridLine) {
			line_points.Add (new Vector2 (0, 0));
			line_points.Add (new Vector2 (graph_frame_width, 0));
			line_list.Add (new VectorLine ("Frame Line X", line_points, null, frame_width, LineType.Discrete));
		}

		line_points.Add (new Vector2 (0, 0));
		line_points.Add (new Vector2 (0, graph_frame_height));
		line_list.Add (new VectorLine ("Frame Line Y", line_points, null, frame_width, LineType.Discrete));

		// Each line is drawn, then moved under the frame with its anchors at the lower-left corner
		// and position zero, so its point coordinates become frame-local pixels.
		for (int i = 0; i < line_list.Count; i++)
		{
			line_list[i].SetColor(frame_color);
			line_list[i].Draw();
			line_list[i].rectTransform.SetParent(_RectGraphFrame.transform);
			line_list[i].rectTransform.localScale = Vector2.one;
			line_list[i].rectTransform.anchorMin = Vector2.zero;
			line_list[i].rectTransform.anchorMax = Vector2.zero;
			line_list[i].rectTransform.anchoredPosition = Vector2.zero;


		}

		// line_pos records where the tick lines start in line_list, so line_pos + i addresses the
		// tick just added.
		line_pos = line_list.Count;

		if (!_HideXGridLine) {
			textXGrid = new Text[x_grid_points_num];
			for (int i = 0; i < x_grid_points_num; i++)
			{
				line_points.Clear();
				// The tick sits at the same x as data point i, so each tick lines up with a
				// plotted value.
				line_points.Add (new Vector2 (x_grid_gap + i * x_grid_offset, 0));
				line_points.Add (new Vector2 (x_grid_gap + i * x_grid_offset, xGridHeight));
				line_list.Add (new VectorLine ("X Grid", line_points, null, 2f, LineType.Discrete));

				line_list [line_pos + i].SetColor (frame_color);
				line_list [line_pos + i].Draw ();
				line_list [line_pos + i].rectTransform.SetParent (_RectGraphFrame.transform);
				line_list [line_pos + i].rectTransform.localScale = Vector2.one;
				line_list [line_pos + i].rectTransform.anchorMin = Vector2.zero;
				line_list [line_pos + i].rectTransform.anchorMax = Vector2.zero;
				line_list [line_pos + i].rectTransform.anchoredPosition = Vector2.zero;

				GameObject tmpObj = Instantiate (_TextObject);
				tmpObj.name = string.Format("x grid {0}", i);
				tmpObj.transform.SetParent(_RectGraphFrame.transform);
				textXGrid[i] = tmpObj.GetComponent<Text> ();
				textXGrid[i].rectTransform.localScale = Vector2.one;
				textXGrid[i].rectTransform.anchorMin = Vector2.zero;
				textXGrid[i].rectTransform.anchorMax = Vector2.zero;
				// A top-centre pivot hangs the label below the tick base.
				textXGrid[i].rectTransform.pivot = new Vector2(0.5f, 1.0f);
				textXGrid[i].rectTransform.anchoredPosition = line_points[0];
				textXGrid[i].alignment = TextAnchor.MiddleCenter;

				// With 12 points the labels are months counting back from past_month; with 4
				// points they are quarters.
				if(x_grid_points_num == 12){
					int tmpMonth = past_month - 11 + i;
					textXGrid[i].text = string.Format("{0}", tmpMonth);
				}
				else if(x_grid_points_num == 4){
					int tmpMonth = (past_month / 3) - 4 + i;

					if (tmpMonth < 0){
						textXGrid[i].text = string.Format("{0}/4", 4+tmpMonth+1);
					}
					else
						textXGrid[i].text = string.Format("{0}/4", tmpMonth+1);
				}
				else if (x_grid_points_num == 60){
					// With 60 points, only positions where past_month + i is a multiple of 12 get
					// a label, showing the year. For example, month 3 of 1965 labels i = 9, 21,
					// 33, 45 and 57 with 1961 through 1965.
					if((past_month + i) % 12 == 0)
						textXGrid[i].text = string.Format("\'{0,2:d2}", (past_year-5) + ((past_month + i)/12));
					else
						textXGrid[i].text = string.Empty;
				}

			}
		}
		line_pos = line_list.Count;
		// One more label than steps: 6 steps give 7 lines, from the minimum up to the top.
		textYGrid = new Text[y_grid_points_num+1];

		for (int i = 0; i < (y_grid_points_num+1); i++)
		{
			line_points.Clear();

			if (_SetReverse) {
				if (is_float_type) {
					if(y_grid_min_value_float == 0f){
						line_points.Add (new Vector2 (0, y_grid_height - i * y_grid_offset));
						line_points.Add (new Vector2 (yGridWidth, y_grid_height - i * y_grid_offset));
					}
					else{
						line_points.Add (new Vector2 (0, y_grid_height - (y_grid_gap + i * y_grid_offset)));
						line_points.Add (new Vector2 (yGridWidth, y_grid_height - (y_grid_gap + i * y_grid_offset)));
					}
				} else if (y_grid_min_value == 0) {
					line_points.Add (new Vector2 (0, y_grid_height - i * y_grid_offset));
					line_points.Add (new Vector2 (yGridWidth, y_grid_height - i * y_grid_offset));
				} else {
					line_points.Add (new Vector2 (0, graph_frame_height - (y_grid_gap + i * y_grid_offset)));
					line_points.Add (new Vector2 (yGridWidth, graph_frame_height - (y_grid_gap + i * y_grid_offset)));
				}
			} else {
				if (is_float_type) {
					if(y_grid_min_value_float == 0f){
						line_points.Add (new Vector2 (0, i * y_grid_offset));
						line_points.Add (new Vector2 (yGridWidth, i * y_grid_offset));
					}
					else{
						line_points.Add (new Vector2 (0, y_grid_gap + i * y_grid_offset));
						line_points.Add (new Vector2 (yGridWidth, y_grid_gap + i * y_grid_offset));
					}
				} else if (y_grid_min_value == 0) {
					line_points.Add (new Vector2 (0, i * y_grid_offset));
					line_points.Add (new Vector2 (yGridWidth, i * y_grid_offset));
				} else {
					line_points.Add (new Vector2 (0, y_grid_gap + i * y_grid_offset));
					line_points.Add (new Vector2 (yGridWidth, y_grid_gap + i * y_grid_offset));
				}
			}



			line_list.Add (new VectorLine ("Y Grid", line_points, null, 2f, LineType.Discrete));

			line_list[line_pos + i].SetColor (frame_color);
			line_list[line_pos + i].Draw ();
			line_list[line_pos + i].rectTransform.SetParent (_RectGraphFrame.transform);
			line_list[line_pos + i].rectTransform.localScale = Vector2.one;
			line_list[line_pos + i].rectTransform.anchorMin = Vector2.zero;
			line_list[line_pos + i].rectTransform.anchorMax = Vector2.zero;
			line_list[line_pos + i].rectTransform.anchoredPosition = Vector2.zero;

			GameObject tmpObj = Instantiate (_TextObject);
			tmpObj.name = string.Format("y grid {0}", i);
			tmpObj.transform.SetParent(_RectGraphFrame.transform);
			textYGrid[i] = tmpObj.GetComponent<Text> ();
			textYGrid[i].rectTransform.localScale = Vector2.one;
			textYGrid[i].rectTransform.anchorMin = Vector2.zero;
			textYGrid[i].rectTransform.anchorMax = Vector2.zero;
			textYGrid[i].rectTransform.pivot = new Vector2(1.0f, 0.5f);
			// The label sits 10 pixels left of its tick, right-aligned and centred on it.
			textYGrid[i].rectTransform.anchoredPosition = line_points[0] + Vector2.left*10f;
			textYGrid[i].alignment = TextAnchor.MiddleRight;

			if (is_non_data) {
				if(i == 0)
					textYGrid[i].text = "0";
				else
					textYGrid[i].text = string.Empty;

				if(SceneLoader.gl.GraphIndex == 5 || SceneLoader.gl.GraphIndex == 6){
					if (grid_value >= 1000f)
						textYGrid[i].text = string.Format("{0}", Currency.currencyL(i+1)); // Ranking
					else
						textYGrid[i].text = string.Format("{0}", Currency.currency(i+1)); // Ranking
				}
			} else if (is_one_data) {
				// A single repeated value is labelled the same way as a full range below.
				if (is_float_type) {
					textYGrid [i].text = string.Format ("{0:0.0}", y_grid_min_value_float + i * grid_value);
				} else {
					// Label i is the minimum plus i steps. Steps of 1000 or more use currencyL and
					// smaller ones use currency. Rank graphs add 1 back, because ranks were stored
					// one lower.
					long temp = (long)(y_grid_min_value + i * grid_value);
					if (grid_value >= 1000f)
						textYGrid [i].text = string.Format ("{0}", Currency.currencyL (temp));
					else
						textYGrid [i].text = string.Format ("{0}", Currency.currency (temp));

					if (SceneLoader.gl.GraphIndex == 5 || SceneLoader.gl.GraphIndex == 6) {
						if (grid_value >= 1000f)
							textYGrid [i].text = string.Format ("{0}", Currency.currencyL (temp+1)); // Ranking
						else
							textYGrid [i].text = string.Format ("{0}", Currency.currency (temp+1)); // Ranking
					}
				}
			} else {
				if (is_float_type) {
					textYGrid [i].text = string.Format ("{0:0.0}", y_grid_min_value_float + i * grid_value);
				} else {
					long temp = (long)(y_grid_min_value + i * grid_value);
					if (grid_value >= 1000f)
						textYGrid [i].text = string.Format ("{0}", Currency.currencyL (temp));
					else
						textYGrid [i].text = string.Format ("{0}", Currency.currency (temp));

					if (SceneLoader.gl.GraphIndex == 5 || SceneLoader.gl.GraphIndex == 6) {
						if (grid_value >= 1000f)
							textYGrid [i].text = string.Format ("{0}", Currency.currencyL (temp+1)); // Ranking
						else
							textYGrid [i].text = string.Format ("{0}", Currency.currency (temp+1)); // Ranking
					}
				}
			}

		}
			
	}

	/// <summary>
	/// Plots the values after reversing them, so _values[0] lands at the right edge. It uses the
	/// scale fields from the last setDefault… call. On rank graphs the -1 markers are left out, and
	/// the line runs straight across from the months on either side.
	/// </summary>
	public void drawGraph(long[] _values, Color _line_color)
	{
		// reverse
		int _value_num = _values.Length;
		long[] values = new long[_value_num];
		for(int i=0; i<_value_num; i++){
			values[_value_num-1-i] = _values[i];
		}

		graph_value_num = _value_num;

		List<Vector2> line_points = new List<Vector2>();

		for (int i = 0; i < graph_value_num; i++)
		{
			if (_SetReverse) {
				if (y_grid_min_value == 0) {
					// In reversed mode a value's height is measured down from the top of the grid.
					// With a height of 300 and value_offset 0.1, the value 1000 over a zero
					// minimum sits at 200.
					if ((g.gl.GraphIndex != 5 && g.gl.GraphIndex != 6) || ((g.gl.GraphIndex == 5 || g.gl.GraphIndex == 6) && values[i] >= 0)) { // 랭크 그래프 불필요 값 제외시키기
						if (values [i] == 0) {
							line_points.Add (new Vector2 (x_grid_gap + i * x_grid_offset, y_grid_height));
						} else {
							line_points.Add (new Vector2 (x_grid_gap + i * x_grid_offset, y_grid_height - (value_offset * (values [i] - y_grid_min_value))));
						}
					}
				} else {
					if ((g.gl.GraphIndex != 5 && g.gl.GraphIndex != 6) || ((g.gl.GraphIndex == 5 || g.gl.GraphIndex == 6) && values[i] >= 0)) { // 랭크 그래프 불필요 값 제외시키기
						line_points.Add (new Vector2 (x_grid_gap + i * x_grid_offset, graph_frame_height - (y_grid_gap + value_offset * (values [i] - y_grid_min_value))));
					}
				}
			} else {
				if (y_grid_min_value == 0) {
					//if we are on a ranking graph and this is not a valid value, don't draw it
					if ((g.gl.GraphIndex != 5 && g.gl.GraphIndex != 6) || ((g.gl.GraphIndex == 5 || g.gl.GraphIndex == 6) && values[i] >= 0)) { // 랭크 그래프 불필요 값 제외시키기
						if (values [i] == 0) {
							line_points.Add (new Vector2 (x_grid_gap + i * x_grid_offset, 0));
						} else {
							line_points.Add (new Vector2 (x_grid_gap + i * x_grid_offset, value_offset * (values [i] - y_grid_min_value)));
						}
					}
				} else {
					if ((g.gl.GraphIndex != 5 && g.gl.GraphIndex != 6) || ((g.gl.GraphIndex == 5 || g.gl.GraphIndex == 6) && values[i] >= 0)) { // 랭크 그래프 불필요 값 제외시키기
						// A non-zero minimum lifts every point by y_grid_gap, matching the first
						// grid line.
						line_points.Add (new Vector2 (x_grid_gap + i * x_grid_offset, y_grid_gap + value_offset * (values [i] - y_grid_min_value)));
					}
				}
			}
		}

		// LineType.Continuous joins each point to the next, so the values form one continuous
		// polyline.
		VectorLine line = new VectorLine("graph point", line_points, null, line_width, LineType.Continuous);
		line.SetColor (_line_color);
		// Parented before Draw; the same anchors as the frame make the points frame-local.
		line.rectTransform.SetParent(_RectGraphFrame.transform);
		line.rectTransform.localScale = Vector2.one;
		line.rectTransform.anchorMin = Vector2.zero;
		line.rectTransform.anchorMax = Vector2.zero;
		line.rectTransform.anchoredPosition = Vector2.zero;
		line.Draw();
	}

	/// <summary>
	/// Int version with no reverse mode or rank filtering. It uses LineType.Discrete, which
	/// Vectrosity draws as separate segments between point pairs 0–1, 2–3 and so on.
	/// </summary>
	public void drawGraph(int[] _values, Color _line_color)
	{
		// reverse
		int _value_num = _values.Length;
		long[] values = new long[_value_num];
		for(int i=0; i<_value_num; i++){
			values[_value_num-1-i] = _values[i];
		}
	
		graph_value_num = _value_num;

		List<Vector2> line_points = new List<Vector2>();

		for (int i = 0; i < graph_value_num; i++)
		{
			if (y_grid_min_value == 0) {
				if (values [i] == 0) {
					line_points.Add (new Vector2 (x_grid_gap + i * x_grid_offset, 0));
				} else {
					line_points.Add (new Vector2 (x_grid_gap + i * x_grid_offset, value_offset * (values [i] - y_grid_min_value)));
				}
			} else {
				line_points.Add (new Vector2 (x_grid_gap + i * x_grid_offset, y_grid_gap + value_offset * (values [i] - y_grid_min_value)));
			}
		}

		VectorLine line = new VectorLine("graph point", line_points, null, line_width, LineType.Discrete);
		line.SetColor (_line_color);
		line.rectTransform.SetParent(_RectGraphFrame.transform);
		line.rectTransform.localScale = Vector2.one;
		line.rectTransform.anchorMin = Vector2.zero;
		line.rectTransform.anchorMax = Vector2.zero;
		line.rectTransform.anchoredPosition = Vector2.zero;

		line.Draw();
	}
//float
	public void setDefaultGraphMinMaxValue(int _x_grid_num, int _y_grid_num, float _min, float _max)
	{
		is_float_type = true;
		x_grid_points_num = _x_grid_num;
		y_grid_points_num = _y_grid_num;

		graph_frame_width = _RectGraphFrame.rect.width;
		graph_frame_height = _RectGraphFrame.rect.height;
		y_grid_min_value_float = _min;
		y_grid_max_value_float = _max;
		is_non_data = false;
		is_one_data = false;

		if (y_grid_min_value_float == 0 && y_grid_max_value_float == 0) {
			is_non_data = true;
		} else if (y_grid_min_value_float != 0 && y_grid_min_value_float == y_grid_max_value_float) {
			is_one_data = true;
		}

		x_grid_width = graph_frame_width - (x_grid_gap*2f);
		x_grid_offset = x_grid_width / (x_grid_points_num-1);
		 
		if (y_grid_min_value_float == 0) {
			y_grid_height = graph_frame_height - y_grid_gap;
		} else {
			y_grid_height = graph_frame_height - y_grid_gap*2f;
		}

		// Here there are y_grid_points_num - 1 steps, one fewer than the integer setup uses.
		y_grid_offset = y_grid_height / (y_grid_points_num-1);
		value_offset = y_grid_height / (y_grid_max_value_float - y_grid_min_value_float);

		grid_value = (y_grid_max_value_float - y_grid_min_value_float) / (y_grid_points_num-1);
	}

	/// <summary>
	/// Scans float values like the integer version, with the maximum starting at 0.
	/// </summary>
	public void setDefaultGraphValue(int _x_grid_num, int _y_grid_num, float[] _values)
	{
		is_float_type = true;
		x_grid_points_num = _x_grid_num;
		y_grid_points_num = _y_grid_num;

		graph_frame_width = _RectGraphFrame.rect.width;
		graph_frame_height = _RectGraphFrame.rect.height;
		int _value_num = _values.Length;

		y_grid_min_value_float = _values [0];
		y_grid_max_value_float = 0f;

		for(int i=0; i<_value_num; i++)
		{
			if (_values [i] < y_grid_min_value_float) {
				y_grid_min_value_float = _values [i];

			} else if (_values [i] > y_grid_max_value_float) {
				y_grid_max_value_float = _values [i];
			}
		}
		is_non_data = false;
		is_one_data = false;

		if (y_grid_min_value_float == 0 && y_grid_max_value_float == 0) {
			is_non_data = true;
		} else if (y_grid_min_value_float != 0 && y_grid_min_value_float == y_grid_max_value_float) {
			is_one_data = true;
		}

		x_grid_width = graph_frame_width - (x_grid_gap*2f);
		x_grid_offset = x_grid_width / (x_grid_points_num-1);
		value_offset = y_grid_height / (y_grid_max_value_float - y_grid_min_value_float);

		grid_value = (y_grid_max_value_float - y_grid_min_value_float) / (y_grid_points_num-1);
	}
//end float
	public void drawGraph(float[] _values, Color _line_color)
	{
		// reverse
		int _value_num = _values.Length;
		float[] values = new float[_value_num];
		for(int i=0; i<_value_num; i++)
			values[_value_num-1-i] = _values[i];

		graph_value_num = _value_num;

		List<Vector2> line_points = new List<Vector2>();

		for (int i = 0; i < graph_value_num; i++)
		{
			if (y_grid_min_value_float == 0) {
				if (values [i] == 0f) {
					line_points.Add (new Vector2 (x_grid_gap + i * x_grid_offset, 0));
				} else {
					line_points.Add (new Vector2 (x_grid_gap + i * x_grid_offset, value_offset * (values [i] - y_grid_min_value_float)));
				}
			} else {
				line_points.Add (new Vector2 (x_grid_gap + i * x_grid_offset, y_grid_gap + value_offset * (values [i] - y_grid_min_value_float)));
			}
		}

		VectorLine line = new VectorLine("graph point", line_points, null, line_width, LineType.Discrete);
		line.SetColor (_line_color);
		line.Draw();
		line.rectTransform.SetParent(_RectGraphFrame.transform);
		line.rectTransform.localScale = Vector2.one;
		line.rectTransform.anchorMin = Vector2.zero;
		line.rectTransform.anchorMax = Vector2.zero;
		line.rectTransform.anchoredPosition = Vector2.zero;
	}




	/// <summary>
	/// Shortens a value according to the size of the axis top: at 10^12 or more it shows billions
	/// with B, at 10^9 millions with M, and at 10^6 thousands with K. With a top of 5,000,000,000,
	/// the value 2,500,000,000 becomes currency(2500) plus M.
	/// </summary>
	private string getConversionValue(long value)
	{
		string returnStr;

		if (y_grid_max_value >= 1000000000000) {
			returnStr = Currency.currency((int)(value / 1000000000)) + "B";
		} else if (y_grid_max_value >= 1000000000) {
			returnStr = Currency.currency((int)(value / 1000000)) + "M";
		} else if (y_grid_max_value >= 1000000) {
			returnStr = Currency.currency((int)(value / 1000)) + "K";
		} else {
			returnStr = Currency.currency((int)value);
		}

		return returnStr;
	}

	public void OnDestroy()
	{
		// Removes the VectorCanvas, then destroys this graph's own GameObject.
		removeGraph();
		// vector관련 메모리 해제
		Debug.Log("Remove Vector Canvas [Remove Line]");
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Empties line_list without destroying its lines, then destroys the active object named
	/// VectorCanvas if GameObject.Find returns one.
	/// </summary>
	public void removeGraph()
	{
		if (line_list != null)
		{
			line_list.Clear();
		}

		GameObject obj = GameObject.Find("VectorCanvas");

		if(obj != null)
		{
			Destroy(obj);
		}
	}
}
