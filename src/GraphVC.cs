/*
 * Builds and draws a single-line history chart chosen by the shared GraphIndex. Start takes the
 * shared Global. Init then copies the chosen history series into row 0 of the shared GraphData
 * array, trims the leading zero columns, looks up a localized title, and starts a coroutine that
 * hands the data to a GraphView for drawing onto graphPanel. OnTouchClose removes the Vectrosity
 * canvas and this object.
 */
using System.Collections;
using System.Collections.Generic;
using Vectrosity;
using UnityEngine;
using UnityEngine.UI;

public class GraphVC : MonoBehaviour {

    private Global gl;
    private Etc.Classes.Lang.Lang lang_mgr;

	public Text graphTitle;
	public Image graphPanel;

    private string graph_name;

    /// <summary>
    /// Number of chart columns, which is also the count of history entries read.
    /// </summary>
    private int GraphDataNum = 60;

	// Use this for initialization
	void Start () {

        gl = g.gl;

        Init ();
	}
	

    //Init
    void Init () {

        // Without a loaded shared Global, nothing is filled, titled or drawn.
        if (SceneLoader.gl == null) {
            return;
        }

        // History entry i lands in column 59 - i, so the series is stored in the reverse order of
        // the history arrays. Company value is multiplied by 1,000,000 and fuel price by 1,000
        // before the cast to long drops any remaining fraction.
        for (int i=0; i<GraphDataNum; i++) {

			if (SceneLoader.gl.GraphIndex == 0) { // Company Value
				SceneLoader.gl.GraphData [0, GraphDataNum - 1 - i] = (long)SceneLoader.gl.UserHistory [0, 0, i] * 1000000;
			}
			else if (SceneLoader.gl.GraphIndex == 1) { // Passenger
				SceneLoader.gl.GraphData [0, GraphDataNum - 1 - i] = (long)SceneLoader.gl.UserHistory [0, 1, i];
			}
			else if (SceneLoader.gl.GraphIndex == 2) { // Cargo
				SceneLoader.gl.GraphData [0, GraphDataNum - 1 - i] = (long)SceneLoader.gl.UserHistory [0, 2, i];
			}
			else if (SceneLoader.gl.GraphIndex == 3) { // World Traveler
				SceneLoader.gl.GraphData [0, GraphDataNum - 1 - i] = (long)SceneLoader.gl.TravelerHistory [i];
			}
			else if (SceneLoader.gl.GraphIndex == 4) { // Fuel Price
				SceneLoader.gl.GraphData [0, GraphDataNum - 1 - i] = (long)(SceneLoader.gl.FuelPriceHistory [i]*1000);
			}
			else if (SceneLoader.gl.GraphIndex == 5) { // Traffc
				// Indexes 5 and 6 read the same history slot, offset by the rank screen's current
				// category.
				SceneLoader.gl.GraphData [0, GraphDataNum - 1 - i] = SceneLoader.gl.UserHistory [0, (4+g.rank_vc.rank_category), i];
			}
			else if (SceneLoader.gl.GraphIndex == 6) { // Ton-Kilometer
				SceneLoader.gl.GraphData [0, GraphDataNum - 1 - i] = SceneLoader.gl.UserHistory [0, (4+g.rank_vc.rank_category), i];
			}
		}

        // Counts zero columns from the left until the first non-zero one. If columns 0 to 9 are
        // zero, true_data_num is 50, and the loop below copies columns 10..59 of all four rows
        // down to 0..49. An all-zero series gives 0 points.
        int true_data_num = GraphDataNum;
        for (int i=0; i<GraphDataNum; i++) {
            if (SceneLoader.gl.GraphData[0, i] == 0) {
                true_data_num -= 1;
            }
            else {
                break;
            }
        }

        for (int i=0; i<true_data_num; i++) {
            for (int j=0; j<4; j++) {
                SceneLoader.gl.GraphData[j, i] = SceneLoader.gl.GraphData[j, i + (GraphDataNum - true_data_num)];
            }
        }

        lang_mgr = new Etc.Classes.Lang.Lang ("language", "graph_" + SceneLoader.gl.Language);  

        if (SceneLoader.gl.GraphIndex == 0) {
            graph_name = lang_mgr.getString ("companyvalue");
        }
        else if (SceneLoader.gl.GraphIndex == 1) {
            graph_name = lang_mgr.getString ("passenger");
        }
        else if (SceneLoader.gl.GraphIndex == 2) {
            graph_name = lang_mgr.getString ("cargo");
        }
        else if (SceneLoader.gl.GraphIndex == 3) {
            graph_name = lang_mgr.getString ("worldtraveler");
        }
        else if (SceneLoader.gl.GraphIndex == 4) {
            graph_name = lang_mgr.getString ("fuelprice");
        }
        else  {
            // Indexes 5 and 6 chart a rank history, titled as RankGraphVC titles the same indexes.
            graph_name = lang_mgr.getString ("rank");
        }

        graphTitle.text = graph_name + " " + lang_mgr.getString ("title");

        StartCoroutine (ShowGraph (true_data_num));
    }

    IEnumerator ShowGraph (int data_num) {

        // The draw waits a short moment instead of running in the same frame as Init.
        yield return new WaitForSeconds (0.01f);

        AddGraph (0, 1, SceneLoader.gl.Yellow, 2.5f, new Color (1.0f, 1.0f, 1.0f), 2.5f, data_num, 6, string.Empty, string.Empty, 0);
        
    }

    private void AddGraph (int start_array_idx, int lines, Color line_color, float line_width, Color frame_color, float frame_width, int x_points, int x_grid_gap, string x_axis_label, string y_axis_label, long y_max_value) {

        GraphView graphView = new GraphView ();

        graphView.start_array_idx = start_array_idx;
        graphView.lines = lines;
        graphView.line_color = line_color;
        graphView.line_width = line_width;
        graphView.frame_color = frame_color;
        graphView.frame_width = frame_width;
        graphView.x_points = x_points;
        graphView.x_grid_gap = x_grid_gap;
        graphView.x_axis_label = x_axis_label;
        graphView.y_axis_label = y_axis_label;
        graphView.y_max_value = y_max_value;

        graphView.drawGraph (SceneLoader.gl, graphPanel.rectTransform);

    }

	// When Action Button is Touched
	public void OnTouchClose() {

		// Removes Vectrosity's VectorLine canvas along with this view.
		Destroy (VectorLine.canvas.gameObject);
		gl.PlaySound_ClosingPage ();

		// Destroy this gameobejct
		Destroy(gameObject);
		
	}

}
