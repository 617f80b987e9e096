/*
 * Shows how the selected route is trending: its latest net profit, occupancy and passenger or
 * cargo count, each with an arrow and a difference against an earlier history entry. It also shows
 * the per-class occupancy and three line graphs. Start loads the strings and fills the text at
 * once. The graphs are drawn by a coroutine a short delay later, which copies the route's history
 * into the shared gl.GraphData grid and has one GraphView draw each row into its panel. Close
 * stops that coroutine, tears down the Vectrosity canvas and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouteTrend : MonoBehaviour
{
    /// <summary>
    /// Length of each route history array that is read here. Index 0 is the value shown as current,
    /// and index 12 is the farthest entry used.
    /// </summary>
    private const int HISTORY_NUM = 13;
    public Text textTitle;
    public Text textProfitText;
    public Text textProfit;
    public Image imageProfitVariation;
    public Text textProfitVariation;
    public Text textOccupancyText;
    public Text textOccupancy;
    public Image imageOccupancyVariation;
    public Text textOccupancyVariation;
    public Text textPassengerText;
    public Text textPassenger;
    public Image imagePassengerVariation;
    public Text textPassengerVariation;
    public Image imageEcoState;
    public Text textEcoPer;
    public Image imageBusState;
    public Text textBusPer;
    public Image imageFirstState;
    public Text textFirstPer;
    public Image imageProfitGraph;
    public Image imageOccupancyGraph;
    public Image imagePassengerGraph;
    public Sprite spriteArrowUp;
    public Sprite spriteArrowDown;
    public Sprite spriteCargo;
    /// <summary>
    /// Created in Start before updateText and updateView run, since both read from it.
    /// </summary>
    private Etc.Classes.Lang.Lang lang;

    private void Start()
    {
        this.lang = new Etc.Classes.Lang.Lang("language", "routemanagement_" + SceneLoader.gl.Language);
        this.updateText();
        this.updateView();
        this.StartCoroutine(this.Init());
    }

    /// <summary>
    /// Defers updateGraph by 0.01 seconds of scaled game time, so the graphs are drawn after Start
    /// has finished. With a time scale of 0 the wait would not end.
    /// </summary>
    private System.Collections.IEnumerator Init()
    {
        yield return new WaitForSeconds(0.01f);
        this.updateGraph();
    }

    private void updateText()
    {
        if (SceneLoader.gl == null)
            return;

        this.textTitle.text = this.lang.getString("route_trend");
        this.textProfitText.text = this.lang.getString("netprofit");
        this.textOccupancyText.text = this.lang.getString("occupancy");
    }

    private void updateView()
    {
        if (SceneLoader.gl == null)
            return;

        // A classify value of 0 is treated as a passenger route, and any other value as cargo.
        // Cargo also swaps the economy icon to the cargo sprite.
        if (SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].classify == 0)
        {
            this.textPassengerText.text = this.lang.getString("passengers");
            this.imageEcoState.gameObject.SetActive(true);
            this.imageBusState.gameObject.SetActive(true);
            this.imageFirstState.gameObject.SetActive(true);
        }
        else
        {
            this.textPassengerText.text = this.lang.getString("cargo_volume");
            this.imageEcoState.sprite = this.spriteCargo;
            this.imageEcoState.gameObject.SetActive(false);
            this.imageBusState.gameObject.SetActive(false);
            this.imageFirstState.gameObject.SetActive(false);
        }

        // These three checks run after the classify branch, so each class icon's final visibility
        // is set only by gl.ClassCheck. For example, a cargo route with ClassCheck[0] set to 1
        // still shows the economy icon.
        if (SceneLoader.gl.ClassCheck[0] == 0)
        {
            this.imageEcoState.gameObject.SetActive(false);
        }
        else
        {
            this.imageEcoState.gameObject.SetActive(true);
        }

        if (SceneLoader.gl.ClassCheck[1] == 0)
        {
            this.imageBusState.gameObject.SetActive(false);
        }
        else
        {
            this.imageBusState.gameObject.SetActive(true);
        }

        if (SceneLoader.gl.ClassCheck[2] == 0)
        {
            this.imageFirstState.gameObject.SetActive(false);
        }
        else
        {
            this.imageFirstState.gameObject.SetActive(true);
        }

        // Chooses which history entry the current value is compared with. When IncrementRoutes is
        // 0, the comparison is with the previous entry (index 1). Otherwise it is with the oldest
        // entry (index 12).
        int timeVariation = 0;
        if (SceneLoader.gl.IncrementRoutes == 0)
        {
            timeVariation = 1;
        }
        else
        {
            timeVariation = HISTORY_NUM - 1;
        }

        this.textProfit.text = "$" + Currency.currency(SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit[0]) + "K";
        // A positive difference shows a green up arrow and the gain. For example, profit[0]=150
        // and profit[12]=100 shows "50K".
        if (SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit[0] - SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit[timeVariation] > 0)
        {
            this.imageProfitVariation.sprite = this.spriteArrowUp;
            this.imageProfitVariation.gameObject.SetActive(true);
            this.textProfitVariation.text = Currency.currency(SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit[0] - SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit[timeVariation]) + "K";
            this.textProfitVariation.color = SceneLoader.gl.Green;
        }
        else if (SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit[0] - SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit[timeVariation] < 0)
        {
            this.imageProfitVariation.sprite = this.spriteArrowDown;
            this.imageProfitVariation.gameObject.SetActive(true);
            this.textProfitVariation.text = Currency.currency(SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit[timeVariation] - SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit[0]) + "K";
            this.textProfitVariation.color = SceneLoader.gl.Red;
        }
        else
        {
            // On no change, only the arrow is hidden, and the variation text keeps whatever it
            // held before.
            this.imageProfitVariation.gameObject.SetActive(false);
        }

        this.textOccupancy.text = SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy[0].ToString() + "%";
        if (SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy[0] - SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy[timeVariation] > 0)
        {
            this.imageOccupancyVariation.sprite = this.spriteArrowUp;
            this.imageOccupancyVariation.gameObject.SetActive(true);
            // The occupancy difference is formatted with Currency.currency like money, but with
            // "%" appended instead of "K".
            this.textOccupancyVariation.text = Currency.currency(SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy[0] - SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy[timeVariation]) + "%";
            this.textOccupancyVariation.color = SceneLoader.gl.Green;
        }
        else if (SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy[0] - SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy[timeVariation] < 0)
        {
            this.imageOccupancyVariation.sprite = this.spriteArrowDown;
            this.imageOccupancyVariation.gameObject.SetActive(true);
            this.textOccupancyVariation.text = Currency.currency(SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy[timeVariation] - SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy[0]) + "%";
            this.textOccupancyVariation.color = SceneLoader.gl.Red;
        }
        else
        {
            this.imageOccupancyVariation.gameObject.SetActive(false);
        }

        // Passenger or cargo counts get no unit suffix, whichever mode the route is in.
        this.textPassenger.text = Currency.currency(SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger[0]);
        if (SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger[0] - SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger[timeVariation] > 0)
        {
            this.imagePassengerVariation.sprite = this.spriteArrowUp;
            this.imagePassengerVariation.gameObject.SetActive(true);
            this.textPassengerVariation.text = Currency.currency(SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger[0] - SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger[timeVariation]);
            this.textPassengerVariation.color = SceneLoader.gl.Green;
        }
        else if (SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger[0] - SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger[timeVariation] < 0)
        {
            this.imagePassengerVariation.sprite = this.spriteArrowDown;
            this.imagePassengerVariation.gameObject.SetActive(true);
            this.textPassengerVariation.text = Currency.currency(SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger[timeVariation] - SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger[0]);
            this.textPassengerVariation.color = SceneLoader.gl.Red;
        }
        else
        {
            this.imagePassengerVariation.gameObject.SetActive(false);
        }

        // Per-class occupancy is written for all three classes, even when their icons are hidden.
        this.textEcoPer.text = SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy_class[0].ToString() + "%";
        this.textBusPer.text = SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy_class[1].ToString() + "%";
        this.textFirstPer.text = SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy_class[2].ToString() + "%";
    }

    /// <summary>
    /// Fills rows 0, 1 and 2 of the shared gl.GraphData with profit, occupancy and passengers. Each
    /// AddGraph call then selects its row through start_array_idx.
    /// </summary>
    private void updateGraph()
    {
        for (int h = 0; h < HISTORY_NUM; h++)
        {
            // Reverses the order: history index h goes to column 12 - h, so the latest value (h=0)
            // lands in the last column and index 12 lands in column 0. Profit is multiplied by
            // 1000 before it is stored.
            SceneLoader.gl.GraphData[0, HISTORY_NUM - 1 - h] = SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].profit[h] * 1000;
            SceneLoader.gl.GraphData[1, HISTORY_NUM - 1 - h] = SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].occupancy[h];
            SceneLoader.gl.GraphData[2, HISTORY_NUM - 1 - h] = SceneLoader.gl.Route[SceneLoader.gl.CompanyIndex, SceneLoader.gl.SelectedRoute].passenger[h];
        }

        this.AddGraph(0, 1, SceneLoader.gl.Yellow, 2.5f, Color.white, 2.5f, HISTORY_NUM, 2, "", "", 0, this.imageProfitGraph);
        // Only the occupancy graph passes a y_max_value of 100, while the profit and passenger
        // graphs pass 0.
        this.AddGraph(1, 1, new Color(0f, 1f, 1f), 2.5f, Color.white, 2.5f, HISTORY_NUM, 2, "", "", 100, this.imageOccupancyGraph);
        this.AddGraph(2, 1, SceneLoader.gl.Green, 2.5f, Color.white, 2.5f, HISTORY_NUM, 2, "", "", 0, this.imagePassengerGraph);
    }

    /// <summary>
    /// Copies every argument onto a fresh GraphView and has it draw from gl into the given panel's
    /// RectTransform, so no GraphView is kept after the call.
    /// </summary>
    private void AddGraph(int start_array_idx, int lines, Color line_color, float line_width, Color frame_color, float frame_width, int x_points, int x_grid_gap, string x_axis_label, string y_axis_label, long y_max_value, Image _panel)
    {
        var gv = new GraphView();
        gv.start_array_idx = start_array_idx;
        gv.lines = lines;
        gv.line_color = line_color;
        gv.line_width = line_width;
        gv.frame_color = frame_color;
        gv.frame_width = frame_width;
        gv.x_points = x_points;
        gv.x_grid_gap = x_grid_gap;
        gv.x_axis_label = x_axis_label;
        gv.y_axis_label = y_axis_label;
        gv.y_max_value = y_max_value;
        gv.drawGraph(SceneLoader.gl, _panel.rectTransform);
    }

    public void Close()
    {
        // The coroutine is stopped by its method name, which is needed if Close runs before the
        // delayed graph drawing.
        this.StopCoroutine("Init");
        SceneLoader.gl.PlaySound_ClosingPage();
        // Destroys the Vectrosity VectorLine canvas object first, then the panel itself.
        Destroy(Vectrosity.VectorLine.canvas.gameObject);
        Destroy(this.gameObject);
    }
}
