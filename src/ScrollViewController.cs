/*
 * Shows a long vertical list using a fixed pool of unit_num row objects that are reused as the
 * content scrolls. Row main_idx always sits in pool slot main_idx % unit_num. Each slot's
 * GameObject name holds the row it shows, and DrawScrollView reads that name back to place the
 * slot. data_order maps a data index to its row, and item_order maps a row back to its data index.
 * Init must run first, and ScrollViewDidScroll must run after the layer moves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ScrollViewController : MonoBehaviour {

	/// <summary>
	/// Number of pooled rows for a list kind, passed as Init's _unit_num.
	/// </summary>
	public enum VIEW_TYPE { MNA = 16 }

	public RectTransform rectTrScrollLayer;
	public GameObject prefabUnit;

	private List<ScrollViewUnit> unit_list;
	private int unit_height;
	private int start_main_idx;
	/// <summary>
	/// This is compared with item_order values, so it holds a data index rather than a row; -1
	/// means nothing is selected.
	/// </summary>
	private int selected_main_idx = -1;
	private int unit_num;
	private int total_item_num;
	private MonoBehaviour unit_controller;
	private int[] data_order;
	private int[] item_order;
	private float view_height;

	public int SelectedMainIdx {
		get { return selected_main_idx; }
		set { selected_main_idx = value; }
	}
	public int StartMainIdx {
		get { return start_main_idx; }
		set { start_main_idx = value; }
	}
	public float AnchorPositionY {
		get { return rectTrScrollLayer.anchoredPosition.y; }
		set { rectTrScrollLayer.anchoredPosition = new Vector2 (rectTrScrollLayer.anchoredPosition.x, value); }
	}
	// Use this for initialization
	void Start () {
		
	}

	public void Init( Canvas canvas, MonoBehaviour _unit_controller,
		int _unit_num, int _total_item_num, int[] _data_order = null) {
		RectTransform rectTrCanvas = canvas.GetComponent<RectTransform> ();
		RectTransform rectTransform = GetComponent<RectTransform> ();
		Rect sRect = rectTransform.GetScreenRect (canvas);

		// Converts the view's on-screen height into canvas units: a 540-pixel view on a 1080-pixel
		// screen with a canvas 1920 units tall gives 960.
		view_height = sRect.height / Screen.height * rectTrCanvas.sizeDelta.y;

		unit_num = _unit_num;
		total_item_num = _total_item_num;		
		unit_controller = _unit_controller;

		InitScrollView ();

		SetItemOrder (_data_order);

		Canvas.ForceUpdateCanvases ();
	}

	public void SetItemOrder( int[] _data_order ) {
		if ( _data_order != null ) {
			total_item_num = _data_order.Length;
			data_order = _data_order;

			item_order = new int[total_item_num];
			for (int i=0; i<total_item_num; i++) {
				// Builds the inverse permutation, so _data_order must hold each of 0..n-1 exactly
				// once; for example {2,0,1} gives item_order {1,2,0}.
				item_order [data_order [i]] = i;
			}
		} else {
			data_order = new int[total_item_num];
			item_order = new int[total_item_num];
			for (int i = 0; i < total_item_num; i++) {
				data_order [i] = i;
				item_order [i] = i;
			}
		}

		UpdateScrollView ();
		DrawScrollView ();
	}

	public void SetContentOffset( int data_idx, int anchor_type = 0 ) {
		int main_idx = data_order [data_idx];
		Vector2 offset = rectTrScrollLayer.anchoredPosition;

		if (anchor_type == 0 ) {
			// Centers the row in the view. With unit_height 100 and view_height 600, row 10 gives
			// 1000 - 250 = 750. Any other anchor type leaves half a row above it, which gives 950.
			float middle_margin = view_height * 0.5f - unit_height * 0.5f;
			offset.y = unit_height * (float)main_idx - middle_margin;
		} 
		else {
			float bottom_margin = unit_height * 0.5f;
			offset.y = unit_height * (float)main_idx - bottom_margin;
		}

		if (offset.y < 0) {
			offset.y = 0;
		} else if (offset.y > rectTrScrollLayer.sizeDelta.y - view_height) {
			offset.y = rectTrScrollLayer.sizeDelta.y - view_height;
		}

		rectTrScrollLayer.anchoredPosition = offset;
		ScrollViewDidScroll ();
	}

	void InitScrollView() {
		unit_list = new List<ScrollViewUnit> ();
		start_main_idx = 0;

		unit_height = (int)prefabUnit.GetComponent<RectTransform> ().sizeDelta.y + 2;

		for ( int i=0; i<unit_num; i++ ) {
			GameObject clone = Instantiate (prefabUnit) as GameObject;
			// -1 marks a slot that shows no row yet, so DrawScrollView leaves it where it is.
			clone.name = "-1";
			clone.transform.SetParent (rectTrScrollLayer.transform, false);

			ScrollViewUnit unit = clone.GetComponent<ScrollViewUnit> ();
			unit.Init (unit_controller);
			unit_list.Add( unit );
		}
	}

	void UpdateScrollViewUnit( int idx, int main_idx ) {
		if (main_idx < total_item_num) {
			unit_list [idx].gameObject.SetActive (true);
			unit_list [idx].gameObject.name = main_idx.ToString ();
			unit_list [idx].UpdateUnit (item_order[main_idx]);
			unit_list [idx].Selected (item_order[main_idx] == selected_main_idx);
		} else {
			unit_list [idx].gameObject.SetActive (false);
		}
	}

	public void UpdateScrollView() {
		for ( int i=0; i<unit_num; i++ ) {
			int main_idx = i + start_main_idx;
			int idx = main_idx % unit_num;

			UpdateScrollViewUnit (idx, main_idx);
		}

		// The content height covers every row plus one extra row of space.
		rectTrScrollLayer.sizeDelta = new Vector2 ( 
			rectTrScrollLayer.sizeDelta.x, unit_height * (total_item_num + 1) 
		);
	}

	public void DrawScrollView() {
		for ( int i=0; i<unit_num; i++ ) {
			int main_idx = int.Parse(unit_list [i].gameObject.name);

			if (main_idx >= 0) {
				unit_list [i].RectTr.anchoredPosition = 
					new Vector2 (0, -1 * main_idx * unit_height);
			} 
		}
	}

	public void ScrollViewDidScroll() {
		float anchor_position = rectTrScrollLayer.anchoredPosition.y;
		float main_idx = anchor_position / unit_height;

		// Scrolling down runs only while rows remain beyond the pool and the view top is more than
		// one row past start_main_idx. Each step gives the slot of the row that left the top to
		// the row just below the pool. With 16 slots, start 0 and an offset of 3.5 rows, slots 0
		// to 2 take rows 16 to 18 and start becomes 3.
		if (start_main_idx + unit_num < total_item_num && main_idx > start_main_idx+1) {			
			int count = (int)main_idx - start_main_idx;

			for (int i = 0; i < count; i++) {
				UpdateScrollViewUnit( start_main_idx % unit_num, start_main_idx + unit_num );
				start_main_idx++;
				if ( start_main_idx == total_item_num-1 ) {
					break;
				}
			}
			DrawScrollView ();
		} 
		else if (start_main_idx > 0 && main_idx < start_main_idx) {			
			// Scrolling up uses the truncated row offset to count how many rows to restore. Each
			// restored row takes back its slot from a row below the pool, and the loop stops at
			// row 0.
			int count = start_main_idx - (int)main_idx;
			for (int i = 0; i < count; i++) {
				start_main_idx--;
				UpdateScrollViewUnit( start_main_idx % unit_num, start_main_idx );
				if ( start_main_idx == 0 ) {
					break;
				}
			}
			DrawScrollView ();
		}
	}

	public Vector2 GetItemAnchorPosition( int main_idx ) {
		Vector2 anchor_position = Vector2.zero;
		if ( main_idx < total_item_num ) {
			// The slot shows this row only while the row lies inside the pooled window; a row at
			// or past the total returns zero.
			int idx = main_idx % unit_num;
			anchor_position = unit_list [idx].RectTr.anchoredPosition;
		}

		return anchor_position;
	}

}
