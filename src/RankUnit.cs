/*
 * Fills one row of the ranking list for the Rank controller. UpdateUnit maps the row position
 * through rank_vc.sortArray to a user and reads that user's entry in the current rank category. It
 * then either hides the row or shows rank, movement, logos, flag, value and counts. The row's
 * buttons pass the row position back to the controller. Init must run first to set gl and rank_vc.
 */
using UnityEngine;
using UnityEngine.UI;  

public class RankUnit : ScrollViewUnit {

	public Image imageRank;
	public Text textRank;
	public Text textRankUpDown;
	public Text textRankVariation;
	public Image imageCompanyLogo;
	public Text textStarPoint;
	public Text textCompanyName;
	public Image imageCountry;
	public Text textNickname;
	public Text textValue;
	public Text textRoute;
	public Text textPlane;
	public Image imageAlliance;
	public Button buttonView;
	public Button buttonMail;

	//Instance
	private Global gl;
	private Rank rank_vc;

	// Initialized
	public override void Init(MonoBehaviour _unit_controller){

		base.Init(_unit_controller);

		gl = SceneLoader.gl;
		rank_vc = _unit_controller as Rank;

	}

	public override void UpdateUnit (int _main_idx) {

		main_idx = _main_idx;

        // Row position and user index differ: the row gives the displayed order, and sortArray
        // gives which UserRank entry to show.
        int user_idx = rank_vc.sortArray[main_idx];

        // Entries whose stored rank reaches CommonConst._RE_RANK_OVER_NUM have their row hidden
        // instead of filled.
        if (gl.UserRank[rank_vc.rank_category, user_idx].rank < CommonConst._RE_RANK_OVER_NUM) {

            gameObject.SetActive (true);

            imageCompanyLogo.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.UserRank[rank_vc.rank_category, user_idx].logo_idx.ToString());

            // Only the first three rows (positions 0 to 2) get a medal sprite from spriteRanker.
            if (main_idx + 1 < 4) {
                imageRank.sprite = rank_vc.spriteRanker[main_idx];
                imageRank.gameObject.SetActive(true); 
            }
            else {
                imageRank.gameObject.SetActive(false);
            }
            
            // The number shown is the row position plus one, not the stored rank.
            textRank.text = (main_idx + 1).ToString(); 

            // A positive gap means the user moved up: pre_rank 5 and rank 2 give 3, shown as a
            // green ▲ with 3. A gap above 30000 shows no arrow and the text New. A gap of 0 shows
            // no arrow and a gray dash.
            int rank_gap = gl.UserRank[rank_vc.rank_category, user_idx].pre_rank - gl.UserRank[rank_vc.rank_category, user_idx].rank;

            if (rank_gap > 30000 || rank_gap == 0) {
                textRankUpDown.text = string.Empty;
            } else if (rank_gap > 0) {
                textRankUpDown.text = "▲";
                textRankUpDown.color = ImageColor._Green;
                textRankVariation.color = ImageColor._Green;
            }    
            else {
                textRankUpDown.text = "▼";
                textRankUpDown.color = ImageColor._Red;
                textRankVariation.color = ImageColor._Red;
            }
                
                
            if (rank_gap > 30000) {
                textRankVariation.text = "New";
            } else if (rank_gap != 0) {
                textRankVariation.text = Mathf.Abs(rank_gap).ToString();
            }
            else {
                textRankVariation.text = "-";
                textRankVariation.color = ImageColor._Gray;
            }
            
            if (gl.UserRank[rank_vc.rank_category, user_idx].star <= 0) {
                textStarPoint.text = "-";
            }
            else {
                textStarPoint.text = gl.UserRank[rank_vc.rank_category, user_idx].star.ToString();
            }


            // A user whose alliance id resolves to an index above -1 shows that alliance's logo;
            // otherwise the alliance image is hidden.
            if (gl.getAllianceArrayIndex(gl.UserRank[rank_vc.rank_category, user_idx].alliance_id) > -1) {
                imageAlliance.gameObject.SetActive(true);
                imageAlliance.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Logo/logo_alliance_" + gl.Alliance[gl.getAllianceArrayIndex(gl.UserRank[rank_vc.rank_category, user_idx].alliance_id)].logo_idx.ToString());
            }
            else {
                imageAlliance.gameObject.SetActive(false);
            }

            textCompanyName.text = gl.UserRank[rank_vc.rank_category, user_idx].company_name;

            if (gl.UserRank[rank_vc.rank_category, user_idx].country < 0) {
                imageCountry.sprite = null;                
            }
            else {
                imageCountry.sprite = g.gl.createNationalFlagSpriteByCountryIdx(gl.UserRank[rank_vc.rank_category, user_idx].country);
            }

            textNickname.text = gl.UserRank[rank_vc.rank_category, user_idx].nick_name;
            // Category 0 formats its value with Currency.currencyL; every other category uses
            // Currency.currency.
            if (rank_vc.rank_category == 0) {
                textValue.text = Currency.currencyL(gl.UserRank[rank_vc.rank_category, user_idx].value);
            }
            else {
                textValue.text = Currency.currency(gl.UserRank[rank_vc.rank_category, user_idx].value);
            }

            textRoute.text = gl.UserRank[rank_vc.rank_category, user_idx].route_num.ToString();
            textPlane.text = gl.UserRank[rank_vc.rank_category, user_idx].plane_num.ToString();

            // The player's own row, matched against UserIDNum[0], gets the green background and no
            // view or mail buttons.
            if (gl.UserRank[rank_vc.rank_category, user_idx].idx == gl.UserIDNum[0]) {
                GetComponent<Image>().sprite = rank_vc.spriteGreen;
                buttonView.gameObject.SetActive(false);
                buttonMail.gameObject.SetActive(false);
            }
            else {
                GetComponent<Image>().sprite = rank_vc.spriteGray;
                buttonView.gameObject.SetActive(true);
                buttonMail.gameObject.SetActive(true);
            }
        } else{

			gameObject.SetActive (false);

		}
	}

	/// <summary>
	/// Each handler passes main_idx, the row position, rather than the sortArray user index.
	/// </summary>
	public void OnMail() {
		rank_vc.SelectMail (main_idx);
	}

	public void OnShowInfo() {
		rank_vc.SelectView (main_idx);
	}

	public void OnShowRankGraph() {
		rank_vc.SelectUserRankGraph (main_idx);
	}

}
