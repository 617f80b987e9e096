/*
 * Holds the game's shared state and reference tables in one persistent component. Awake keeps only
 * the first instance alive across scene loads. Start allocates every array at its fixed capacity
 * and then calls DataInit, which runs DataReInit and LanguageDataReInit to fill city, airport,
 * country, airplane and localized text data from resource text files. Other code reads and writes
 * the public fields directly, and the per-company arrays use a company slot of 0 or 1 as their
 * first dimension. Background music rotates through tracks by a coroutine, sound effects play by
 * enum index, and helper methods derive distance, flight time, schedule count, fare and cabin
 * satisfaction from city coordinates and cabin service data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Etc.Classes.Lang;

/// <summary>
/// Public fields of a MonoBehaviour are serialized by Unity, so the initializers below (colors,
/// volumes, MusicOn) can be overridden by values saved on the component in the scene.
/// </summary>
public class Global : MonoBehaviour
{
	public const string BundleVersion = "1.0.3";

	public const int DeveloperMode = 0;

	public const int FreeVersion = 1;

	public const float DelayInitSeconds = 0.01f;

	public const float WWW_TimeOut = 10.0f;

	public const int WWW_MaxRetryCount = 5;

	/// <summary>
	/// Capacity of CountryName and CountryContinent. The country data file must not have more rows
	/// than this, or DataInit indexes past the end.
	/// </summary>
	public const int CountryNum = 165;

	/// <summary>
	/// Capacity of City, AirportInfo, UserCity, UserAirport and OtherUserPromotion, and both city
	/// dimensions of RouteSumOrg and RouteSum. Because RouteSum is cubed against it, this value
	/// drives most of the memory Start allocates.
	/// </summary>
	public const int CityNum = 487;

	public const int PlaneCompanyNum = 14;

	public const int PlaneFamilyNum = 9;

	/// <summary>
	/// Capacity of PlaneInfo; the airplane data file must have at most this many rows.
	/// </summary>
	public const int PlaneModelNum = 165;

	/// <summary>
	/// Per-company capacity of Plane and the length of ItemOrder. PlaneNum tracks how many of these
	/// slots are actually in use.
	/// </summary>
	public const int MaxUserPlaneNum = 6000;

	/// <summary>
	/// Per-company capacity of Route and RoutePre; RouteNum tracks how many slots are in use.
	/// </summary>
	public const int MaxRouteNumber = 4000;

	public const int FuelCapacityPerTank = 80;

	public const int MaxOrderPlane = 2;

	/// <summary>
	/// Length of SelectedPlanes, the planes chosen while building a route.
	/// </summary>
	public const int MaxOrderPlaneNum = 5;

	/// <summary>
	/// Same value as the four-entry slot request arrays that Start allocates (SlotRequestTime,
	/// RemainSlotRequestSecond, SlotRequestAirportIdx).
	/// </summary>
	public const int RequestSlotMax = 4;

	/// <summary>
	/// Length of UserCabinService, so a service_set passed to getServiceSatisfaction must lie in
	/// 0..6.
	/// </summary>
	public const int MaxUserCabinServiceNum = 7;

	/// <summary>
	/// Used as the length of Alliance and AllianceMember, and also of News.
	/// </summary>
	public const int MaxAllianceNum = 30;

	/// <summary>
	/// First dimension of CompanyPlaneColor and second dimension of CompetitorRoute.
	/// </summary>
	public const int CompetitorNum = 20;

	/// <summary>
	/// Besides its own value, this constant sizes the second dimension of UserRank and the length
	/// of CurrentRunningPlaneModelIdx, both 100 entries.
	/// </summary>
	public const int PLANE_ORDER_EXPAND_CREDIT = 100;

	/// <summary>
	/// Middle dimension of UserHistory. Its value, 28, is also copied into MinSeatPitch[0] in
	/// DataInit.
	/// </summary>
	public const int GraphNum = 28;

	/// <summary>
	/// Length of every history array (UserHistory's last dimension, the average and price
	/// histories, GraphData's columns).
	/// </summary>
	public const int HistoryNum = 60;

	/// <summary>
	/// Row count of GoodsCost and length of each cabin service's supply_goods; DataInit fills all
	/// 11 rows.
	/// </summary>
	public const int GoodsNum = 11;

	public const int MAX_CLASS = 3;

	public const int MAX_SEAT_ADD_ON = 4;

	/// <summary>
	/// Server base address. Awake sets it from the GAME_SERVER environment variable and falls back
	/// to DynamicIP when that variable is unset.
	/// </summary>
	public static string IP;

	public const string StaticIP = "http://203.0.113.75:8286/AT_Online3/";

	public const string DynamicIP = "http://game-server.example:8286/AT_Online3/";

	/// <summary>
	/// Rolling request counter. Awake seeds it randomly and GetRequestID advances it.
	/// </summary>
	private static int RequestID;

	/// <summary>
	/// Three entries, filled by DataInit with 60, 40 and 30.
	/// </summary>
	public int[] BuyAirportCredit;

	public AudioSource Speaker_Music;

	public AudioSource Speaker_Sound;

	/// <summary>
	/// Indexed by the SOUND enum's ordinal in PlaySound, so the clips must be assigned in enum
	/// order and there must be at least 24 of them.
	/// </summary>
	public AudioClip[] audioSound;

	public Color Cyan = new Color(0.0f, 0.5882353f, 1.0f);

	public Color Orange = new Color(1.0f, 0.6666667f, 0.0f);

	public Color Red = new Color(1.0f, 0.15686275f, 0.0f);

	public Color Green = new Color(0.627451f, 1.0f, 0.039215688f);

	public Color Yellow = new Color(1.0f, 0.8235294f, 0.078431375f, 1.0f);

	public Color Blue = new Color(0f, 0.36862746f, 0.54901963f, 1f);

	public Color Gray = new Color(0.25490198f, 0.25490198f, 0.25490198f, 1.0f);

	public static string SocialID = string.Empty;

	/// <summary>
	/// 0 turns PlayMusic into a no-op; any other value allows playback.
	/// </summary>
	public int MusicOn = 1;

	public float MusicVolume = 0.5f;

	/// <summary>
	/// 0 silences PlaySound; any other value allows effects.
	/// </summary>
	public int SoundOn = 1;

	public float SoundVolume = 0.5f;

	public int GraphicQuality = 1;

	public string PrevSceneName = string.Empty;

	/// <summary>
	/// A LANG value. LanguageDataReInit picks the text tables, continent names and month names from
	/// it.
	/// </summary>
	public int Language;

	/// <summary>
	/// Set by LanguageDataReInit: 4 for the languages listed there, 0 otherwise.
	/// </summary>
	public int FontSizeOffset;

	public int CityLabelSize;

	public int DeveloperLogin;

	public string UserID;

	public string Passwd;

	public string Nickname;

	public int ChannelNum;

	public int TurnNum;

	public int EndTurnNum;

	public int ChannelUserNum;

	public int Reward;

	public int BonusCreditEndTurn;

	public int[] UserIDNum;

	public long MaintenanceTime;

	public VIP UserVIP;

	public long NextTurnOverTime;

	public long CurrentTime;

	public bool IsGamePlaying;

	public bool GameCenterOn;

	public bool TutorialOn;

	public bool IsInAppPurchase;

	public bool IsRenovation;

	public bool IsAirportView;

	public bool IsAirportSubView;

	public int ShowCargoRoute;

	public bool IsUsedPlaneDetail;

	public int DistanceUnits;

	public int IncrementRoutes;

	public bool IsEndTurn;

	public int MapType;

	public string GameMainSceneName;

	public bool IsEnding;

	public bool IsAirportFromRouteDetail;

	public bool IsAirportFromAirportList;

	public bool IsAirportFromUserAirportList;

	public bool IsAirportFromMakeRoute;

	public bool IsViewCompetitorFromMakeRoute;

	public bool IsRouteListFromAirport;

	public bool IsSeatConfigurationFromPlaneDetail;

	public bool IsPlaneListDetailFromAlarm;

	public bool IsSelectSeatFromPlaneDetail;

	public bool IsPlaneDetailFromSelectPlanes;

	public bool IsBuyPlaneFromSeatOrUpgrade;

	public bool IsDestroySubview;

	public SubviewType FromSubviewType;

	public SubviewType WillLoadSubivewType;

	public float ZoomSpeed;

	public bool IsZooming;

	public bool IsMapView;

	public bool ShowOtherRoute;

	public bool CityInfoOn;

	public int[] ClassCheck;

	public int IsPreGame;

	public bool IsPreChannel;

	public bool CheckRequestSlot;

	public bool IsOrdering;

	public bool[] MakeRouteChanged = new bool[5];

	public bool IsBuying;

	public int BuyPlaneIdx;

	public int BuyPlaneNum;

	public float[] BuyPlaneClassRatio;

	public int[] BuyPlaneSeatNum;

	public int[] BuyPlanePitch;

	public int SelectedClass;

	public int[] BuyPlaneSeatType;

	/// <summary>
	/// Sized [3, 4] in Start, which matches the values of MAX_CLASS and MAX_SEAT_ADD_ON.
	/// </summary>
	public bool[,] BuyPlaneSeatOption;
	public int[] BuyPlaneSeat;

	public int BuyPlaneTotalPrice;
	public int BuyPlaneTotalCredit;
	public int BuyPlaneEngine;
	public int BuyPlaneCoating;
	public int BuyPlanePrice;
	public int BuyModelPrice;
	public int BuyPlaneCredit;
	public float BuyPlaneSatisfaction;
	public int SellPriceOnUsedMarket;
	/// <summary>
	/// Renovation filter bounds read by checkRenovationPlane. The satisfaction bounds are compared
	/// after scaling by 10, the lifetime bounds unscaled.
	/// </summary>
	public int SetRenovationMinSatisfaction;
	public int SetRenovationMaxSatisfaction;
	public int SetRenovationMinLifetime;
	public int SetRenovationMaxLifetime;

	public int SelectedModelIndex;

	public bool IsAllPlaneDetail;

	public int SelectedPlaneIndex;

	public int RouteListType;

	/// <summary>
	/// Allocated with MaxUserPlaneNum entries, one per possible plane slot.
	/// </summary>
	public int[] ItemOrder;

	public int ItemOrderIndex;

	public int OrderMaxNum;

	public int RouteListSortBy;

	public bool RouteListSortUp;

	public int PlaneListSortBy;

	public bool PlaneListSortUp;

	public route[,] RouteArray;

	public int SaveRouteListSortBy;

	public bool SaveRouteListSortUp;

	public int SavePlaneListSortBy;

	public bool SavePlaneListSortUp;

	public int SaveRouteListType;

	public int SavePlaneListScrollStartIndex;

	public Vector3 SavePlaneListScrollOffSet;

	public int SavePlaneListDetailStartIndex;

	public Vector3 SavePlaneListDetailScrollOffSet;

	public int SaveUsedPlaneListStartIndex;

	public Vector2 SaveUsedPlaneListScrollOffSet;

	public int SaveSelectPlanesScrollStartIndex;

	public Vector2 SaveSelectPlanesScrollOffset;

	public int SelectedCity;

	public int SelectedCityforAirport;

	public int SelectedAirportforAirport;

	public int ItemNum;

	public int SelectedFacility;

	public int AirportBuildCost;

	public int AirportBuildCreditUse;

	public int AirportTotalSlot;

	public int AirportBuildTurn;

	public int CityTime;

	public bool IsNewRoute;

	public int IsCargo;

	public int[] CityForRoute;

	public int[] AirportForRoute;

	public int MakeRouteIdx;

	public int SelectedPlaneNum;

	public int[] SelectedPlanes;

	public int[] Economy_fare;

	public int[] Business_fare;

	public int[] First_fare;

	public int Schedules;

	public int SelectedRoute;

	public int SelectedSoRoute;

	public int[] SelectServiceSet;

	public int[] ServiceSatisfaction;

	public int[,] MealCost;

	public int[,] GoodsCost;

	/// <summary>
	/// Company slot (0 or 1) used by getPlaneArrayIndex, getRouteArrayIndex and
	/// checkRenovationPlane. DataReInit resets it to 0.
	/// </summary>
	public int CompanyIndex;

	public bool IsCompetitorDetail;

	public bool IsNewAlliancePost;

	public int[] SetPlaneAnimationCut;

	public int CurrentRunningPlaneModelNum;

	public int[] CurrentRunningPlaneModelIdx;

	/// <summary>
	/// Three flags loaded from PlayerPrefs in DataReInit (counter, office, cargo keys).
	/// </summary>
	public bool[] CheckSlotRequestSub;

	public bool IsGetPromotionCardTurn;

	public int PromotionCityNum;

	public bool IsPlaneAutoChange;
	public int SetAutoChangePreviousPlaneLife;
	public int SetAutoChangeNewPlaneLife;
	public int SetAutoChangeNewPlaneSize;

	/// <summary>
	/// Three rows of 100 rank entries each; RankUserNum holds one count per row.
	/// </summary>
	public rank_unit[,] UserRank;

	public int[] RankUserNum;

	public int[] ValueAverageHistory;

	public int[] PassengerAverageHistory;

	public int[] CargoAverageHistory;

	public int SelectedInvestmentCityIdx;

	public float[] TravelerHistory;

	public float[] FuelPriceHistory;

	public string[] ContinentName;

	public string[] MonthName;

	public string[] CountryName;

	public int[] CountryContinent;

	public string[] LanguageText;

	public string[] CompanyName;

	public int[,,] CompanyPlaneColor;

	public int[] CompanyLogoIndex;
	public int[] CountryIndex;

	public long CompanyCash;

	public long[] CompanyValue;

	public int Credit;

	public int CreditForCash;

	public int DailyCredit;

	public int[] MainCity;

	public city_info[] City;

	public int TutorialDone;

	/// <summary>
	/// One entry per city and airport column. The city file fills only the AIRPORT.HUB column's
	/// background_img, owner, name and code.
	/// </summary>
	public airport_info[,] AirportInfo;

	public string[] PlaneCompany;
	public string[,] PlaneFamily;

	/// <summary>
	/// Filled row by row from the airplane data file in DataInit; employee is derived there rather
	/// than read from the file.
	/// </summary>
	public plane_info[] PlaneInfo;

	public float[] ServiceLevel;

	public int InvestService;

	public float[] SeatRatio;

	public string[] ClassName;

	public int[] MinSeatPitch;

	public int[] SeatPrice;

	public float HoldingFuel;

	public int AveFuelPrice;

	public int SalaryRate;

	public int EmployeeRate;

	public int[] EmployeeSalary;

	public int[] EmployeeNum;

	public int[] QuestComplete;

	public int[] QuestRouteNum;

	public int[] QuestPassengerNum;

	public int[] QuestCargoNum;

	public int PromotionCard;

	public int[] SlotRequestExpressCredit;

	public int FuelTankCredit;

	public int MaintenanceCredit;

	public int LoungeCredit;

	public int OtherCompanyViewCredit;

	/// <summary>
	/// Ten ascending multipliers, from 0.0 at index 0 to 9.0 at index 9, set at the end of Start.
	/// </summary>
	public float[] InvestmentCostPercent;

	public float InvestmentConstValue;

	public float NameValueConstValue;

	public int RouteNumForBranchOpen;

	public int NameValueForBranchOpen;

	public int BranchOpenCost;

	public user User;

	public int[,,] UserHistory;

	public other_user OtherUser;

	public int[] OtherUserPromotion;

	/// <summary>
	/// Indexed [company, city]; Start pre-creates every element.
	/// </summary>
	public user_city[,] UserCity;

	/// <summary>
	/// Indexed [city, airport 0..2], with no company dimension; Start pre-creates every element.
	/// </summary>
	public user_airport[,] UserAirport;

	/// <summary>
	/// A struct, so assigning it to or from another variable copies the whole value rather than
	/// sharing it.
	/// </summary>
	public company_bid CompanyBid;

	public company_bid_result CompanyBidResult;

	public int AirportBuildEndTurn;

	public int AirportBuildCityIdx;

	public int AirportBuildAirportIdx;

	public int[] PlaneNum;

	/// <summary>
	/// Indexed [company, slot]. Start pre-creates all 12,000 objects with three-element seat
	/// arrays. Slots 0..PlaneNum[c]-1 are live, and PlaneArrayIndex maps a plane's idx to its slot.
	/// </summary>
	public Global.plane[,] Plane;

	/// <summary>
	/// One dictionary per company from plane idx to slot in Plane. ResetPlaneArrayIndex rebuilds
	/// it, so it must be reset after any reordering of Plane.
	/// </summary>
	public Dictionary<int, int>[] PlaneArrayIndex;

	public List<long> PlaneDeliveryTime;
	public List<int> PlaneDeliverySecond;
	public int[] PlaneDeliverSecondByLevel;

	/// <summary>
	/// Four entries that run in parallel with RemainSlotRequestSecond and the rows of
	/// SlotRequestAirportIdx.
	/// </summary>
	public long[] SlotRequestTime;

	public int[] RemainSlotRequestSecond;

	public int[,] SlotRequestAirportIdx;

	public int[] SlotRequestSecondByLevel;

	public int[] RouteNum;

	/// <summary>
	/// Indexed [company, slot], 8,000 objects pre-built by Start. RouteNum[c] counts live slots,
	/// and RouteArrayIndex maps a route's idx to its slot.
	/// </summary>
	public route[,] Route;

	/// <summary>
	/// Route idx to slot, one dictionary per company; ResetRouteArrayIndex rebuilds it.
	/// </summary>
	public Dictionary<int, int>[] RouteArrayIndex;

	/// <summary>
	/// Parallel to Route with the same [company, slot] shape. CopyRoutePreData moves entries within
	/// the user's row.
	/// </summary>
	public route_pre[,] RoutePre;

	/// <summary>
	/// Seven preallocated sets. getServiceSatisfaction reads point and meal_count from the set
	/// chosen by its service_set argument.
	/// </summary>
	public user_cabin_service[] UserCabinService;

	public used_plane SelectedUsedPlane;

	public int MarketUsedPlaneNum;

	public route_sum[,] RouteSumOrg;

	/// <summary>
	/// Indexed [company, city, city]. Start builds 474,338 objects here (2 × 487 × 487), plus
	/// 237,169 more in RouteSumOrg.
	/// </summary>
	public route_sum[,,] RouteSum;

	public int AllianceNum;

	public int AllianceIdx;

	public int AllianceMemberNum;

	public alliance[] Alliance;

	public alliance_member[] AllianceMember;

	public competitor_route[,] CompetitorRoute;

	public int[] CompetitorRouteNum;

	public string[] MessageContent;

	public int HelpNum;

	public int TutorialIdx;

	public int TutorialViewOffset;

	public bool TutorialViewOnOff;

	public bool SubviewHideTutorial;

	public int TutorialArrowOffset;

	public Vector2 TutorialArrowCenter;

	public string[] TutorialContent;

	public int TutorialSecondCity;

	public int NewsNum;

	/// <summary>
	/// Sized by MaxAllianceNum (30); each entry gets a three-element arg array in Start.
	/// </summary>
	public news[] News;

	public int NewNewsCount;

	public string[] NewsTitle;

	public string[] NewsContent;

	public int AlarmNum;

	/// <summary>
	/// Growable list starting empty, unlike the fixed arrays.
	/// </summary>
	public List<alarm> Alarm;

	public bool IsNewAlarm;

	public string[] AlarmContent;

	public int AnnounceNum;

	public string[] AnnounceContentTitle;

	public string[] AnnounceContent;

	public long[] AnnounceTime;

	public bool IsNewAnnounce;

	public bool IsNewMail;

	public bool IsNewQuestComplete;

	public int GraphIndex;

	public long[,] GraphData;

	public int PushSlot;

	public int PushPlane;

	public int PushAirport;

	public int PushTurnover;

	public string[] PushContent;

	public int[] Achievement;

	/// <summary>
	/// Static, so it counts Global instances across every scene load; Awake uses it to tell the
	/// first instance from later ones.
	/// </summary>
	private static int count = 0;
	/// <summary>
	/// This instance's creation order: 0 for the instance that survives, 1 or more for duplicates.
	/// </summary>
	int index;

	/// <summary>
	/// Non-null while a BgmRotate coroutine is pending. PlayMusic checks it so that only one
	/// rotation runs at a time.
	/// </summary>
	Coroutine co_bgm_rotate;
	/// <summary>
	/// Track number used in the resource path Music/track{n}. BgmRotate replaces it with a
	/// different value in 1..9.
	/// </summary>
	int bgm_idx = 0;

	public bool rankvc_opened;

	/// <summary>
	/// Lets other code choose the next in-game track before calling PlayMusic.
	/// </summary>
	public int BgmIdx
	{
		get { return bgm_idx; }
		set { bgm_idx = value; }
	}

	/// <summary>
	/// Chooses a clip by scene and game state, sets the volume, then either resumes or restarts
	/// playback, and starts track rotation during play.
	/// </summary>
	public void PlayMusic()
	{
		// Nothing happens at all when music is off, including no rotation start.
		if(MusicOn == 0)
			return;

		// Kept so a clip that is already loaded can be resumed instead of restarted from the
		// beginning.
		string cur_track_name = string.Empty;
		if(Speaker_Music.clip != null)
			cur_track_name = Speaker_Music.clip.name;

		string scene_name = SceneManager.GetActiveScene().name;
		// The title and logo scenes always use the looping title clip, and any running rotation is
		// halted so it can't switch tracks there.
		if(scene_name.Equals("Title") || scene_name.Equals("CompanyLogo"))
		{
			// stop bgm rotation
			if(co_bgm_rotate != null)
			{
				// The rotation is started with the string overload of StartCoroutine, so it must
				// be stopped by the same name.
				StopCoroutine("BgmRotate");
				co_bgm_rotate = null;
			}

			// load audio clip from resources.
			Speaker_Music.clip = Resources.Load<AudioClip>("Music/title");
			// Loops because no rotation coroutine runs on these scenes to follow it with another
			// track.
			Speaker_Music.loop = true;
		}
		else if(IsGamePlaying)
		{
			// During play the track comes from bgm_idx. Outside both branches the clip already on
			// the speaker is kept.
			Speaker_Music.clip = Resources.Load<AudioClip>(String.Format("Music/track{0}", bgm_idx));
			// Not looped, because BgmRotate waits out the clip and then swaps in a different
			// track.
			Speaker_Music.loop = false;
		}

		// Applied on every call so a changed MusicVolume takes effect when music resumes.
		Speaker_Music.volume = MusicVolume;

		// check value whether is same with now is.
		if(cur_track_name.Equals(Speaker_Music.clip.name))
			Speaker_Music.UnPause();
		else
			Speaker_Music.Play();

		// bgm rotate
		if(co_bgm_rotate == null && IsGamePlaying)
			co_bgm_rotate = StartCoroutine("BgmRotate");
	}

	/// <summary>
	/// Halts rotation during play so it can't fire while paused. The next PlayMusic then recomputes
	/// the wait from the paused position.
	/// </summary>
	public void PauseMusic()
	{
		// Outside play no rotation is started, so only the speaker is paused.
		if(IsGamePlaying)
		{
			StopCoroutine("BgmRotate");
			co_bgm_rotate = null;
		}
		Speaker_Music.Pause();
	}

	/// <summary>
	/// Waits for the current track to finish, picks a different random track, and plays it;
	/// PlayMusic then starts the next rotation.
	/// </summary>
	IEnumerator BgmRotate()
	{
		// Remaining time, not full length, so a track resumed halfway is still followed at its
		// end. Example: length 180 s, paused and resumed at 60 s gives a 120 s wait.
		yield return new WaitForSeconds(Speaker_Music.clip.length - Speaker_Music.time);

		// Cleared before PlayMusic, which only starts a new rotation when this handle is null.
		co_bgm_rotate = null;
		int temp = bgm_idx;
		// Integer Random.Range excludes its upper bound, so tracks 1..9 are drawn. The loop
		// repeats until the track differs from the last; a previous value outside that range ends
		// it after one draw.
		while(temp == bgm_idx)
			bgm_idx = UnityEngine.Random.Range(1, 10);

		PlayMusic();
	}

	/// <summary>
	/// Ordinal values double as indices into audioSound, so reordering members changes which clip
	/// each sound plays.
	/// </summary>
	public enum SOUND
	{
		ACCOMPLISH_QUEST = 0,
		AFTER_OPENING_NEW_ROUTE,
		AIRPLANE_PASSING_BY,
		ALARM_MESSAGE,
		BACK_BUTTON,
		BUILDING_MAINTENANCE,
		CLICK_BUTTON,
		CLOSING_PAGE,
		CREDIT_PURCHAGE,
		ERROR_MESSAGE,
		HELP_BUTTON,
		LEVEL_UP,
		LOGIN_NEW_USER,
		NEXT_BUTTON,
		NOTICE_MESSAGE,
		OPENING_PAGE,
		OPENING_SUB_MENU,
		OPTION_MENU,
		PLUS_MINUS,
		SELECT_CITY,
		SORTING_BUTTON,
		TURNOVER,
		YES_NO_QUESTION,
		ROUTE_OPEN
	}

	/// <summary>
	/// Explicit values 0..2, in case they are stored or compared as plain ints.
	/// </summary>
	public enum VIP
	{
		Normal = 0,
		Gold = 1,
		Platinum = 2
	}

	public enum SubBusinessType
	{
		Hotel = 0,
		Limousine = 1,
		Travel = 2
	}

	/// <summary>
	/// Each wrapper takes no arguments, so it can be bound directly to a UI event in the inspector.
	/// </summary>
	public void PlaySound_AccomplishQuest() { PlaySound((int)SOUND.ACCOMPLISH_QUEST); }
	public void PlaySound_AfterOpeningNewRoute() { PlaySound((int)SOUND.AFTER_OPENING_NEW_ROUTE); }
	public void PlaySound_AirplanePassingBy() { PlaySound((int)SOUND.AIRPLANE_PASSING_BY); }
	public void PlaySound_AlarmMessage() { PlaySound((int)SOUND.ALARM_MESSAGE); }
	public void PlaySound_BackButton() { PlaySound((int)SOUND.BACK_BUTTON); }
	public void PlaySound_BuildingMaintenance() { PlaySound((int)SOUND.BUILDING_MAINTENANCE); }
	public void PlaySound_ClickButton() { PlaySound((int)SOUND.CLICK_BUTTON); }
	public void PlaySound_ClosingPage() { PlaySound((int)SOUND.CLOSING_PAGE); }
	public void PlaySound_CreditPurchase() { PlaySound((int)SOUND.CREDIT_PURCHAGE); }
	public void PlaySound_ErrorMessage() { PlaySound((int)SOUND.ERROR_MESSAGE); }
	public void PlaySound_HelpButton() { PlaySound((int)SOUND.HELP_BUTTON); }
	public void PlaySound_LevelUp() { PlaySound((int)SOUND.LEVEL_UP); }
	public void PlaySound_LoginNewUser() { PlaySound((int)SOUND.LOGIN_NEW_USER); }
	public void PlaySound_NextButton() { PlaySound((int)SOUND.NEXT_BUTTON); }
	public void PlaySound_NoticeMessage() { PlaySound((int)SOUND.NOTICE_MESSAGE); }
	public void PlaySound_OpeningPage() { PlaySound((int)SOUND.OPENING_PAGE); }
	public void PlaySound_OpeningSubMenu() { PlaySound((int)SOUND.OPENING_SUB_MENU); }
	public void PlaySound_OptionMenu() { PlaySound((int)SOUND.OPTION_MENU); }
	public void PlaySound_PlusMinus() { PlaySound((int)SOUND.PLUS_MINUS); }
	public void PlaySound_SelectCity() { PlaySound((int)SOUND.SELECT_CITY); }
	public void PlaySound_SortingButton() { PlaySound((int)SOUND.SORTING_BUTTON); }
	public void PlaySound_Turnover() { PlaySound((int)SOUND.TURNOVER); }
	public void PlaySound_YesNoQuestion() { PlaySound((int)SOUND.YES_NO_QUESTION); }
	public void PlaySound_RouteOpen() { PlaySound((int)SOUND.ROUTE_OPEN); }

	/// <summary>
	/// Plays the effect as a one-shot, so overlapping effects don't cut each other off; volume is
	/// SoundVolume at call time.
	/// </summary>
	private void PlaySound(int idx)
	{
		if(SoundOn == 0)
			return;

		Speaker_Sound.PlayOneShot(audioSound[idx], SoundVolume);
	}

	/// <summary>
	/// Returns immediately; the unload happens later inside the coroutine.
	/// </summary>
	public void UnloadAssets()
	{
		StartCoroutine(UnloadAssetsCoroutine());
	}

	/// <summary>
	/// Resources.UnloadUnusedAssets runs only after this coroutine resumes from its yield, not
	/// synchronously inside UnloadAssets.
	/// </summary>
	IEnumerator UnloadAssetsCoroutine()
	{
		AsyncOperation async = new AsyncOperation();
		yield return async;

		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Keeps a single persistent instance. The first Global created survives scene loads and later
	/// ones destroy their own GameObject.
	/// </summary>
	void Awake()
	{
		// The static counter is never decremented, so only the very first instance ever gets index
		// 0.
		index = count;
		count++;

		// Destroy is deferred to the end of the frame, so a duplicate still runs the rest of Awake
		// and reassigns the static IP and RequestID.
		if(index == 0)
			DontDestroyOnLoad(gameObject);
		else
			Destroy(gameObject);

		// The ?? operator picks DynamicIP only when the variable is unset (null), not when it is
		// set to an empty string.
		IP = Environment.GetEnvironmentVariable("GAME_SERVER") ?? DynamicIP;

		// Integer Random.Range gives 0..99999 as the starting point for GetRequestID.
		RequestID = UnityEngine.Random.Range(0, 100000);
	}

	/// <summary>
	/// Allocates every array and pre-creates every element object, then loads the data. Later code
	/// writes fields without null checks, so this must finish before any reader runs.
	/// </summary>
	void Start()
	{
		// Stores this instance in the static SceneLoader.gl and in g.gl so other code can reach it
		// without a scene lookup.
		SceneLoader.gl = this;
		g.gl = this;

		ItemOrder = new int[MaxUserPlaneNum];

		BuyAirportCredit = new int[3];

		SaveRouteListSortBy = 0;

		SavePlaneListSortBy = 0;

		CityForRoute = new int[3];

		AirportForRoute = new int[3];

		Economy_fare = new int[2];

		Business_fare = new int[2];

		First_fare = new int[2];

		SelectServiceSet = new int[2];

		ServiceSatisfaction = new int[2];

		GoodsCost = new int[GoodsNum, 3];

		MealCost = new int[5, 3];

		ClassCheck = new int[3];

		CompanyValue = new long[2];

		CompanyName = new string[2];

		CompanyLogoIndex = new int[2];
		CountryIndex = new int[2];

		MainCity = new int[2];

		// Indexed [company, 8, 3], 20 × 8 × 3 ints, zero-filled until other code assigns them.
		CompanyPlaneColor = new int[CompetitorNum, 8, 3];

		ServiceLevel = new float[2];

		EmployeeSalary = new int[5];

		EmployeeNum = new int[6];

		QuestComplete = new int[10];

		QuestRouteNum = new int[5];

		QuestPassengerNum = new int[5];

		QuestCargoNum = new int[5];

		SlotRequestExpressCredit = new int[2];

		UserIDNum = new int[2];

		User = new user();

		// Indexed [2, GraphNum, HistoryNum], giving 2 × 28 × 60 = 3,360 ints.
		UserHistory = new int[2, GraphNum, HistoryNum];

		OtherUser = new other_user();

		OtherUserPromotion = new int[CityNum];

		ValueAverageHistory = new int[HistoryNum];

		PassengerAverageHistory = new int[HistoryNum];

		CargoAverageHistory = new int[HistoryNum];

		TravelerHistory = new float[HistoryNum];

		FuelPriceHistory = new float[HistoryNum];

		// Each element is constructed as well as allocated, since an array of class type starts as
		// all nulls.
		UserCity = new user_city[2, CityNum];

		for(int i = 0; i < 2; i++)
			for(int j = 0; j < CityNum; j++)
				UserCity[i, j] = new user_city();

		UserAirport = new user_airport[CityNum, 3];

		for(int i = 0; i < CityNum; i++)
			for(int j = 0; j < 3; j++)
				UserAirport[i, j] = new user_airport();

		RemainSlotRequestSecond = new int[4];

		SlotRequestTime = new long[4];

		SlotRequestAirportIdx = new int[4, 2];

		SlotRequestSecondByLevel = new int[6];

		PlaneNum = new int[2];

		// 2 × 6000 plane objects. Each needs its own seat arrays, or the slots would share or lack
		// them.
		Plane = new Global.plane[2, MaxUserPlaneNum];

		for(int i = 0; i < 2; i++)
			for(int j = 0; j < MaxUserPlaneNum; j++)
			{
				Plane[i, j] = new Global.plane();
				// Three entries each, one per seat class index used by CopyPlaneData's loop.
				Plane[i, j].seat_num = new int[3];
				Plane[i, j].seat_pitch = new int[3];
				Plane[i, j].seat_classify = new int[3];
			}

		PlaneArrayIndex = new Dictionary<int, int>[2];

		for(int i = 0; i < 2; i++)
			PlaneArrayIndex[i] = new Dictionary<int, int>();

		PlaneDeliverySecond = new List<int>();
		PlaneDeliveryTime = new List<long>();

		PlaneDeliverSecondByLevel = new int[6];

		RouteNum = new int[2];

		// Route's fixed-size arrays are created here once per slot. CopyRouteData copies into them
		// element by element and relies on them already existing.
		Route = new route[2, MaxRouteNumber];

		for(int i = 0; i < 2; i++)
			for(int j = 0; j < MaxRouteNumber; j++)
			{
				Route[i, j] = new route();
				Route[i, j].city = new int[2];
				Route[i, j].airport = new int[2];
				Route[i, j].plane_idx = new int[5];
				Route[i, j].fare = new int[3];
				Route[i, j].occupancy_class = new int[3];
				// Thirteen entries, matching the 13-step loop in CopyRouteData.
				Route[i, j].occupancy = new int[13];
				Route[i, j].passenger = new int[13];
				Route[i, j].profit = new int[13];
				Route[i, j].total_seat = new int[3];
			}

		RouteArrayIndex = new Dictionary<int, int>[2];

		for(int i = 0; i < 2; i++)
			RouteArrayIndex[i] = new Dictionary<int, int>();

		RoutePre = new route_pre[2, MaxRouteNumber];

		for(int i = 0; i < 2; i++)
			for(int j = 0; j < MaxRouteNumber; j++)
			{
				RoutePre[i, j] = new route_pre();
				RoutePre[i, j].fare = new int[3];
				RoutePre[i, j].occupancy_class = new int[3];
			}

		// Cabin service sets get supply_goods sized by GoodsNum and a three-entry cost array.
		UserCabinService = new user_cabin_service[MaxUserCabinServiceNum];

		for(int i = 0; i < MaxUserCabinServiceNum; i++)
		{
			UserCabinService[i] = new user_cabin_service();
			UserCabinService[i].supply_goods = new int[GoodsNum];
			UserCabinService[i].cost = new int[3];
		}

		ContinentName = new string[6];

		MonthName = new string[12];

		CountryName = new string[CountryNum];

		CountryContinent = new int[CountryNum];

		// location and position each get two floats. GetDistance reads location[0] and
		// location[1].
		City = new city_info[CityNum];

		for(int i = 0; i < CityNum; i++)
		{
			City[i] = new city_info();
			City[i].location = new float[2];
			City[i].position = new float[2];
		}

		// Three airport columns per city; the city file fills only the AIRPORT.HUB column.
		AirportInfo = new airport_info[CityNum, 3];

		for(int i = 0; i < CityNum; i++)
			for(int j = 0; j < 3; j++)
				AirportInfo[i, j] = new airport_info();

		PlaneCompany = new string[PlaneCompanyNum];
		PlaneFamily = new string[PlaneCompanyNum, PlaneFamilyNum];

		// Must exist before DataInit, which writes into these objects row by row from the airplane
		// file.
		PlaneInfo = new plane_info[PlaneModelNum];
		for(int i = 0; i < PlaneModelNum; i++)
			PlaneInfo[i] = new plane_info();

		SelectedPlanes = new int[MaxOrderPlaneNum];

		// RouteSumOrg and RouteSum together create over 700,000 route_sum objects with two small
		// arrays each, which is most of Start's work.
		RouteSumOrg = new route_sum[CityNum, CityNum];

		// RouteSum repeats the [city, city] grid of RouteSumOrg once per company.
		RouteSum = new route_sum[2, CityNum, CityNum];

		for(int i = 0; i < CityNum; i++)
			for(int j = 0; j < CityNum; j++)
			{
				RouteSumOrg[i, j] = new route_sum();
				RouteSumOrg[i, j].company_num = new int[2];
				RouteSumOrg[i, j].schedule_num = new int[2];
			}

		for(int i = 0; i < 2; i++)
			for(int j = 0; j < CityNum; j++)
				for(int k = 0; k < CityNum; k++)
				{
					RouteSum[i, j, k] = new route_sum();
					RouteSum[i, j, k].company_num = new int[2];
					RouteSum[i, j, k].schedule_num = new int[2];
				}

		// Each alliance gets a three-entry option array; AllianceMember entries get none.
		Alliance = new alliance[MaxAllianceNum];

		for(int i = 0; i < MaxAllianceNum; i++)
		{
			Alliance[i] = new alliance();
			Alliance[i].option = new int[3];
		}

		AllianceMember = new alliance_member[MaxAllianceNum];

		for(int i = 0; i < MaxAllianceNum; i++)
			AllianceMember[i] = new alliance_member();

		CompetitorRoute = new competitor_route[2, CompetitorNum];

		for(int i = 0; i < 2; i++)
			for(int j = 0; j < CompetitorNum; j++)
			{
				CompetitorRoute[i, j] = new competitor_route();
				CompetitorRoute[i, j].model = new int[5];
				CompetitorRoute[i, j].fare = new int[3];
				CompetitorRoute[i, j].promotion_city = new int[2];
				CompetitorRoute[i, j].name_value = new float[2];
			}

		CompetitorRouteNum = new int[2];

		// Sized 3 × 100 by reusing PLANE_ORDER_EXPAND_CREDIT's value.
		UserRank = new rank_unit[3, PLANE_ORDER_EXPAND_CREDIT];
		for(int i = 0; i < 3; i++)
			for(int j = 0; j < PLANE_ORDER_EXPAND_CREDIT; j++)
				UserRank[i, j] = new rank_unit();

		RankUserNum = new int[3];

		// The array length decides how many msg_{i} keys LanguageDataReInit fetches: 240.
		MessageContent = new string[240];

		// Sized by MaxAllianceNum, so at most 30 news items fit.
		News = new news[MaxAllianceNum];

		for(int i = 0; i < MaxAllianceNum; i++)
		{
			News[i] = new news();
			News[i].arg = new int[3];
		}

		// 21 news titles and contents, the counts LanguageDataReInit loads.
		NewsTitle = new string[21];
		NewsContent = new string[21];
		
		Alarm = new List<alarm>();

		AlarmContent = new string[18];

		AnnounceContentTitle = new string[5];
		AnnounceContent = new string[5];
		AnnounceTime = new long[5];

		GraphData = new long[4, HistoryNum];

		BuyPlaneClassRatio = new float[3];
		BuyPlaneSeatNum = new int[3];
		BuyPlanePitch = new int[3];
		BuyPlaneSeatType = new int[3];
		BuyPlaneSeat = new int[3];
		// Three rows by four options, zero-filled (false) until a purchase screen sets them.
		BuyPlaneSeatOption = new bool[3, 4];

		ClassName = new string[3];

		SeatRatio = new float[3];

		MinSeatPitch = new int[3];

		SeatPrice = new int[3];

		PushContent = new string[4];

		SetPlaneAnimationCut = new int[6];

		CurrentRunningPlaneModelNum = 0;

		CurrentRunningPlaneModelIdx = new int[PLANE_ORDER_EXPAND_CREDIT];

		// Set entry by entry; the multipliers grow faster than linearly, e.g. 1.0 at level 4 and
		// 9.0 at level 9.
		InvestmentCostPercent = new float[10];
		InvestmentCostPercent[0] = 0.0f;
		InvestmentCostPercent[1] = 0.18f;
		InvestmentCostPercent[2] = 0.40f;
		InvestmentCostPercent[3] = 0.67f;
		InvestmentCostPercent[4] = 1.00f;
		InvestmentCostPercent[5] = 1.50f;
		InvestmentCostPercent[6] = 2.50f;
		InvestmentCostPercent[7] = 4.00f;
		InvestmentCostPercent[8] = 6.00f;
		InvestmentCostPercent[9] = 9.00f;

		CheckSlotRequestSub = new bool[3];

		LanguageText = new string[7];

		// Runs last, because it writes into nearly every array allocated above.
		DataInit();
	}

	/// <summary>
	/// Resets session state to defaults, reloads the slot request preferences, clears static scene
	/// references, and reparses the city file into City and the hub airport entries.
	/// </summary>
	public void DataReInit()
	{
		// Default main city index for the company in slot 0.
		MainCity[0] = 403;

		// -1 marks that no logo or country has been chosen yet for slot 0.
		CompanyLogoIndex[0] = -1;
		CountryIndex[0] = -1;

		CompanyIndex = 0;

		IsGamePlaying = false;

		IsNewMail = false;

		IsNewQuestComplete = false;

		IsNewAlliancePost = false;

		IsUsedPlaneDetail = false;

		IsAirportView = false;

		IsInAppPurchase = false;

		RouteListSortBy = 0;

		RouteListSortUp = false;

		// Plane list starts sorted by PLANE_SORT_BY.REMAIN, while the route list starts at sort
		// key 0.
		PlaneListSortBy = (int)PLANE_SORT_BY.REMAIN;

		PlaneListSortUp = false;

		SelectedCity = -1;

		IsZooming = false;

		CityInfoOn = false;

		IsEnding = false;

		// Counter and office default to 1 (on) when no preference is stored; cargo below defaults
		// to 0 (off).
		if(PlayerPrefs.GetInt("SLOT_SUB_COUNTER", 1) == 1) CheckSlotRequestSub[0] = true;
		else CheckSlotRequestSub[0] = false;

		if(PlayerPrefs.GetInt("SLOT_SUB_OFFICE", 1) == 1) CheckSlotRequestSub[1] = true;
		else CheckSlotRequestSub[1] = false;

		if(PlayerPrefs.GetInt("SLOT_SUB_CARGO", 0) == 1) CheckSlotRequestSub[2] = true;
		else CheckSlotRequestSub[2] = false;

		// Destroy 된 게임오브젝트를 참조하는 정적변수는 NULL 초기화 해줘야 함
		SceneLoader.GameMainScene = null;
		// The surviving Global outlives scene loads, so without these resets they would keep
		// referencing objects from the previous scene.
		SceneLoader.AirportScene = null;
		SceneLoader.WillRemoveSubView = null;
		SceneLoader.WillRemoveSubView2 = null;
		SceneLoader.Cmgr = null;
		SceneLoader.Pmgr = null;
		SceneLoader.MoneyVCmgr = null;
		SceneLoader.iNewsVC = null;
		SceneLoader.iTurnOverVC = null;
		SceneLoader.tutorialMgr = null;
		g.report_vc = null;

		// Resources.Load returns null when the asset is missing, and the .text access below would
		// then throw.
		TextAsset text_impact = Resources.Load<TextAsset>("Data/city");

		// Splitting on "\n" leaves any '\r' from CRLF files on the last field of each line.
		string[] lines_arg0 = Regex.Split(text_impact.text, "\n");

		// Stops one short of the split count so the empty piece after a trailing newline isn't
		// parsed; a file without a final newline loses its last row. More than CityNum rows would
		// index past City.
		for(int i = 0; i < lines_arg0.Length - 1; i++)
		{
			string[] sData = Regex.Split(lines_arg0[i], "\t");

			// This local shadows the instance field index; the field set in Awake is not touched.
			int index = 0;

			// Row i is city i, so the file's row order defines city indices everywhere in the
			// game.
			City[i].country = int.Parse(sData[index++]);
			// Skips the second column, which is not read here.
			index++;

			// InvariantCulture fixes '.' as the decimal separator whatever the device locale.
			City[i].location[0] = float.Parse(sData[index++], System.Globalization.CultureInfo.InvariantCulture);
			City[i].location[1] = float.Parse(sData[index++], System.Globalization.CultureInfo.InvariantCulture);

			City[i].position[0] = float.Parse(sData[index++], System.Globalization.CultureInfo.InvariantCulture);
			City[i].position[1] = float.Parse(sData[index++], System.Globalization.CultureInfo.InvariantCulture);

			// Only the hub airport column receives file data; the other two columns keep their
			// defaults.
			AirportInfo[i, (int)AIRPORT.HUB].background_img = int.Parse(sData[index++]);
			AirportInfo[i, (int)AIRPORT.HUB].owner = sData[index++];
			AirportInfo[i, (int)AIRPORT.HUB].name = sData[index++];
			AirportInfo[i, (int)AIRPORT.HUB].code = sData[index++];
		}
	}

	/// <summary>
	/// Reloads every localized string for the current Language: font offset, message, push, alarm,
	/// news, country and city names, plus hard-coded continent and month names.
	/// </summary>
	public void LanguageDataReInit()
	{
		// These five languages get a +4 font size offset; the others use 0.
		if(Language == (int)LANG.KOREAN || Language == (int)LANG.CHINESE_T || Language == (int)LANG.JAPANESE || Language == (int)LANG.CHINESE_S || Language == (int)LANG.RUSSIAN)
			FontSizeOffset = 4;
		else
			FontSizeOffset = 0;

		//Message
		Lang lang = new Lang("language", String.Format("message_{0}", Language));
		// Each loop fetches keys 0..Length-1, so the array sizes set in Start fix how many keys
		// are read.
		for(int i = 0; i < MessageContent.Length; i++)
		{
			MessageContent[i] = lang.getString(String.Format("msg_{0}", i));
		}

		//Push
		lang = new Lang("language", String.Format("push_{0}", Language));
		for(int i = 0; i < PushContent.Length; i++)
		{
			PushContent[i] = lang.getString(String.Format("push_content_{0}", i));
		}

		//Alarm
		lang = new Lang("language", String.Format("alarm_{0}", Language));
		for(int i = 0; i < AlarmContent.Length; i++)
		{
			AlarmContent[i] = lang.getString(String.Format("alarm_content_{0}", i));
		}

		//News
		lang = new Lang("language", String.Format("news_{0}", Language));
		for(int i = 0; i < NewsTitle.Length; i++)
		{
			NewsTitle[i] = lang.getString(String.Format("news_title_{0}", i));
		}

		for(int i = 0; i < NewsContent.Length; i++)
		{
			NewsContent[i] = lang.getString(String.Format("news_content_{0}", i));
		}

		//Country
		lang = new Lang("Data/city_country_name", String.Format("country_{0}", Language));
		// Country names come from the city and country name file, keyed country_name_{i} for i up
		// to CountryNum - 1.
		for(int i = 0; i < CountryName.Length; i++)
		{
			CountryName[i] = lang.getString(String.Format("country_name_{0}", i));
		}

		//City
		lang = new Lang("Data/city_country_name", String.Format("city_{0}", Language));
		// City names are written into the City objects parsed by DataReInit, by the same city
		// index.
		for(int i = 0; i < City.Length; i++)
		{
			City[i].name = lang.getString(String.Format("city_name_{0}", i));
		}

		// A Language value that matches none of these branches leaves ContinentName unchanged,
		// which is null on the first run.
		if(Language == (int)LANG.ENGLISH)
		{
			ContinentName[0] = "North America";
			ContinentName[1] = "Europe";
			ContinentName[2] = "Asia";
			ContinentName[3] = "South America";
			ContinentName[4] = "Africa";
			ContinentName[5] = "Oceania";
		}
		else if(Language == (int)LANG.KOREAN)
		{
			ContinentName[0] = "북미지역";
			ContinentName[1] = "유럽";
			ContinentName[2] = "아시아";
			ContinentName[3] = "남미지역";
			ContinentName[4] = "아프리카";
			ContinentName[5] = "오세아니아";
		}
		else if(Language == (int)LANG.SPANISH)
		{
			ContinentName[0] = "Norteamérica";
			ContinentName[1] = "Europa";
			ContinentName[2] = "Asia";
			ContinentName[3] = "Sudamérica";
			ContinentName[4] = "África";
			ContinentName[5] = "Oceanía";
		}
		else if(Language == (int)LANG.GERMAN)
		{
			ContinentName[0] = "Nordamerika";
			ContinentName[1] = "Europa";
			ContinentName[2] = "Asien";
			ContinentName[3] = "Südamerika";
			ContinentName[4] = "Afrika";
			ContinentName[5] = "Ozeanien";
		}
		else if(Language == (int)LANG.CHINESE_T)
		{
			ContinentName[0] = "北美洲";
			ContinentName[1] = "歐洲";
			ContinentName[2] = "亞洲";
			ContinentName[3] = "南美洲";
			ContinentName[4] = "非洲";
			ContinentName[5] = "大洋洲";
		}
		else if(Language == (int)LANG.JAPANESE)
		{
			ContinentName[0] = "北アメリカ";
			ContinentName[1] = "ヨーロッパ";
			ContinentName[2] = "アジア";
			ContinentName[3] = "南アメリカ";
			ContinentName[4] = "アフリカ";
			ContinentName[5] = "オセアニア";
		}
		else if(Language == (int)LANG.CHINESE_S)
		{
			ContinentName[0] = "北美洲";
			ContinentName[1] = "欧洲";
			ContinentName[2] = "亚洲";
			ContinentName[3] = "南美洲";
			ContinentName[4] = "非洲";
			ContinentName[5] = "大洋洲";
		}
		else if(Language == (int)LANG.RUSSIAN)
		{
			ContinentName[0] = "Северная Америка";
			ContinentName[1] = "Европа";
			ContinentName[2] = "Азия";
			ContinentName[3] = "Южная Америка";
			ContinentName[4] = "Африка";
			ContinentName[5] = "Австралия и Океания";
		}

		// Same rule as above: an unmatched Language leaves MonthName as it was.
		if(Language == (int)LANG.ENGLISH)
		{
			MonthName[0] = "Jan";
			MonthName[1] = "Feb";
			MonthName[2] = "Mar";
			MonthName[3] = "Apr";
			MonthName[4] = "May";
			MonthName[5] = "Jun";
			MonthName[6] = "Jul";
			MonthName[7] = "Aug";
			MonthName[8] = "Sep";
			MonthName[9] = "Oct";
			MonthName[10] = "Nov";
			MonthName[11] = "Dec";
		}
		else if(Language == (int)LANG.KOREAN)
		{
			MonthName[0] = "1월";
			MonthName[1] = "2월";
			MonthName[2] = "3월";
			MonthName[3] = "4월";
			MonthName[4] = "5월";
			MonthName[5] = "6월";
			MonthName[6] = "7월";
			MonthName[7] = "8월";
			MonthName[8] = "9월";
			MonthName[9] = "10월";
			MonthName[10] = "11월";
			MonthName[11] = "12월";
		}
		else if(Language == (int)LANG.SPANISH)
		{
			MonthName[0] = "enero";
			MonthName[1] = "febrero";
			MonthName[2] = "marzo";
			MonthName[3] = "abril";
			MonthName[4] = "mayo";
			MonthName[5] = "junio";
			MonthName[6] = "julio";
			MonthName[7] = "agosto";
			MonthName[8] = "septiembre";
			MonthName[9] = "octubre";
			MonthName[10] = "noviembre";
			MonthName[11] = "diciembre";
		}
		else if(Language == (int)LANG.GERMAN)
		{
			MonthName[0] = "Januar";
			MonthName[1] = "Februar";
			MonthName[2] = "Marz";
			MonthName[3] = "April";
			MonthName[4] = "Mai";
			MonthName[5] = "Juni";
			MonthName[6] = "Juli";
			MonthName[7] = "August";
			MonthName[8] = "September";
			MonthName[9] = "Oktober";
			MonthName[10] = "November";
			MonthName[11] = "Dezember";
		}
		else if(Language == (int)LANG.CHINESE_T || Language == (int)LANG.JAPANESE || Language == (int)LANG.CHINESE_S)
		{
			MonthName[0] = "1月";
			MonthName[1] = "2月";
			MonthName[2] = "3月";
			MonthName[3] = "4月";
			MonthName[4] = "5月";
			MonthName[5] = "6月";
			MonthName[6] = "7月";
			MonthName[7] = "8月";
			MonthName[8] = "9月";
			MonthName[9] = "10月";
			MonthName[10] = "11月";
			MonthName[11] = "12月";
		}
		else if(Language == (int)LANG.RUSSIAN)
		{
			MonthName[0] = "Янв";
			MonthName[1] = "Фев";
			MonthName[2] = "Мар";
			MonthName[3] = "Апр";
			MonthName[4] = "Май";
			MonthName[5] = "Июн";
			MonthName[6] = "Июл";
			MonthName[7] = "Авг";
			MonthName[8] = "Сен";
			MonthName[9] = "Окт";
			MonthName[10] = "Ноя";
			MonthName[11] = "Дек";
		}
	}

	/// <summary>
	/// Runs the reset and localization steps first, then parses the country and airplane files and
	/// fills the fixed seat, price, quest, language and cost tables.
	/// </summary>
	public void DataInit()
	{
		// Called first so City exists in parsed form before anything below reads it.
		DataReInit();

		LanguageDataReInit();

		TextAsset text = Resources.Load<TextAsset>("Data/country");

		string[] lines0 = Regex.Split(text.text, "\n");

		// Same last-line rule as the city file: the final split piece is skipped.
		for(int i = 0; i < lines0.Length - 1; i++)
		{
			string[] sData = Regex.Split(lines0[i], "\t");

			// Only the second column is read; row i gives the continent of country i.
			CountryContinent[i] = int.Parse(sData[1]);
		}

		TextAsset text_airplane = Resources.Load<TextAsset>("Data/airplane");

		string[] lines_airplane = Regex.Split(text_airplane.text, "\n");

		// Row i is airplane model i. More than PlaneModelNum rows would index past PlaneInfo.
		for(int i = 0; i < lines_airplane.Length - 1; i++)
		{
			string[] sData = Regex.Split(lines_airplane[i], "\t");

			int index = 0;

			// The 17 columns are read strictly in this order, so the file's column layout must
			// match it exactly.
			PlaneInfo[i].name = sData[index++];
			PlaneInfo[i].company = int.Parse(sData[index++]);
			PlaneInfo[i].family = int.Parse(sData[index++]);
			PlaneInfo[i].time_test = int.Parse(sData[index++]);
			PlaneInfo[i].time_production = int.Parse(sData[index++]);
			PlaneInfo[i].time_prod_end = int.Parse(sData[index++]);
			PlaneInfo[i].price = int.Parse(sData[index++]);
			// Any positive value in this column means leasing is allowed; 0 or negative means it
			// isn't.
			PlaneInfo[i].leasing = int.Parse(sData[index++]) > 0 ? true : false;
			PlaneInfo[i].fuel_efficiency = float.Parse(sData[index++], System.Globalization.CultureInfo.InvariantCulture);
			PlaneInfo[i].max_payload = int.Parse(sData[index++]);
			PlaneInfo[i].classnum = int.Parse(sData[index++]);
			PlaneInfo[i].engine_num = int.Parse(sData[index++]);
			PlaneInfo[i].flight_range = int.Parse(sData[index++]);
			PlaneInfo[i].speed = float.Parse(sData[index++], System.Globalization.CultureInfo.InvariantCulture);
			PlaneInfo[i].wing_span = float.Parse(sData[index++], System.Globalization.CultureInfo.InvariantCulture);
			PlaneInfo[i].length = float.Parse(sData[index++], System.Globalization.CultureInfo.InvariantCulture);
			PlaneInfo[i].height = float.Parse(sData[index++], System.Globalization.CultureInfo.InvariantCulture);

			// Integer division, so the remainder is dropped. Example: max_payload 300 gives 100
			// staff when classnum is 0 and 20 otherwise.
			if(PlaneInfo[i].classnum == 0)
				PlaneInfo[i].employee = PlaneInfo[i].max_payload / 3;
			else
				PlaneInfo[i].employee = PlaneInfo[i].max_payload / 15;
		}

		// Per-class values indexed 0..2; the first class index carries ratio 1.0 as the base.
		SeatRatio[0] = 1.0f;
		SeatRatio[1] = 2.5f;
		SeatRatio[2] = 5.0f;

		ClassName[0] = "Economy Class";
		ClassName[1] = "Business Class";
		ClassName[2] = "First Class";

		// Index 0 takes GraphNum's value, so it equals 28 and changes if GraphNum changes.
		MinSeatPitch[0] = GraphNum;
		MinSeatPitch[1] = 46;
		MinSeatPitch[2] = 62;

		SeatPrice[0] = 2;
		SeatPrice[1] = 23;
		SeatPrice[2] = 110;

		// Three fixed values, not loaded from data.
		BuyAirportCredit[0] = 60;
		BuyAirportCredit[1] = 40;
		BuyAirportCredit[2] = 30;

		PlaneCompany[0] = "Boeing";
		PlaneCompany[1] = "McDonnell Douglas";
		PlaneCompany[2] = "Airbus";
		PlaneCompany[3] = "Bombardier";
		PlaneCompany[4] = "Ilyushin";
		PlaneCompany[5] = "Sukhoi";
		PlaneCompany[6] = "Tupolev";
		PlaneCompany[7] = "Comac";
		PlaneCompany[8] = "Embraer";
		PlaneCompany[9] = "Lockheed Martin";
		PlaneCompany[10] = "Antonov";
		PlaneCompany[11] = "British Aerospace";
		PlaneCompany[12] = "Fokker";
		PlaneCompany[13] = "Sud Aviation";

		// Indexed [company, family]; cells not assigned here stay null.
		PlaneFamily[0, 0] = "B707";
		PlaneFamily[0, 1] = "B717";
		PlaneFamily[0, 2] = "B727";
		PlaneFamily[0, 3] = "B737";
		PlaneFamily[0, 4] = "B747";
		PlaneFamily[0, 5] = "B757";
		PlaneFamily[0, 6] = "B767";
		PlaneFamily[0, 7] = "B777";
		PlaneFamily[0, 8] = "B787";

		PlaneFamily[1, 0] = "MD-80";
		PlaneFamily[1, 1] = "MD-11";
		PlaneFamily[1, 2] = "MD-90";
		PlaneFamily[1, 3] = "DC-8";
		PlaneFamily[1, 4] = "DC-9";
		PlaneFamily[1, 5] = "DC-10";

		PlaneFamily[2, 0] = "A300";
		PlaneFamily[2, 1] = "A310";
		PlaneFamily[2, 2] = "A320";
		PlaneFamily[2, 3] = "A330";
		PlaneFamily[2, 4] = "A340";
		PlaneFamily[2, 5] = "A350";
		PlaneFamily[2, 6] = "A380";
		PlaneFamily[2, 7] = "Concorde";

		PlaneFamily[3, 0] = "CRJ";
		PlaneFamily[3, 1] = "DASH8";
		PlaneFamily[3, 2] = "CS";

		PlaneFamily[4, 0] = "IL";

		PlaneFamily[5, 0] = "SSJ100";

		PlaneFamily[6, 0] = "TU";

		PlaneFamily[7, 0] = "ARJ21";
		PlaneFamily[7, 1] = "C919";

		PlaneFamily[8, 0] = "E-Jet";
		PlaneFamily[8, 1] = "E-Jet-E2";

		PlaneFamily[9, 0] = "L";

		PlaneFamily[10, 0] = "AN";

		PlaneFamily[11, 0] = "BAe";

		PlaneFamily[12, 0] = "Fokker";

		PlaneFamily[13, 0] = "Caravelle";

		// Five ascending thresholds per quest type, for routes, passengers and cargo.
		QuestRouteNum[0] = 5;
		QuestRouteNum[1] = 10;
		QuestRouteNum[2] = 30;
		QuestRouteNum[3] = 70;
		QuestRouteNum[4] = 120;

		QuestPassengerNum[0] = 50000;
		QuestPassengerNum[1] = 100000;
		QuestPassengerNum[2] = 150000;
		QuestPassengerNum[3] = 250000;
		QuestPassengerNum[4] = 500000;

		QuestCargoNum[0] = 5000;
		QuestCargoNum[1] = 10000;
		QuestCargoNum[2] = 15000;
		QuestCargoNum[3] = 25000;
		QuestCargoNum[4] = 50000;

		// Seven display names written by LANG index into the seven-entry array.
		LanguageText[(int)LANG.ENGLISH] = "English";
		LanguageText[(int)LANG.KOREAN] = "한국어";
		LanguageText[(int)LANG.SPANISH] = "Español";
		LanguageText[(int)LANG.GERMAN] = "Deutsch";
		LanguageText[(int)LANG.CHINESE_T] = "中文 - 繁體";
		LanguageText[(int)LANG.JAPANESE] = "日本語";
		LanguageText[(int)LANG.CHINESE_S] = "中文 - 简体";

		// All GoodsNum rows are filled, three values per row.
		GoodsCost[0, 0] = 5;
		GoodsCost[0, 1] = 15;
		GoodsCost[0, 2] = 50;

		GoodsCost[1, 0] = 2;
		GoodsCost[1, 1] = 4;
		GoodsCost[1, 2] = 6;

		GoodsCost[2, 0] = 5;
		GoodsCost[2, 1] = 10;
		GoodsCost[2, 2] = 20;

		GoodsCost[3, 0] = 1;
		GoodsCost[3, 1] = 1;
		GoodsCost[3, 2] = 1;

		GoodsCost[4, 0] = 3;
		GoodsCost[4, 1] = 6;
		GoodsCost[4, 2] = 9;

		GoodsCost[5, 0] = 6;
		GoodsCost[5, 1] = 12;
		GoodsCost[5, 2] = 20;

		GoodsCost[6, 0] = 1;
		GoodsCost[6, 1] = 2;
		GoodsCost[6, 2] = 3;

		GoodsCost[7, 0] = 2;
		GoodsCost[7, 1] = 3;
		GoodsCost[7, 2] = 4;

		GoodsCost[8, 0] = 1;
		GoodsCost[8, 1] = 2;
		GoodsCost[8, 2] = 3;

		GoodsCost[9, 0] = 3;
		GoodsCost[9, 1] = 6;
		GoodsCost[9, 2] = 10;

		GoodsCost[10, 0] = 3;
		GoodsCost[10, 1] = 6;
		GoodsCost[10, 2] = 10;

		// Only rows 1..4 are set; row 0 keeps its zero values.
		MealCost[1, 0] = 5;
		MealCost[1, 1] = 12;
		MealCost[1, 2] = 20;

		MealCost[2, 0] = 10;
		MealCost[2, 1] = 24;
		MealCost[2, 2] = 40;

		MealCost[3, 0] = 17;
		MealCost[3, 1] = 36;
		MealCost[3, 2] = 55;

		MealCost[4, 0] = 25;
		MealCost[4, 1] = 60;
		MealCost[4, 2] = 90;
	}

	/// <summary>
	/// Returns a great-circle style distance between two cities from their location pairs,
	/// truncated to int.
	/// </summary>
	public int GetDistance(int idx0, int idx1)
	{
		// Half the absolute coordinate differences, as the haversine formula uses. Mathf.Sin and
		// Mathf.Cos take radians, so the inputs are used as radians.
		float lon = Mathf.Abs(City[idx0].location[0] - City[idx1].location[0]) / 2.0f;

		float lat = Mathf.Abs(City[idx0].location[1] - City[idx1].location[1]) / 2.0f;

		// Raising to 0.5 is the square root of the haversine sum.
		float d = Mathf.Pow(Mathf.Pow(Mathf.Sin(lat), 2.0f) + Mathf.Cos(City[idx0].location[1]) * Mathf.Cos(City[idx1].location[1]) * Mathf.Pow(Mathf.Sin(lon), 2.0f), 0.5f);

		// Scales the arcsine by 12756 to get the distance.
		float dd = 12756.0f * Mathf.Asin(d);

		// The cast truncates toward zero, so 2447.9 becomes 2447. Fare, schedule and satisfaction
		// helpers all build on this int result.
		return (int)dd;
	}

	/// <summary>
	/// Example: distance 2448 at speed 1.0 gives 2448 / 1224 = 2, times 60 = 120, plus 25 = 145.
	/// </summary>
	public int GetFlightTime(int idx0, int idx1, float speed)
	{
		int time = (int)((GetDistance(idx0, idx1) / (speed * 1224.0f)) * 60.0f + 25.0f);
		return time;
	}

	/// <summary>
	/// Adding 0.5 before the int cast rounds to nearest. Example: distance 2448 at speed 1.0 gives
	/// 2 + 1.5 = 3.5, then 126 / 3.5 = 36, / 2 = 18, + 0.5 → 18; distance 0 gives 42.
	/// </summary>
	public int GetMaxSchedule(int idx0, int idx1, float speed)
	{
		float grids = 126.0f / ((GetDistance(idx0, idx1) / (speed * 1224.0f)) + 1.5f) / 2.0f + 0.5f;
		return (int)grids;
	}

	/// <summary>
	/// Same formula as GetMaxSchedule, with the two legs' distances added first. Each leg is
	/// truncated to an int separately before the sum.
	/// </summary>
	public int GetMaxScheduleStopOver(int idx0, int idx1, int idx2, float speed)
	{
		float grids = 126.0f / (((GetDistance(idx0, idx1) + GetDistance(idx1, idx2)) / (speed * 1224.0f)) + 1.5f) / 2.0f + 0.5f;
		return (int)grids;
	}

	/// <summary>
	/// classify 0 divides by 4.3 and any other value by 0.97. Example at distance 0: 350 / 4.3 → 81
	/// and 350 / 0.97 → 360.
	/// </summary>
	public int GetBasicFare(int idx0, int idx1, int classify)
	{
		int nBasicFare;
		int dist = GetDistance(idx0, idx1);

		if(classify == 0) { nBasicFare = (int)((Mathf.Pow(dist, 0.9f) + 350.0f) / 4.3f); }
		else { nBasicFare = (int)((Mathf.Pow(dist, 0.9f) + 350.0f) / 0.97f); }
		return nBasicFare;
	}

	/// <summary>
	/// Rebuilds the idx-to-slot map from the first PlaneNum[company_index] slots. If two slots
	/// share an idx, the later slot wins.
	/// </summary>
	public void ResetPlaneArrayIndex(int company_index)
	{
		PlaneArrayIndex[company_index].Clear();

		// Slots at or beyond PlaneNum are left out, so stale data there is never reachable through
		// the map.
		for(int i = 0; i < PlaneNum[company_index]; i++)
			PlaneArrayIndex[company_index][Plane[company_index, i].idx] = i;
	}

	/// <summary>
	/// Same rebuild as ResetPlaneArrayIndex, over Route and RouteNum.
	/// </summary>
	public void ResetRouteArrayIndex(int company_index)
	{
		RouteArrayIndex[company_index].Clear();

		for(int i = 0; i < RouteNum[company_index]; i++)
			RouteArrayIndex[company_index][Route[company_index, i].idx] = i;
	}

	/// <summary>
	/// Looks up the slot for a plane idx in CompanyIndex's map; a missing idx returns -1.
	/// </summary>
	public int getPlaneArrayIndex(int plane_idx)
	{
		int plnAryIdx;
		if(PlaneArrayIndex[CompanyIndex].TryGetValue(plane_idx, out plnAryIdx))
			return plnAryIdx;
		else
			return -1;
	}

	/// <summary>
	/// Looks up in CompanyIndex's map; a missing route idx returns 0, the same value as a real
	/// first slot.
	/// </summary>
	public int getRouteArrayIndex(int route_idx)
	{
		int rtAryIdx;
		if(RouteArrayIndex[CompanyIndex].TryGetValue(route_idx, out rtAryIdx))
			return rtAryIdx;
		else
			return 0;
	}

	/// <summary>
	/// Linear scan over the first AllianceNum entries; returns the first matching slot or -1.
	/// </summary>
	public int getAllianceArrayIndex(int alliance_idx)
	{
		for(int i = 0; i < AllianceNum; i++)
		{
			if(Alliance[i].idx == alliance_idx)
				return i;
		}

		return -1;
	}

	/// <summary>
	/// Computes cabin satisfaction for a route between two cities. The distance sets a required
	/// meal level and a reference point value, and the set's point total, minus 5 per missing meal,
	/// is taken as a percentage of that reference.
	/// </summary>
	public int getServiceSatisfaction(int idx0, int idx1, int service_set)
	{
		int dist = GetDistance(idx0, idx1);
		float point;
		int meal_level;

		// Bands: up to 5000 uses reference 55, up to 10000 uses 97, and longer distances use 122,
		// each with a higher required meal level.
		if(dist <= 5000)
		{
			meal_level = (int)GOODS.LEVEL1;
			point = 55.0f;
		}
		else if(dist <= 10000)
		{
			meal_level = (int)GOODS.LEVEL2;
			point = 97.0f;
		}
		else
		{
			meal_level = (int)GOODS.LEVEL3;
			point = 122.0f;
		}

		// Only missing meals count. A set with more meals than required gets 0 discount, not a
		// bonus.
		int nMealDiscount = Mathf.Max(0, meal_level - UserCabinService[service_set].meal_count);

		// Example: point 66, one missing meal, reference 55 gives (66 − 5) / 55 × 100 = 110.9,
		// truncated to 110.
		int nBaseSatisfaction = (int)(((UserCabinService[service_set].point - (nMealDiscount * 5)) / point) * 100.0f);

		// The result is clamped to the SATISFACTION.MIN..MAX range, so large point totals can't
		// exceed the cap.
		nBaseSatisfaction = Mathf.Clamp(nBaseSatisfaction, (int)SATISFACTION.MIN, (int)SATISFACTION.MAX);

		return nBaseSatisfaction;
	}

	/// <summary>
	/// Copies one user plane slot over another field by field, only in the COMPANY.USER row. The
	/// caller must also update PlaneArrayIndex, since idx moves with the data.
	/// </summary>
	public void CopyPlaneData(int dest_idx, int src_idx)
	{
		Plane[(int)COMPANY.USER, dest_idx].idx = Plane[(int)COMPANY.USER, src_idx].idx;
		Plane[(int)COMPANY.USER, dest_idx].model = Plane[(int)COMPANY.USER, src_idx].model;
		Plane[(int)COMPANY.USER, dest_idx].order_status = Plane[(int)COMPANY.USER, src_idx].order_status;
		Plane[(int)COMPANY.USER, dest_idx].value = Plane[(int)COMPANY.USER, src_idx].value;
		Plane[(int)COMPANY.USER, dest_idx].lifetime_left = Plane[(int)COMPANY.USER, src_idx].lifetime_left;
		Plane[(int)COMPANY.USER, dest_idx].satisfaction = Plane[(int)COMPANY.USER, src_idx].satisfaction;
		Plane[(int)COMPANY.USER, dest_idx].engine = Plane[(int)COMPANY.USER, src_idx].engine;
		Plane[(int)COMPANY.USER, dest_idx].coating = Plane[(int)COMPANY.USER, src_idx].coating;
		// Fresh arrays are created so the destination doesn't share seat arrays with the source,
		// and a later change to one slot's seats can't show in the other.
		Plane[(int)COMPANY.USER, dest_idx].seat_num = new int[3];
		Plane[(int)COMPANY.USER, dest_idx].seat_pitch = new int[3];
		Plane[(int)COMPANY.USER, dest_idx].seat_classify = new int[3];
		for(int i = 0; i < 3; i++)
		{
			Plane[(int)COMPANY.USER, dest_idx].seat_num[i] = Plane[(int)COMPANY.USER, src_idx].seat_num[i];
			Plane[(int)COMPANY.USER, dest_idx].seat_pitch[i] = Plane[(int)COMPANY.USER, src_idx].seat_pitch[i];
			Plane[(int)COMPANY.USER, dest_idx].seat_classify[i] = Plane[(int)COMPANY.USER, src_idx].seat_classify[i];
		}
		Plane[(int)COMPANY.USER, dest_idx].route_idx = Plane[(int)COMPANY.USER, src_idx].route_idx;
		Plane[(int)COMPANY.USER, dest_idx].flight_range = Plane[(int)COMPANY.USER, src_idx].flight_range;
		Plane[(int)COMPANY.USER, dest_idx].speed = Plane[(int)COMPANY.USER, src_idx].speed;
		Plane[(int)COMPANY.USER, dest_idx].fuel_efficiency = Plane[(int)COMPANY.USER, src_idx].fuel_efficiency;
		Plane[(int)COMPANY.USER, dest_idx].delivery_time = Plane[(int)COMPANY.USER, src_idx].delivery_time;
		Plane[(int)COMPANY.USER, dest_idx].sell_price = Plane[(int)COMPANY.USER, src_idx].sell_price;
		Plane[(int)COMPANY.USER, dest_idx].renovated_turn = Plane[(int)COMPANY.USER, src_idx].renovated_turn;
	}

	/// <summary>
	/// Copies one user route slot over another. Unlike CopyPlaneData, it writes into the
	/// destination's existing arrays, which Start must already have allocated.
	/// </summary>
	public void CopyRouteData(int dest_idx, int src_idx)
	{
		Route[(int)COMPANY.USER, dest_idx].idx = Route[(int)COMPANY.USER, src_idx].idx;
		Route[(int)COMPANY.USER, dest_idx].classify = Route[(int)COMPANY.USER, src_idx].classify;
		Route[(int)COMPANY.USER, dest_idx].cs = Route[(int)COMPANY.USER, src_idx].cs;
		Route[(int)COMPANY.USER, dest_idx].cs_user_idx = Route[(int)COMPANY.USER, src_idx].cs_user_idx;
		Route[(int)COMPANY.USER, dest_idx].cs_route_idx = Route[(int)COMPANY.USER, src_idx].cs_route_idx;
		// The fixed counts 2, 5, 3, 13 and 3 in these loops match the array sizes set in Start;
		// longer arrays would be copied only partly.
		for(int i = 0; i < 2; i++)
		{
			Route[(int)COMPANY.USER, dest_idx].city[i] = Route[(int)COMPANY.USER, src_idx].city[i];
			Route[(int)COMPANY.USER, dest_idx].airport[i] = Route[(int)COMPANY.USER, src_idx].airport[i];
		}
		for(int i = 0; i < 5; i++)
			Route[(int)COMPANY.USER, dest_idx].plane_idx[i] = Route[(int)COMPANY.USER, src_idx].plane_idx[i];
		Route[(int)COMPANY.USER, dest_idx].schedule = Route[(int)COMPANY.USER, src_idx].schedule;
		for(int i = 0; i < 3; i++)
			Route[(int)COMPANY.USER, dest_idx].fare[i] = Route[(int)COMPANY.USER, src_idx].fare[i];
		Route[(int)COMPANY.USER, dest_idx].cabin_service_set = Route[(int)COMPANY.USER, src_idx].cabin_service_set;
		Route[(int)COMPANY.USER, dest_idx].service_satisfaction = Route[(int)COMPANY.USER, src_idx].service_satisfaction;
		Route[(int)COMPANY.USER, dest_idx].satisfaction = Route[(int)COMPANY.USER, src_idx].satisfaction;
		Route[(int)COMPANY.USER, dest_idx].fare_income = Route[(int)COMPANY.USER, src_idx].fare_income;
		Route[(int)COMPANY.USER, dest_idx].additional_income = Route[(int)COMPANY.USER, src_idx].additional_income;
		Route[(int)COMPANY.USER, dest_idx].personal_exp = Route[(int)COMPANY.USER, src_idx].personal_exp;
		Route[(int)COMPANY.USER, dest_idx].depreciation_exp = Route[(int)COMPANY.USER, src_idx].depreciation_exp;
		Route[(int)COMPANY.USER, dest_idx].flight_exp = Route[(int)COMPANY.USER, src_idx].flight_exp;
		Route[(int)COMPANY.USER, dest_idx].slot_exp = Route[(int)COMPANY.USER, src_idx].slot_exp;
		Route[(int)COMPANY.USER, dest_idx].fuel_exp = Route[(int)COMPANY.USER, src_idx].fuel_exp;
		Route[(int)COMPANY.USER, dest_idx].maintenance_exp = Route[(int)COMPANY.USER, src_idx].maintenance_exp;
		for(int i = 0; i < 3; i++)
			Route[(int)COMPANY.USER, dest_idx].occupancy_class[i] = Route[(int)COMPANY.USER, src_idx].occupancy_class[i];
		for(int i = 0; i < 13; i++)
		{
			Route[(int)COMPANY.USER, dest_idx].occupancy[i] = Route[(int)COMPANY.USER, src_idx].occupancy[i];
			Route[(int)COMPANY.USER, dest_idx].passenger[i] = Route[(int)COMPANY.USER, src_idx].passenger[i];
			Route[(int)COMPANY.USER, dest_idx].profit[i] = Route[(int)COMPANY.USER, src_idx].profit[i];
		}
		for(int i = 0; i < 3; i++)
			Route[(int)COMPANY.USER, dest_idx].total_seat[i] = Route[(int)COMPANY.USER, src_idx].total_seat[i];
		Route[(int)COMPANY.USER, dest_idx].start_turn = Route[(int)COMPANY.USER, src_idx].start_turn;
		// Strings are immutable, so sharing the reference between slots can't cause one slot's
		// edit to change the other.
		Route[(int)COMPANY.USER, dest_idx].cs_company_name = Route[(int)COMPANY.USER, src_idx].cs_company_name;
		Route[(int)COMPANY.USER, dest_idx].stop_over = Route[(int)COMPANY.USER, src_idx].stop_over;
		Route[(int)COMPANY.USER, dest_idx].favorite = Route[(int)COMPANY.USER, src_idx].favorite;
	}

	/// <summary>
	/// Copies the route_pre fields within the user row, element by element into the destination's
	/// existing arrays.
	/// </summary>
	public void CopyRoutePreData(int dest_idx, int src_idx)
	{
		RoutePre[(int)COMPANY.USER, dest_idx].schedule = RoutePre[(int)COMPANY.USER, src_idx].schedule;
		for(int i = 0; i < 3; i++)
		{
			RoutePre[(int)COMPANY.USER, dest_idx].fare[i] = RoutePre[(int)COMPANY.USER, src_idx].fare[i];
			RoutePre[(int)COMPANY.USER, dest_idx].occupancy_class[i] = RoutePre[(int)COMPANY.USER, src_idx].occupancy_class[i];
		}
		RoutePre[(int)COMPANY.USER, dest_idx].cabin_service_set = RoutePre[(int)COMPANY.USER, src_idx].cabin_service_set;
	}

	/// <summary>
	/// Truncates toward zero. Example: 1000 km × 0.6213712 = 621.37 becomes 621.
	/// </summary>
	public int Kilometers2Miles(int kilometers)
	{
		int nResult = (int)(kilometers * 0.6213712f);
		return nResult;
	}

	/// <summary>
	/// Maps the device language to a LANG index; any system language without a branch here falls
	/// back to English.
	/// </summary>
	public static int GetSystemLanguage()
	{
		var language = Application.systemLanguage;

		// Default when no branch matches.
		int idx = (int)LANG.ENGLISH;

		if(language == SystemLanguage.English)
			idx = (int)LANG.ENGLISH;
		else if(language == SystemLanguage.Korean)
			idx = (int)LANG.KOREAN;
		else if(language == SystemLanguage.Spanish)
			idx = (int)LANG.SPANISH;
		else if(language == SystemLanguage.German)
			idx = (int)LANG.GERMAN;
		else if(language == SystemLanguage.ChineseTraditional)
			idx = (int)LANG.CHINESE_T;
		else if(language == SystemLanguage.Japanese)
			idx = (int)LANG.JAPANESE;
		else if(language == SystemLanguage.ChineseSimplified || language == SystemLanguage.Chinese)
			idx = (int)LANG.CHINESE_S;

		return idx;
	}

	/// <summary>
	/// Advances the shared counter and wraps it. Example: 99999 → 100000 is returned, then the next
	/// call passes 100000 and restarts at 0.
	/// </summary>
	public static int GetRequestID()
	{
		RequestID++;
		// The check comes after the increment, so 100000 itself is returned once before wrapping.
		if(RequestID > 100000)
			RequestID = 0;
		return RequestID;
	}

	/// <summary>
	/// Sets the layer on tr and, depth-first, on every descendant.
	/// </summary>
	public static void changeLayersRecursively(Transform tr, int layer)
	{
		tr.gameObject.layer = layer;

		// Enumerating a Transform yields its direct children, and the recursion reaches the deeper
		// levels.
		foreach(Transform tr_child in tr)
			changeLayersRecursively(tr_child, layer);
	}

	/// <summary>
	/// Loads the flag sprite for a city's country; Resources.Load returns null when no sprite
	/// exists at that path.
	/// </summary>
	public Sprite createNationalFlagSprite(int city_idx)
	{
		string path = String.Format("Sprite/Global/flag/G_flags_{0}", City[city_idx].country);

		return Resources.Load<Sprite>(path);
	}

	/// <summary>
	/// Same path pattern as createNationalFlagSprite, but takes the country index directly.
	/// </summary>
	public Sprite createNationalFlagSpriteByCountryIdx(int country_idx)
	{
		string path = String.Format("Sprite/Global/flag/G_flags_{0}", country_idx);

		return Resources.Load<Sprite>(path);
	}

	/// <summary>
	/// Tests whether a plane in CompanyIndex's row fits the renovation filter: lifetime and
	/// satisfaction within the Set* bounds, positive value, and a model that is not cargo.
	/// </summary>
	public bool checkRenovationPlane(int plane_arr_idx)
	{
		// Upper bounds are padded by 10 and satisfaction bounds scaled by 10. Example: min 5 and
		// max 8 accept satisfaction 50..89, and lifetime bounds 20 and 30 accept 20..39.
		if(Plane[CompanyIndex, plane_arr_idx].lifetime_left >= SetRenovationMinLifetime && Plane[CompanyIndex, plane_arr_idx].lifetime_left < SetRenovationMaxLifetime + 10
			&& Plane[CompanyIndex, plane_arr_idx].satisfaction >= SetRenovationMinSatisfaction*10 && Plane[CompanyIndex, plane_arr_idx].satisfaction < SetRenovationMaxSatisfaction*10+10
            && Plane[CompanyIndex, plane_arr_idx].value > 0 && PlaneInfo[Plane[CompanyIndex, plane_arr_idx].model].classnum != (int)PLANE_CLASS_USE.CARGO)
        {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Single instance in User; the my_rank arrays are not allocated by Start.
	/// </summary>
	public class user
	{
		public int level;
		public int[] my_rank;
		public int[] my_rank_change;
		public int salary_basis;
		public int alliance_id;
		public int request_slot_max;
		public int order_plane_max;
		public int fuel_exp_save;
		public int maintenance_exp_save;
		public long airport_value;
		public int mna_user_idx;
	}

	public class other_user
	{
		public int level;
		public int rank;
		public int route_num;
		public int passenger_num;
		public int cargo_ton;
		public bool is_mna_user;
	}

	public class user_city
	{
		public int branch;
		public float name_value;
		public int invest_level;
		public int branch_exp;
		public int invest_cost;
	}

	public class user_airport
	{
		public int owned_slot;
		public int used_slot;
		public int request_slot;
		public int counter;
		public float counter_usage;
		public int office;
		public float office_usage;
		public int lounge;
		public int fuel_tank;
		public int mnt_depot;
		public int warehouse;
		public int hotel;
		public int limousine;
		public int travel_agency;
		public int hotel_profit;
		public int limousine_profit;
		public int travel_agency_profit;
		public int promotion;
		public int promotion_start_turn;
	}

	/// <summary>
	/// Start and CopyPlaneData give each plane three-element seat arrays; model indexes PlaneInfo
	/// in checkRenovationPlane.
	/// </summary>
	public class plane
	{
		public int idx;
		public int model;
		public int order_status;
		public int value;
		public int lifetime_left;
		public int satisfaction;
		public int engine;
		public int coating;
		public int[] seat_num;
		public int[] seat_pitch;
		public int[] seat_classify;
		public int route_idx;
		public int flight_range;
		public float speed;
		public float fuel_efficiency;
		public long delivery_time;
		public int sell_price;
		public int renovated_turn;
	}

	/// <summary>
	/// Start sizes each route's arrays: 2 cities and airports, 5 plane entries, 3 fares, 3 class
	/// occupancies and total seats, and 13 occupancy, passenger and profit entries.
	/// </summary>
	public class route
	{
		public int idx;
		public int classify;
		public int cs;
		public int cs_user_idx;
		public int cs_route_idx;
		public int[] city;
		public int[] airport;
		public int[] plane_idx;
		public int schedule;
		public int[] fare;
		public int cabin_service_set;
		public int service_satisfaction;
		public int satisfaction;
		public int fare_income;
		public int additional_income;
		public int personal_exp;
		public int depreciation_exp;
		public int flight_exp;
		public int slot_exp;
		public int fuel_exp;
		public int maintenance_exp;
		public int[] occupancy_class;
		public int[] occupancy;
		public int[] passenger;
		public int[] profit;
		public int[] total_seat;
		public int start_turn;
		public string cs_company_name;
		public int stop_over;
		public int favorite;
	}

	/// <summary>
	/// Mirrors a subset of route fields, with three-entry fare and class occupancy arrays.
	/// </summary>
	public class route_pre
	{
		public int schedule;
		public int[] fare;
		public int cabin_service_set;
		public int[] occupancy_class;
	}

	/// <summary>
	/// point and meal_count feed getServiceSatisfaction; supply_goods has GoodsNum entries.
	/// </summary>
	public class user_cabin_service
	{
		public int idx;
		public int meal_count;
		public int meal_level;
		public int[] supply_goods;
		public int[] cost;
		public int point;
		public string description;
	}

	public class used_plane
	{
		public int seller_id;
		public int idx;
		public int model;
		public int value;
		public int engine;
		public int coating;
		public float speed;
		public int flight_range;
		public float fuel_efficiency;
		public int lifetime_left;
		public int satisfaction;
		public int[] seat_num;
		public int sell_price;
		public string company;
	}

	/// <summary>
	/// Each entry has two-element company_num and schedule_num arrays, allocated in Start.
	/// </summary>
	public class route_sum
	{
		public int[] company_num;
		public int[] schedule_num;
	}

	public class alliance
	{
		public int idx;
		public int logo_idx;
		public int master_id;
		public int sub_master_id;
		public int member_num;
		public int sub_master_auth;
		public int language;
		public long passenger;
		public long cargo_ton;
		public long notice_date;
		public int[] option;
		public string name;
		public string master_company;
		public string sub_master_company;
		public string notice;
	}

	public class alliance_member
	{
		public int idx;
		public int rank;
		public long value;
		public int passenger;
		public int cargo;
		public int alliance_id;
		public int route_num;
		public long login_time;
		public string company_name;
		public string nick_name;
	}

	public class competitor_route
	{
		public int[] model;
		public int schedule;
		public int[] fare;
		public int satisfaction;
		public int occupancy;
		public int passenger;
		public int profit;
		public int alliance_id;
		public int cs;
		public string company_name;
		public string nick_name;
		public int[] promotion_city;
		public int stop_over;
		public float[] name_value;
	}

	public class rank_unit
	{
		public int idx;
		public int rank;
		public int pre_rank;
		public int star;
		public long value;
		public int route_num;
		public int plane_num;
		public int logo_idx;
		public int alliance_id;
		public int country;
		public string company_name;
		public string nick_name;
	}

	/// <summary>
	/// location is read by GetDistance; country picks the flag sprite and comes from the city file.
	/// </summary>
	public class city_info
	{
		public int country;
		public float[] location;
		public float[] position;
		public int exist;
		public int hub;
		public int busi_level;
		public int tour_level;
		public int hotel_price;
		public int travel_agency_price;
		public int limousine_price;
		public int user_num;
		public string name;
	}

	public class airport_info
	{
		public int own;
		public int level;
		public int airport_style;
		public int background_img;
		public int runaway_num;
		public int total_slot;
		public int used_slot;
		public int passanger_num;
		public int cargo_ton;
		public int route_num;
		public int slot_cost;
		public int landing_cost;
		public int office_cost;
		public int counter_cost;
		public int lounge_cost;
		public int fueltank_cost;
		public int mnt_depot_cost;
		public int warehouse_cost;
		public int slot_cost_next;
		public int office_cost_next;
		public int counter_cost_next;
		public int lounge_cost_next;
		public int warehouse_cost_next;
		public int slot_income;
		public int office_income;
		public int counter_income;
		public int lounge_income;
		public int storage_income;
		public int maintenance_income;
		public int fueltank_income;
		public int tax_income;
		public int total_income;
		public string owner;
		public string name;
		public string code;
	}

	/// <summary>
	/// All fields except employee and preference come from the airplane file; employee is derived
	/// from max_payload and classnum.
	/// </summary>
	public class plane_info
	{
		public int company;
		public int family;
		public int time_test;
		public int time_production;
		public int time_prod_end;
		public bool leasing;
		public int classnum;
		public int price;
		public int max_payload;
		public float fuel_efficiency;
		public int engine_num;
		public int flight_range;
		public float speed;
		public float length;
		public float wing_span;
		public float height;
		/// <summary>
		/// Integer staff count: max_payload / 3 when classnum is 0, otherwise max_payload / 15.
		/// </summary>
		public int employee;
		public string name;
		public int preference;
	}

	/// <summary>
	/// arg has three entries per item, allocated in Start.
	/// </summary>
	public class news
	{
		public int msg_index;
		public int[] arg;
		public string arg_str;
		public int turn;
	}

	public class alarm
	{
		public int idx;
		public int msg_index;
		public int[] arg;
		public int turn;
	}

	/// <summary>
	/// Value type, so the Global.CompanyBid field is replaced as a whole rather than shared.
	/// </summary>
	public struct company_bid
	{
		public int idx;
		public int company_id;
		public long bid_price;
	}

	/// <summary>
	/// Value type like company_bid; its string fields still reference shared immutable strings.
	/// </summary>
	public struct company_bid_result
	{
		public int idx;
		public int win;
		public int bidder_num;
		public long user_bid_price;
		public long winner_bid_price;
		public string mna_company_name;
		public string win_company_name;
	}
}
