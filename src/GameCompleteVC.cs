/*
 * Shows the game-complete screen. Start builds a 3D plane model painted with company 0's eight
 * colors and logo, and fills the logo, name, value, cash, rank and bonus fields. It then plays one
 * DOTween sequence that reveals these fields in stages and ends by showing the touch image and the
 * OK button. Ok loads the Airport scene directly through SceneManager.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class GameCompleteVC : MonoBehaviour
{

	//Model
	void initModel() {
        // Always loads the same prefab path, whatever the company's planes are.
        GameObject _PlaneObject = (GameObject)Instantiate(
            (GameObject)Resources.Load("AirplaneNew/Prefab/B707-120")
            );

        Transform tr = _PlaneObject.transform;
		tr.SetParent(planeModel.transform, false);
		tr.localPosition = Vector3.zero;
		tr.localEulerAngles = Vector3.zero;
		// Scale is the length of PlaneInfo[155] over that of PlaneInfo[0] times 0.65; for example,
		// lengths 46 and 30 give about 1.0.
		tr.localScale = Vector3.one * g.gl.PlaneInfo [155].length / g.gl.PlaneInfo [0].length * 0.65f;
		Global.changeLayersRecursively(tr, LayerMask.NameToLayer("3DModelView"));
		// The prefab must have at least two children, with the Renderer on child 0; an Animation
		// on child 1 is disabled if present.
		Animation anim = tr.GetChild(1).GetComponent<Animation>();
        if (anim != null)
        {
            anim.enabled = false;
        }

        PlaneRotate plane_rotate = planeModel.transform.GetComponent<PlaneRotate>();
        plane_rotate.setModelling(tr);

        // The first material is taken as the body, and the logo material is the first one named
        // "logo (Instance)", the name Unity gives an instanced copy of a material called logo.
        Material[] _material = tr.GetChild(0).GetComponent<Renderer>().materials;
        body_material = _material[0];
        for (int i = 0; i < _material.Length; i++)
        {
            if (_material[i].name.Equals("logo (Instance)"))
            {
                logo_material = _material[i];
                break;
            }
        }

        // Fills shader slots _Color0 to _Color7 from 0-255 RGB values; for example, 255, 128, 0
        // becomes (1, 0.502, 0).
        for (int i = 0; i < 8; i++)
        {
            Color colorvec = new Color(
                g.gl.CompanyPlaneColor[0, i, 0] / 255f,
                g.gl.CompanyPlaneColor[0, i, 1] / 255f,
                g.gl.CompanyPlaneColor[0, i, 2] / 255f
                );
            body_material.SetColor("_Color" + i, colorvec);
        }

        logo_material.SetTexture(
            "_MainTex",
            Resources.Load<Sprite>("Sprite/Logo/logo_" + g.gl.CompanyLogoIndex[0]).texture
            );
        // A white tint leaves the logo texture's own colors unchanged.
        logo_material.color = Color.white;

    }

    Material[] partMaterial;
    Material body_material;
    Material logo_material;
    bool[] selected_part = new bool[8];

    public GameObject planeModel;

	void Start()
	{
		initModel ();
		updateView ();
		setAnimation ();
	}

    public UnityEngine.UI.Image imageTitle;

    public CanvasGroup canvasCompanyName;

    public UnityEngine.UI.Image imageCompanyLogoFrame;
    public UnityEngine.UI.Image imageCompanyLogo;
    public UnityEngine.UI.Text textCompany;

    public CanvasGroup canvasInfo;

    public UnityEngine.UI.Text textValue;

    public UnityEngine.UI.Text textCash;

    public UnityEngine.UI.Text textRank;

    public UnityEngine.UI.Text textBonusText;
    public UnityEngine.UI.Text textBonus;

    public UnityEngine.UI.Image imageTouchScreen;
    public UnityEngine.UI.Button buttonOk;
	void updateView()
	{
		SceneLoader.MoneyVCmgr.gameObject.SetActive(false);
        imageCompanyLogo.sprite = Resources.Load<Sprite>(string.Format("Sprite/Logo/logo_{0}", g.gl.CompanyLogoIndex[0]));
        textCompany.text = g.gl.CompanyName[0];
        // Places the logo frame left of the name by the text's width plus 40; for example, a width
        // of 200 gives x = -240.
        imageCompanyLogoFrame.rectTransform.anchoredPosition = new Vector2(-(textCompany.preferredWidth + 40), 0);

        textValue.text = Currency.currencyL(g.gl.CompanyValue[0]);
        textCash.text = Currency.currencyL(g.gl.CompanyCash);
		int rank = g.gl.UserHistory [0, 4, 0];
		textRank.text = rank.ToString();
		// Base bonus by rank is 1000, 500 (ranks 2 to 3), 300 (4 to 10), 200 (11 to 20) or 100 (21
		// to 50), integer-divided by Reward; with Reward 2, rank 5 shows 150. Ranks above 50 show
		// "-", and a rank below 1 leaves the text as it was.
		if (rank == 1) {
			textBonus.text = (1000 / SceneLoader.gl.Reward).ToString();
		} else if (rank == 2 || rank == 3) {
			textBonus.text = (500 / SceneLoader.gl.Reward).ToString();
		} else if (rank >= 4 && rank <= 10) {
			textBonus.text = (300 / SceneLoader.gl.Reward).ToString();
		} else if (rank >= 11 && rank <= 20) {
			textBonus.text = (200 / SceneLoader.gl.Reward).ToString();
		} else if (rank >= 21 && rank <= 50) {
			textBonus.text = (100 / SceneLoader.gl.Reward).ToString();
		} else if (rank > 50) {
			textBonus.text = "-";
		}
	}

    //복잡한 연출
    void setAnimation()
    {
        // Timeline: 1s wait, title fade and scale over 0.5s, 2s wait, title moves to y 290 over
        // 1s, 1s wait, name fade 1s, 1s wait, info fade 1s, 2s wait, rank fade and scale over
        // 0.5s, 2s wait, bonus fade 1s, 2s wait. The buttons appear at about 16 seconds; Join
        // steps run alongside the step before them and add no time.
        Sequence seq = DOTween.Sequence();

        seq.AppendInterval(1.0f)

            // 1초후 게임오버 타이틀 등장
            .Append(
                imageTitle.DOFade(1, 0.5f)
            ).Join(
                imageTitle.rectTransform.DOScale(1, 0.5f)
            ).AppendInterval(2.0f)

            // 이동
            .Append(
                imageTitle.rectTransform.DOLocalMoveY(290, 1.0f)
            ).AppendInterval(1)

            // 회사 이름 등장
            .Append(
                canvasCompanyName.DOFade(1, 1.0f)
            ).AppendInterval(1)

            // 회사 정보 등장
            .Append(
                canvasInfo.DOFade(1, 1.0f)
            ).AppendInterval(2.0f)

            .Append(
                textRank.DOFade(1, 0.5f)
            ).Join(
                textRank.rectTransform.DOScale(1, 0.5f)
            ).AppendInterval(2.0f)

            .Append(
                textBonus.DOFade(1, 1.0f)
            ).AppendInterval(2.0f)
            .AppendCallback(showOkButton)

            .AppendCallback(enableOkButton)
            ;
    }

    void showOkButton()
    {
        imageTouchScreen.gameObject.SetActive(true);
    }

    void enableOkButton()
    {
        buttonOk.gameObject.SetActive(true);
    }
    
    public void Ok()
    {
        SceneManager.LoadScene("Airport");
    }

}
