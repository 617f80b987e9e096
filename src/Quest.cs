/*
 * Shows a quest window with three quest tracks of five levels each, and sends a completion request
 * to a server when the player accepts a level. Start loads localized labels and counts current
 * progress from global route and history data. It then copies level thresholds from global tables,
 * fills hard-coded reward tables, and opens the first track with a claimable level. quest_idx and
 * level_idx together select what updateView draws, and Tab, Left and Right change them and redraw.
 * A successful reply updates cash, company value and credit, advances gl.QuestComplete for the
 * shown track, and redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;

using Etc.Classes.Lang;



public class Quest : NetworkObject
{
	public	Text	textTitle;

	public	Text	textObjectiveText;
	public	Text	textObjectiveType;
	public	Text	textObjectiveCount;

	public	Text	textRewardText;
	public	Text	textRewardTypeText;
	public	Text	textRewardNum;
	public	Text	textDescription;
	
	public	Text	textAccepted;


	public	Image	imageQuestLevel;
	public	Image	imageLock;
	public	Image	imageObjectiveIcon;
	public	Image	imageRewardIcon;
	public	Image	imageDescriptionBg;
	public	Image	imageAccepted;
	public	Image[]	imageTabIcon;
	public	Image[]	imageTabNew;
	public	Image[]	imageDots;
	
	public	Button	buttonAccept;
	public	Button	buttonLeft;
	public	Button	buttonRight;
	public	Button[]	buttonTab;


	public	Sprite	spriteCredit;
	public	Sprite	spriteCash;
	
	public	Sprite[]	spriteTabBg;
	public	Sprite[]	spriteTabIconOff;
	public	Sprite[]	spriteTabIconOn;
	public	Sprite[]	spriteQuestLevel;
	public	Sprite[]	spriteDescriptionBg;
	public	Sprite[]	spriteDot;
	
	
	public	CanvasGroup	canvasGroupDetail;


	private	int		quest_idx;
	private int 	level_idx;

	/// <summary>
	/// These sizes drive every per-track and per-level array. The tab images, tab buttons and tab
	/// sprite arrays are indexed by track and imageDots by level, so those Inspector arrays need at
	/// least these lengths.
	/// </summary>
	private	const	int	QUEST_NUM	= 3;
	private	const	int	LEVEL_NUM	= 5;
	
	private	int[]		current_num			= new int[QUEST_NUM];
	private	int[,]		required_num		= new int[QUEST_NUM, LEVEL_NUM];
	/// <summary>
	/// updateView reads a reward_type of 1 as credits and any other value as cash.
	/// </summary>
	private	int[,]		reward_type			= new int[QUEST_NUM, LEVEL_NUM];
	private	int[,]		reward_value		= new int[QUEST_NUM, LEVEL_NUM];

	private Lang lang_mgr;

	enum REQUEST
	{
		COMPLETE_QUEST
	}
	
	private void Start ()
	{
		// The string table name is "quest_" followed by gl.Language.
		lang_mgr = new Lang("language", "quest_" + gl.Language);

		// title
		textTitle.text = lang_mgr.getString("quest");
		textObjectiveText.text = lang_mgr.getString("objective");
		textRewardText.text = lang_mgr.getString("reward");
		textAccepted.text = lang_mgr.getString("accepted");
		buttonAccept.GetComponentInChildren<Text>().text = lang_mgr.getString("accept");
		
		current_num[0]	= 0;
		// Route count covers only entries whose cs is 0, 3 or 4, so other code-share kinds do not
		// count toward the route quest. The loop bound and the rows both come from company 0.
		for ( int i=0; i<gl.RouteNum[0]; i++ ) {
			if ( gl.Route[0, i].cs == 0 || gl.Route[0, i].cs == 3 || gl.Route[0, i].cs == 4 ) {
				++current_num[0];
			}
		}
		// The other two tracks read totals from gl.UserHistory for company 0, at second index 1
		// for passengers and 2 for cargo.
		current_num[1]		= gl.UserHistory[0, 1, 0];
		current_num[2]		= gl.UserHistory[0, 2, 0];


		// Each global threshold table must hold at least LEVEL_NUM values, one per level.
		for ( int i=0; i<LEVEL_NUM; i++ ) {
			required_num[0, i]	= gl.QuestRouteNum[i];
			required_num[1, i]	= gl.QuestPassengerNum[i];
			required_num[2, i]	= gl.QuestCargoNum[i];
		}

		
		// Track 0 pays credits at every level except level 1, which pays cash.
		reward_type[0, 0]	= 1;
		reward_type[0, 1]	= 0;
		reward_type[0, 2]	= 1;
		reward_type[0, 3]	= 1;
		reward_type[0, 4]	= 1;
		
		reward_value[0, 0]	= 10;
		reward_value[0, 1]	= 100000;
		reward_value[0, 2]	= 20;
		reward_value[0, 3]	= 30;
		reward_value[0, 4]	= 50;
		
		
		// Tracks 1 and 2 pay cash at every level.
		reward_type[1, 0]	= 0;
		reward_type[1, 1]	= 0;
		reward_type[1, 2]	= 0;
		reward_type[1, 3]	= 0;
		reward_type[1, 4]	= 0;
		
		reward_value[1, 0]	= 100000;
		reward_value[1, 1]	= 100000;
		reward_value[1, 2]	= 100000;
		reward_value[1, 3]	= 150000;
		reward_value[1, 4]	= 200000;
		
		
		reward_type[2, 0]	= 0;
		reward_type[2, 1]	= 0;
		reward_type[2, 2]	= 0;
		reward_type[2, 3]	= 0;
		reward_type[2, 4]	= 0;
		
		reward_value[2, 0]	= 40000;
		reward_value[2, 1]	= 40000;
		reward_value[2, 2]	= 40000;
		reward_value[2, 3]	= 60000;
		reward_value[2, 4]	= 80000;
		
		
		// -1 means no track is chosen yet. The search picks the first track, in tab order, that
		// has a level at or past its completed count whose threshold is met, and falls back to
		// track 0. Example: QuestComplete[0] = 2 with 3 routes and thresholds 5, 10 and 20 at
		// levels 2 to 4 finds nothing, so track 1 is checked next.
		quest_idx	= -1;
		
		for ( int i=0; i<QUEST_NUM; i++ ) {
			for ( int k=0; k<LEVEL_NUM; k++ ) {
				if ( current_num[i] >= required_num[i, k] && k >= gl.QuestComplete[i] ) {
					quest_idx	= i;	
					// This break leaves only the inner loop, and the check after it stops the
					// outer one.
					break;
				}
			}
			if ( quest_idx != -1 ) { break; }
		}
		if ( quest_idx == -1 ) {
			quest_idx	= 0;
		}
		
		calcCurrentQuestLevel();
		
		updateView();
	}

	private	void updateView()
	{
		// Cleared first so the global flag ends true only when some track has a met, unclaimed
		// level; it is recomputed on every redraw, including after a claim.
		gl.IsNewQuestComplete = false;
		for ( int i=0; i<QUEST_NUM; i++ ) {
			bool is_new	= false;
			for ( int k=0; k<LEVEL_NUM; k++ ) {
				if ( current_num[i] >= required_num[i, k] && k >= gl.QuestComplete[i] ) {
					is_new	= true;
					gl.IsNewQuestComplete = true;
					break;
				}
			}
			imageTabNew[i].enabled	= is_new;
		}


		for ( int i=0; i<QUEST_NUM; i++ ) {
			if ( i == quest_idx ) {
				buttonTab[i].image.sprite	= spriteTabBg[1];
				imageTabIcon[i].sprite		= spriteTabIconOn[i];
			}else{
				buttonTab[i].image.sprite	= spriteTabBg[0];
				imageTabIcon[i].sprite		= spriteTabIconOff[i];
			}
		}

		imageQuestLevel.sprite	= spriteQuestLevel[level_idx];
		
		imageObjectiveIcon.sprite	= spriteTabIconOn[quest_idx];
		if ( quest_idx == 0 ) {
			textObjectiveType.text		= lang_mgr.getString("routes");
		}else	if ( quest_idx == 1 ) {
			textObjectiveType.text		= lang_mgr.getString("passengers");
		}else	if ( quest_idx == 2 ) {
			textObjectiveType.text		= lang_mgr.getString("cargo_volume");
		}
		// Progress is drawn as current over the shown level's threshold, with the current value
		// colored.
		textObjectiveCount.text		= string.Format( "<color=#ef1b4dff>{0}</color> / {1}", Currency.currency( current_num[quest_idx] ), Currency.currency( required_num[quest_idx, level_idx] ) );

		if ( reward_type[quest_idx, level_idx] == 1 ) {
			imageRewardIcon.sprite	= spriteCredit;
			textRewardTypeText.text	= lang_mgr.getString("credit");
			textRewardNum.text		= string.Format("x {0}", reward_value[quest_idx, level_idx]);
			textRewardNum.color		= ImageColor._Green;
		}else{
			imageRewardIcon.sprite	= spriteCash;
			textRewardTypeText.text	= lang_mgr.getString("cash");
			textRewardNum.text		= Currency.currencyDollorK( reward_value[quest_idx, level_idx] );
			textRewardNum.color		= ImageColor._Yellow;
		}

		// The shown level is compared with the count of completed levels. Below that count it is
		// already claimed: dimmed, accept disabled and the accepted mark shown. Equal to it is the
		// next level, and accept is enabled only once the threshold is met. Above it the level is
		// locked. Example: QuestComplete 2 shows levels 0 and 1 as claimed, level 2 as current,
		// and levels 3 and 4 locked.
		if ( level_idx < gl.QuestComplete[quest_idx] ) {
			imageLock.enabled		= false;
			
			canvasGroupDetail.alpha	= 0.5f;
			
			buttonAccept.gameObject.SetActive( true );
			SetGui.SetButtonDisable( buttonAccept );
			
			imageDescriptionBg.gameObject.SetActive( false );

			imageAccepted.gameObject.SetActive( true );
		}else	if ( level_idx == gl.QuestComplete[quest_idx] ) {
			imageLock.enabled		= false;
			
			canvasGroupDetail.alpha	= 1.0f;
			
			if ( current_num[quest_idx] < required_num[quest_idx, level_idx] ) {
				buttonAccept.gameObject.SetActive( false );
				
				imageDescriptionBg.gameObject.SetActive( true );
				imageDescriptionBg.sprite	= spriteDescriptionBg[0];
				textDescription.text		= lang_mgr.getString("not_enough_value");
			}else{
				buttonAccept.gameObject.SetActive( true );
				SetGui.SetButtonEnable( buttonAccept );
				
				imageDescriptionBg.gameObject.SetActive( false );
			}
			
			imageAccepted.gameObject.SetActive( false );
		}else{
			imageLock.enabled		= true;
			
			canvasGroupDetail.alpha	= 0.5f;
			
			buttonAccept.gameObject.SetActive( false );
			
			imageDescriptionBg.gameObject.SetActive( true );
			imageDescriptionBg.sprite	= spriteDescriptionBg[1];
			textDescription.text		= lang_mgr.getString("over_level");

			imageAccepted.gameObject.SetActive( false );
		}


		// The shown level's dot is larger and opaque; other dots are opaque when claimed and half
		// transparent otherwise.
		for ( int i=0; i<LEVEL_NUM; i++ ) {
			if ( i == level_idx ) {
				imageDots[i].sprite					= spriteDot[1];
				imageDots[i].rectTransform.sizeDelta	= new Vector2( 10, 10 );
				imageDots[i].color						= new Color( 1.0f, 1.0f, 1.0f, 1.0f );
			}else{
				imageDots[i].sprite					= spriteDot[0];
				imageDots[i].rectTransform.sizeDelta	= new Vector2( 8, 8 );
				if ( i < gl.QuestComplete[quest_idx] ) {
					imageDots[i].color				= new Color( 1.0f, 1.0f, 1.0f, 1.0f );
				}else{
					imageDots[i].color				= new Color( 1.0f, 1.0f, 1.0f, 0.5f );
				}
			}
		}
	}
	
	private	void calcCurrentQuestLevel ()
	{
		// Shows the next unclaimed level, clamped to the last one: QuestComplete 5 gives level_idx
		// 4, which updateView then draws as claimed.
		level_idx	= Mathf.Min( gl.QuestComplete[quest_idx], LEVEL_NUM-1 );
	}
	
	public	void Tab( int tab_idx )
	{
		gl.PlaySound_ClickButton();
		
		quest_idx	= tab_idx;
		
		calcCurrentQuestLevel();
		
		updateView();
	}
	
	public	void Left()
	{
		gl.PlaySound_ClickButton();
		
		if ( level_idx > 0 ) {
			level_idx--;
		}

		updateView();
	}
	
	public	void	Right()
	{
		gl.PlaySound_ClickButton();

		if ( level_idx < LEVEL_NUM-1 ) {
			level_idx++;
		}

		updateView();
	}
	
	public	void Accept()
	{
		gl.PlaySound_ClickButton();
				
		// Fields are joined with a backtick and a space, and the level is sent one-based, so
		// level_idx 2 goes out as 3.
		var send_data = quest_idx + "` " + (level_idx+1) + "` " + gl.UserID + "` " + gl.Passwd; 
		
		RequestToServer( "info/complete_quest.php", send_data, (int)REQUEST.COMPLETE_QUEST, 1 );
	}
	
	public	void Close()
	{
		gl.PlaySound_ClosingPage();
		
		// game_main_vc's instant button is refreshed only when it is set, and then this window is
		// destroyed.
		if ( g.game_main_vc != null ) {
			g.game_main_vc.updateInstantButton();
		}

		Destroy( gameObject );
	}
	
	protected	override	void	ResponseFromServer( string content, int request_idx )
	{
		if ( request_idx == (int)REQUEST.COMPLETE_QUEST ) {
		// Success is judged only by the last field of the split reply; the first three fields are
		// then parsed as cash, company value and credit.
		string[] retVal = Regex.Split (content, "` ");
		
			if ( retVal[retVal.Length-1].Equals( "complete_quest_ok" ) ) {
				int		previous_credit	= gl.Credit;
				
				// গ্লব্যাল ভেরিয়াবল সেট করা
				gl.CompanyCash		= long.Parse( retVal[0] );
				gl.CompanyValue[0]	= long.Parse( retVal[1] );
				gl.Credit			= int.Parse( retVal[2] );
				
				// The count of completed levels becomes level_idx + 1, and the recalculation then
				// moves the view on; claiming level 2 sets 3 and shows level 3.
				gl.QuestComplete[quest_idx]	= level_idx + 1;
								
				gl.PlaySound_AccomplishQuest();
				
				calcCurrentQuestLevel();
				updateView();
				
				UpdateMoneyView();
			}else{
				showNetworkErrorMessage( content, false );
			}
		}
	}
}
