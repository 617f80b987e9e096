using UnityEngine;
using UnityEngine.UI;

public class ProgressView : MonoBehaviour {

	public Image imageBackground;	// 어두운 회색 : 전체
	public Image imageEmpty;		// 어두운 녹색 : 빈곳
	public Image imageProgress;
	public Mask mask;								// 되채우기

	private float inner_width;						// 실질 되채우기가 그려지는 내부 크기
	private float inner_height;						// 실질 되채우기가 그려지는 내부 크기
	
	// outerThickness, inner_color, outerColor, empty_color, width, height, pos_x, pos_y
	public void setView(float progress, float outerThickness, Color inner_color, Color outerColor, Color empty_color, float width, float height, float pos_x, float pos_y)
	{
		// The inner area excludes the border on both sides. For example, width 200 and thickness 4
		// give 192.
		inner_width = width - outerThickness * 2;
		inner_height = height - outerThickness * 2;

		imageBackground.rectTransform.localPosition = new Vector3(pos_x, pos_y, 0);
		imageEmpty.rectTransform.localPosition = new Vector3(pos_x, pos_y, 0);
		// The mask starts at the left inner edge, and setProgress sets its width.
		mask.rectTransform.localPosition = new Vector3 (pos_x - inner_width / 2, pos_y, 0);

		imageBackground.rectTransform.sizeDelta = new Vector2 (width, height);
		imageEmpty.rectTransform.sizeDelta = new Vector2 (inner_width, inner_height);
		imageProgress.rectTransform.sizeDelta = new Vector2 (inner_width, inner_height);

		imageBackground.color = outerColor;
		imageEmpty.color = empty_color;
		imageProgress.color = inner_color;
		
		setProgress (progress);
	}
	
	public void setProgress(float per)
	{
		if (per > 1) {		// %로 표시하는게 아니라, 1 = 100%로 처리
			per = 1;
		}
		else if (per < 0) {	// 0% 이하, 음수는 허용 X
			per = 0;
		}

		// For example, per 0.25 with an inner width of 192 shows 48. Calling this before setView
		// leaves the width at 0.
		mask.rectTransform.sizeDelta = new Vector2 (inner_width * per, inner_height);
		imageProgress.rectTransform.localPosition = Vector3.zero;
	}
	
}
