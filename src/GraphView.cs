/*
 * Plots one or more rows of a shared long-valued data table as line charts inside a given
 * RectTransform, using Vectrosity lines on VectorLine.canvas and UI Text labels for the axes and
 * grid values. The constructor creates the two axis-name labels, five Y grid labels and ten X grid
 * labels once and scales their font sizes to the screen. drawGraph then moves and retexts those
 * same labels on every call. Before calling it, set the public fields that pick the rows
 * (start_array_idx, lines), the column count (x_points), the X tick spacing, the colors, the
 * widths and an optional fixed Y maximum.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Vectrosity;

public class GraphView : MonoBehaviour {
    /// <summary>
    /// Screen scale relative to a 1280x960 reference, the mean of the width and height ratios; at
    /// 1920x1080 it is (1.5 + 1.125) / 2 = 1.3125. It scales font sizes and the frame and data line
    /// widths.
    /// </summary>
    private float average_ratio = 1f;
    private List<VectorLine> line_list;
    private Text labelXLabel;
    private Text labelYLabel;
    /// <summary>
    /// drawGraph can place at most ten X ticks, and its Y loop uses exactly five slots, for -2 to 2
    /// half-steps from the zero line.
    /// </summary>
    private Text[] labelXGrid;
    private Text[] labelYGrid;
    private Canvas mother;
    /// <summary>
    /// World-space bottom-left corner of the target rect, refreshed by each drawGraph call.
    /// </summary>
    private Vector2 position;
    [HideInInspector]
    public Color line_color;
    [HideInInspector]
    public Color frame_color;
    [HideInInspector]
    public string x_axis_label;
    [HideInInspector]
    public string y_axis_label;
    [HideInInspector]
    public float line_width;
    [HideInInspector]
    public float frame_width;
    [HideInInspector]
    public int start_array_idx;
    [HideInInspector]
    public int lines;
    [HideInInspector]
    public int x_points;
    [HideInInspector]
    public int x_grid_gap;
    /// <summary>
    /// Zero lets drawGraph pick the top of the Y scale from the data; any other value is used as
    /// the top directly.
    /// </summary>
    public long y_max_value;
    /// <summary>
    /// Top and bottom of the plotted Y range from the last drawGraph call; getConversionValue picks
    /// its unit suffix from the top.
    /// </summary>
    private long y_grid_max_value;
    private long y_grid_min_value;

    public GraphView() {
        average_ratio = (Screen.width / 1280f + Screen.height / 960f) / 2f;
        labelXGrid = new Text[10];
        labelYGrid = new Text[5];
        line_list = new List<VectorLine>();
        // Every label is parented to the Vectrosity canvas, the same canvas the lines are drawn
        // on.
        mother = VectorLine.canvas;
        GameObject infoLabel = Resources.Load<GameObject>("Prefabs/Graph/Coordinate Label");
        GameObject labelX = GameObject.Instantiate(infoLabel);
        GameObject labelY = GameObject.Instantiate(infoLabel);
        labelX.transform.SetParent(mother.transform);
        labelY.transform.SetParent(mother.transform);
        labelXLabel = labelX.GetComponent<Text>();
        labelYLabel = labelY.GetComponent<Text>();
        labelXLabel.rectTransform.anchoredPosition = new Vector2(0f, 0f);
        labelYLabel.rectTransform.anchoredPosition = new Vector2(0f, 0f);
        labelXLabel.rectTransform.localScale = new Vector3(1f, 1f, 1f);
        labelYLabel.rectTransform.localScale = new Vector3(1f, 1f, 1f);
        // Font sizes are scaled once here and truncated to whole points, so later redraws do not
        // grow them.
        labelXLabel.fontSize = (int)(labelXLabel.fontSize * average_ratio);
        labelYLabel.fontSize = (int)(labelYLabel.fontSize * average_ratio);
        labelX = null;
        labelY = null;
        infoLabel = null;

        infoLabel = Resources.Load<GameObject>("Prefabs/Graph/Y Grid Label");
        for (int i = 0; i < labelYGrid.Length; i++) {
            labelYGrid[i] = GameObject.Instantiate(infoLabel).GetComponent<Text>();
            labelYGrid[i].rectTransform.SetParent(mother.transform);
            labelYGrid[i].rectTransform.anchoredPosition = new Vector2(0f, 0f);
            labelYGrid[i].rectTransform.localScale = new Vector3(1f, 1f, 1f);
            labelYGrid[i].name = "Label Y Grid";
            labelYGrid[i].fontSize = (int)(labelYGrid[i].fontSize * average_ratio);
        }

        infoLabel = null;
        infoLabel = Resources.Load<GameObject>("Prefabs/Graph/X Grid Label");
        for (int i = 0; i < labelXGrid.Length; i++) {
            labelXGrid[i] = GameObject.Instantiate(infoLabel).GetComponent<Text>();
            labelXGrid[i].rectTransform.SetParent(mother.transform);
            labelXGrid[i].rectTransform.anchoredPosition = new Vector2(0f, 0f);
            labelXGrid[i].rectTransform.localScale = new Vector3(1f, 1f, 1f);
            labelXGrid[i].name = "Label X Grid";
            labelXGrid[i].fontSize = (int)(labelXGrid[i].fontSize * average_ratio);
        }

        infoLabel = null;
    }
    /// <summary>
    /// Reads rows start_array_idx to start_array_idx + lines - 1 and columns 0 to x_points - 1 of
    /// gl.GraphData, draws them inside rt, and labels the last column from gl.TurnNum. x_grid_gap
    /// must be non-zero, and x_points / x_grid_gap must not exceed ten, the number of X grid
    /// labels.
    /// </summary>
    public void drawGraph(Global gl, RectTransform rt) {
        float wratio = Screen.width / 1280f;
        float hratio = Screen.height / 960f;
        Vector3[] cp = new Vector3[4];
        cp[0] = new Vector3(rt.rect.xMin, rt.rect.yMin, 0f);
        cp[1] = new Vector3(rt.rect.xMin, rt.rect.yMax, 0f);
        cp[2] = new Vector3(rt.rect.xMax, rt.rect.yMin, 0f);
        cp[3] = new Vector3(rt.rect.xMax, rt.rect.yMax, 0f);
        // GetWorldCorners overwrites all four entries in the order bottom-left, top-left,
        // top-right, bottom-right, so the width is top-right x minus bottom-left x and the height
        // is top-right y minus bottom-right y.
        rt.GetWorldCorners(cp);
        Rect frame = new Rect(cp[0].x, cp[0].y, (cp[2].x - cp[0].x), (cp[2].y - cp[3].y));
        position = cp[0];

        // Plot area inside the rect: insets of 40 left, 30 right, 70 top and 60 bottom at the
        // 1280x960 reference, each scaled on its own axis.
        float frame_DrawOriginX = position.x + 40f * wratio;
        float frame_DrawOriginXMax = position.x + frame.width - 30f * wratio;
        float frame_DrawOriginYMax = position.y + frame.height - 70f * hratio;
        float frame_DrawOriginYMin = position.y + 60f * hratio;
        float graphOrigin_Y;

        // Min and max over every plotted value, seeded from the first value of the first row so no
        // sentinel is needed.
        long total_min = gl.GraphData[start_array_idx, 0];
        long total_max = gl.GraphData[start_array_idx, 0];
        for (int k = start_array_idx; k < start_array_idx + lines; k++) {
            for (int i = 0; i < x_points; i++) {
                if (gl.GraphData[k, i] > total_max) {
                    total_max = gl.GraphData[k, i];
                }

                if (gl.GraphData[k, i] < total_min) {
                    total_min = gl.GraphData[k, i];
                }
            }
        }

        // This floor of 100 keeps the automatic scale at 200 or more, even for small or
        // all-negative data.
        if (total_max < 100) {
            total_max = 100;
        }

        // Finds the largest power of ten not above total_max, then rounds up to the next multiple
        // of it. For 3456 the loop passes 10, 100 and 1000, stops at 10000 and steps back to 1000,
        // giving (3 + 1) * 1000 = 4000; for exactly 100 it gives 200, so the automatic top always
        // lies strictly above the maximum.
        if (y_max_value == 0) {
            y_grid_max_value = 10;
            for (int i = 0; i < 20; i++) {
                if (total_max < y_grid_max_value) {
                    y_grid_max_value = (long)(y_grid_max_value * 0.1);
                    break;
                }

                y_grid_max_value *= 10;
            }

            y_grid_max_value = ((total_max / y_grid_max_value) + 1) * y_grid_max_value;
        }
        else {
            y_grid_max_value = y_max_value;
        }

        // Positive data starts the axis at zero; otherwise the lowest value, zero or negative,
        // becomes the bottom.
        if (total_min > 0) {
            y_grid_min_value = 0;
        }
        else {
            y_grid_min_value = total_min;
        }

        // Screen y of the value zero, placed max / (max - min) of the way down from the top of the
        // plot area. With top 800, bottom 100, max 4000 and min -1000 it is -700 * 4000 / 5000 +
        // 800 = 240; with min 0 it falls on the bottom edge.
        graphOrigin_Y = ((frame_DrawOriginYMin - frame_DrawOriginYMax) * y_grid_max_value) / (y_grid_max_value - y_grid_min_value) + frame_DrawOriginYMax;

        // x_gap is the width of one column, and y_gap_factor is the pixel height that stands for
        // y_grid_max_value above the zero line, so a value v is drawn at graphOrigin_Y + v /
        // y_grid_max_value * y_gap_factor.
        float x_gap = ((frame_DrawOriginXMax - frame_DrawOriginX) / x_points);
        float y_gap_factor = (frame_DrawOriginYMax - graphOrigin_Y);
        labelXLabel.text = x_axis_label;
        // Setting position first and then nudging anchoredPosition puts the X-axis name at the
        // right end of the zero line, 16 scaled units above it.
        labelXLabel.rectTransform.position = new Vector2(frame_DrawOriginXMax - (30f * wratio), graphOrigin_Y);
        labelXLabel.rectTransform.anchoredPosition = new Vector2(labelXLabel.rectTransform.anchoredPosition.x, labelXLabel.rectTransform.anchoredPosition.y + (16f * hratio));

        labelYLabel.text = y_axis_label;
        // The Y-axis name sits near the top-left of the plot area; its 30-unit lift is not scaled
        // by hratio.
        labelYLabel.rectTransform.position = new Vector2(frame_DrawOriginX, frame_DrawOriginYMax - (40f * hratio));
        labelYLabel.rectTransform.anchoredPosition = new Vector2(labelYLabel.rectTransform.anchoredPosition.x, labelYLabel.rectTransform.anchoredPosition.y + (30f));

        // Old lines are destroyed here rather than after drawing, so a redraw replaces them.
        VectorLine.Destroy(line_list);
        line_list.Clear();

        Vector2[] arr = new Vector2[2];
        // Scaled into a local, so a redraw does not scale the stored width again.
        float scaled_frame_width = frame_width * average_ratio;
        // Clamping with the value itself as the upper bound only sets a minimum width of 1.
        scaled_frame_width = Mathf.Clamp(scaled_frame_width, 1f, scaled_frame_width);
        // The vertical frame line spans the full plot height at the left edge; the horizontal one
        // follows the zero line and runs 5 scaled units past the right edge.
        arr[0] = new Vector2(frame_DrawOriginX, frame_DrawOriginYMax);
        arr[1] = new Vector2(frame_DrawOriginX, frame_DrawOriginYMin);
        line_list.Add(new VectorLine("Frame Line X", new List<Vector2>(arr), null, scaled_frame_width, LineType.Continuous));
        line_list[0].SetColor(frame_color);

        arr[0] = new Vector2(frame_DrawOriginX, graphOrigin_Y);
        arr[1] = new Vector2(frame_DrawOriginXMax + (5f * wratio), graphOrigin_Y);
        line_list.Add(new VectorLine("Frame Line Y", new List<Vector2>(arr), null, scaled_frame_width, LineType.Continuous));
        line_list[1].SetColor(frame_color);

        int label_grid_draw_count = 0;
        // One tick every x_grid_gap columns, at the x of data column (i + 1) * x_grid_gap - 1,
        // with its label 10 units below the zero line. Integer division drops a partial group at
        // the end; with 12 points and a gap of 3, four ticks are drawn.
        for (int i = 0; i < x_points / x_grid_gap; i++) {
            arr[0] = new Vector2(frame_DrawOriginX + ((i + 1) * x_grid_gap * x_gap), graphOrigin_Y);
            arr[1] = new Vector2(frame_DrawOriginX + ((i + 1) * x_grid_gap * x_gap), graphOrigin_Y - (6f * hratio));
            line_list.Add(new VectorLine("X Grid", new List<Vector2>(arr), null, 2f, LineType.Continuous));
            labelXGrid[i].rectTransform.position = new Vector2(frame_DrawOriginX + ((i + 1) * x_grid_gap * x_gap), graphOrigin_Y - (10f * hratio));
            label_grid_draw_count++;
        }

        // Labels past the ticks drawn are hidden.
        for (int i = label_grid_draw_count; i < labelXGrid.Length; i++) {
            labelXGrid[i].gameObject.SetActive(false);
        }

        // Five Y ticks at half-steps of y_gap_factor: i = -2 is the top (y_grid_max_value), -1 is
        // half of it, 0 is the zero line, and 1 and 2 mirror them below zero. A tick is kept only
        // if it lies strictly above the bottom edge; the rest get an empty label.
        for (int i = (-1) * 2; i < 3; i++) {
            if (graphOrigin_Y - (y_gap_factor * 0.5f) * i > frame_DrawOriginYMin) {
                arr[0] = new Vector2(frame_DrawOriginX, graphOrigin_Y - (y_gap_factor * 0.5f) * i);
                arr[1] = new Vector2(frame_DrawOriginX - (6f * wratio), graphOrigin_Y - (y_gap_factor * 0.5f) * i);
                line_list.Add(new VectorLine("Y Grid", new List<Vector2>(arr), null, 2f, LineType.Continuous));
                if (i == 0) {
                    labelYGrid[i + 2].text = "0";
                }
                else {
                    // The label value is -(max / 2) * i with integer halving; with a top of 4000,
                    // i = -2 reads 4K and i = 1 reads -2K.
                    labelYGrid[i + 2].text = getConversionValue((-1) * (y_grid_max_value / 2) * i);
                }

                labelYGrid[i + 2].rectTransform.position = new Vector2(frame_DrawOriginX - (10f * wratio), graphOrigin_Y - (y_gap_factor * 0.5f) * i);
            }
            else {
                labelYGrid[i + 2].text = string.Empty;
            }
        }

        // label_turn is TurnNum % 12, and label_year gains one per 12 turns. A remainder of 0
        // becomes 12 of the previous year, so TurnNum 12 gives 12 and 1960, and TurnNum 25 gives 1
        // and 1962. Both describe the last column.
        int label_turn = gl.TurnNum % 12 + 1 - 1;
        int label_year = 1960 + gl.TurnNum / 12;

        if (label_turn == 0) {
            label_turn = 12;
            label_year = label_year - 1;
        }

        int k2 = x_points;
        // With fewer points than one grid gap, the counter moves forward by x_grid_gap - x_points
        // steps with the same 13-to-1 wrap, and the labelling loop starts from 4.
        if (x_points < x_grid_gap) {
            for (int i = x_points; i < x_grid_gap; i++) {
                label_turn++;
                if (label_turn == 13) {
                    label_turn = 1;
                    label_year = label_year + 1;
                }
            }

            k2 = 4;
        }

        // Walks the columns from the last back to the first, stepping the turn back by one each
        // time and wrapping from 0 to 12 of the previous year. A column divisible by x_grid_gap
        // writes label i / x_grid_gap - 1, the tick at that column. With 12 points, a gap of 3 and
        // turn 1 of 1962, labels 3 to 0 read 1/62', 10, 7 and 4.
        for (int i = k2; i > 0; i--) {
            if (i % x_grid_gap == 0) {
                // The year suffix is added only when the turn falls within the first x_grid_gap of
                // the cycle; Remove(0, 2) keeps the last two digits of a four-digit year.
                if (label_turn <= x_grid_gap) {
                    string year = label_year.ToString();
                    year = year.Remove(0, 2);
                    labelXGrid[(i / x_grid_gap) - 1].text = string.Format("{0}/{1}'", label_turn, year);
                }
                else {
                    labelXGrid[(i / x_grid_gap) - 1].text = label_turn.ToString();
                }
            }

            label_turn--;
            if (label_turn == 0) {
                label_turn = 12;
                label_year = label_year - 1;
            }
        }

        float scaled_line_width = line_width * average_ratio;
        scaled_line_width = Mathf.Clamp(scaled_line_width, 1f, scaled_line_width);
        for (int i = start_array_idx; i < start_array_idx + lines; i++) {
            Color temp_line = Color.white;
            // A single row uses line_color. Otherwise the color depends on the absolute row index,
            // not its offset from start_array_idx: rows 0 to 3 get light blue, green, red and
            // yellow, and any later row gets light cyan.
            if (lines == 1) {
                temp_line = line_color;
            }
            else if (i == 0) {
                temp_line = new Color(128f / 255f, 128f / 255f, 1f);
            }
            else if (i == 1) {
                temp_line = new Color(128f / 255f, 1f, 128f / 255f);
            }
            else if (i == 2) {
                temp_line = new Color(1f, 128f / 255f, 128f / 255f);
            }
            else if (i == 3) {
                temp_line = new Color(1f, 1f, 128f / 255f);
            }
            else {
                temp_line = new Color(128f / 255f, 1f, 1f);
            }

            // Each pair of neighboring points becomes its own VectorLine, giving x_points - 1
            // segments per row. arr is reused because each new List copies it, and arr[0] carries
            // the previous end point forward. Negative values fall below graphOrigin_Y.
            arr[0] = new Vector2(frame_DrawOriginX + x_gap, graphOrigin_Y + (gl.GraphData[i, 0] / (float)y_grid_max_value) * y_gap_factor);
            for (int j = 1; j < x_points; j++) {
                arr[1] = new Vector2(frame_DrawOriginX + x_gap * (j + 1), graphOrigin_Y + (gl.GraphData[i, j] / (float)y_grid_max_value) * y_gap_factor);
                line_list.Add(new VectorLine("Graph Line", new List<Vector2>(arr), null, scaled_line_width, LineType.Continuous));
                line_list[line_list.Count - 1].SetColor(temp_line);
                arr[0] = arr[1];
            } //for 점
        }

        // Lines are drawn and kept in line_list until the next call destroys them.
        for (int i = 0; i < line_list.Count; i++) {
            line_list[i].Draw();
        }

        // Sets the Vectrosity canvas to sorting order -5, so it renders behind canvases with a
        // higher order; the value is assigned only when it differs.
        if (VectorLine.canvas.sortingOrder != -5) {
            VectorLine.canvas.sortingOrder = -5;
        }
    }

    /// <summary>
    /// Uses the unit picked by y_grid_max_value, not by the value, so all Y labels share one
    /// suffix. The division truncates toward zero, so 1250 under a top of 2500 reads 1K.
    /// </summary>
    private string getConversionValue(long value) {
        string value_label = string.Empty;
        if (y_grid_max_value >= 1000000000000) {
            value_label = ((int)(value / 1000000000000)).ToString() + "T";
        }
        else if (y_grid_max_value >= 1000000000) {
            value_label = ((int)(value / 1000000000)).ToString() + "B";
        }
        else if (y_grid_max_value >= 1000000) {
            value_label = ((int)(value / 1000000)).ToString() + "M";
        }
        else if (y_grid_max_value >= 1000) {
            value_label = ((int)(value / 1000)).ToString() + "K";
        }
        else {
            value_label = ((int)value).ToString();
        }

        return value_label;
    }
}
