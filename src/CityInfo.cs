using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Panel for one city: its header details, up to three airport rows with facility icons and slots,
/// and the promotion, investment and build buttons.
/// </summary>
public class CityInfo : MonoBehaviour
{
    public RectTransform rectTrFrame;               // DOTween으로 접근
    public RectTransform rectTrCityInfoBg;          // DOTween으로 접근
    public RectTransform rectTrNoAirport;           // 공항 없음 표시
    public RectTransform rectTrBottomBg;            // 공항 열림 닫음 하단 배경
    public RectTransform rectTrAirportSelected;     // 선택된 공항
    public RectTransform rectTrAirportInfoMask;     // 공항정보닫힘 마스크
    public Image imageNationalFlag;                 // 국기
    public Image imageHub;                          // 거점 아이콘
    public Image imageBranch;                       // 지사 아이콘
    public Image imageBottomArrow;                  // 공항열림 및 닫힘 화살표
    public Image[] imageAirportInfoBg;              // 공항정보 배경 & 선택칸
    public Image[] imageCounter;                    // 카운터
    public Image[] imageOffice;                     // 사무실
    public Image[] imageWarehouse;                  // 창고
    public Image[] imageFuelTank;                   // 급유시설
    public Image[] imageMntDepot;                   // 정비고
    public Image[] imageLounge;                     // 라운지
    public Text textCityName;                       // 도시명
    public Text textBusiLevel;                      // 비지니스 레벨 : 323
    public Text textTourLevel;                      // 관광지 레벨 : 7519
    public Text textNameValue;                      // 네임벨류 : 8.9
    public Text textNoAirport;                      // 공항사용불가
    public Text[] textAirportLevel;                 // 공항 레벨
    public Text[] textAirportCode;                  // 공항 코드
    public Text[] textSlot;                         // 사용중인 슬롯/전체슬롯
    public Button buttonStartPromotion;             // 홍보 시작
    public Button buttonCityInvestment;             // 도시 투자
    public Button buttonShowAirportInfo;            // 공항정보 닫힘/열림
    public Button buttonBuildAirport;               // 공항 건설
    public Button[] buttonSelectAirport;            // 각 공항
    public Button[] buttonRequestSlot;              // 슬롯 요청
    public Button[] buttonGoAirport;                // 공항 이동
    public Sprite[] spriteHub;                      // 거점 스프라이트
    public Sprite[] spriteBranch;                   // 지사 스프라이트
    public Sprite[] spriteCounter;                  // 카운터 스프라이트
    public Sprite[] spriteOffice;                   // 사무실 스프라이트
    public Sprite[] spriteWarehouse;                // 창고 스프라이트
    public Sprite[] spriteFuelTank;                 // 급유시설 스프라이트
    public Sprite[] spriteMntDepot;                 // 정비고 스프라이트
    public Sprite[] spriteLounge;                   // 라운지 스프라이트
    public Sprite[] spriteAirportInfoBg;            // 공항정보 배경 스프라이트
    public Sprite[] spriteArrow;                    // 비행기착륙 화살표 스프라이트
    Global gl;
    /// <summary>
    /// Stays -1 when the city shows no airport. Otherwise it is 0 to 2, and rows 0 through it are
    /// on screen.
    /// </summary>
    private int last_open_airport_idx;              // 현재 출입가능한 가장 큰 공항 번호
    private int city_idx;                           // 도시번호
    private int airport_idx;                        // 선택되어진 공항 번호
    private bool is_airport_info_show;              // 공항정보 확장여부
    /// <summary>
    /// Records whether the panel was active before updateView forced it on, so a caller can restore
    /// the earlier state.
    /// </summary>
    private bool pre_active;

    public int CityIdx
    {
        get { return city_idx; }
    }

    public bool IsAirportInfoShow
    {
        get { return is_airport_info_show; }
    }

    public int LastOpenAirportIdx
    {
        get { return last_open_airport_idx; }
    }

    public bool PreActive
    {
        get { return pre_active; }
        set { pre_active = value; }
    }

    void Awake()
    {
        gl = SceneLoader.gl;
    }

    /// <summary>
    /// Fills every field for city idx and turns the panel on. It does not touch the open/closed
    /// height; refresh() reapplies that afterwards.
    /// </summary>
    public void updateView(int idx)
    {
        pre_active = gameObject.activeSelf;
        gameObject.SetActive(true);
        city_idx = idx;

        // 도시정보 배경 정보
        imageNationalFlag.sprite = gl.createNationalFlagSprite(idx);
        textCityName.text = gl.City[idx].name;
        textBusiLevel.text = Currency.currency(gl.City[idx].busi_level);
        textTourLevel.text = Currency.currency(gl.City[idx].tour_level);
        textNameValue.text = string.Format("{0:0.0}", gl.UserCity[0, idx].name_value);

        // 도시정보 배경 표시
        if (gl.UserCity[0, idx].branch > 0)
            textCityName.color = ImageColor._LightSkyBlue;
        else
            textCityName.color = ImageColor._White;

        // Each sprite pair is indexed 0 for off and 1 for on, so every spriteXxx array needs at
        // least two entries.
        int sprite_idx = (gl.City[idx].hub > 0) ? (1) : (0);
        imageHub.sprite = spriteHub[sprite_idx];

        sprite_idx = (gl.UserCity[0, idx].branch > 0) ? (1) : (0);
        imageBranch.sprite = spriteBranch[sprite_idx];

        // 홍보 시작
        buttonStartPromotion.gameObject.SetActive(false);

        // 도시투자
        SetGui.SetButtonDisable(buttonCityInvestment);
        // Investment is enabled only when at least one of the player's routes (company 0) starts
        // or ends at this city.
        for (int i=0; i<g.gl.RouteNum[0]; i++)
        {
            if (g.gl.Route[0, i].city[0] == idx || g.gl.Route[0, i].city[1] == idx)
            {
                SetGui.SetButtonEnable(buttonCityInvestment);
                break;
            }
        }

        // Reset before the loop so that a city with no usable first airport ends with -1 and shows
        // only the no-airport row.
        last_open_airport_idx = -1;
        for (int i = 0; i < 3; ++i)
        {
            // 도시에 공항이 없거나, 미운영 도시라면, 출력없이 종료
            if (gl.AirportInfo[idx, i].level < 0 || gl.City[idx].exist == 0)
            {
                break;
            }

            last_open_airport_idx = i;                                                                      // 출력 가능한 마지막 공항 번호 갱신

            imageAirportInfoBg[i].gameObject.SetActive(true);                                               // 공항정보 배경 활성화
            // Stored levels start at 0 but are shown starting at 1.
            textAirportLevel[i].text = (gl.AirportInfo[idx, i].level + 1).ToString();                       // 공항레벨
            textAirportCode[i].text = gl.AirportInfo[idx, i].code;                                          // 고유코드
            textSlot[i].text = string.Format("<color=#ff7800ff>{0}</color>/{1}",                            // 사용중인 슬롯
                                                gl.AirportInfo[idx, i].used_slot, gl.AirportInfo[idx, i].total_slot);

            // 시설 활성화 체크
            sprite_idx = (gl.UserAirport[idx, i].counter > 0) ? (1) : (0);
            imageCounter[i].sprite = spriteCounter[sprite_idx];

            sprite_idx = (gl.UserAirport[idx, i].office > 0) ? (1) : (0);
            imageOffice[i].sprite = spriteOffice[sprite_idx];

            sprite_idx = (gl.UserAirport[idx, i].warehouse > 0) ? (1) : (0);
            imageWarehouse[i].sprite = spriteWarehouse[sprite_idx];

            sprite_idx = (gl.UserAirport[idx, i].fuel_tank > 0) ? (1) : (0);
            imageFuelTank[i].sprite = spriteFuelTank[sprite_idx];

            sprite_idx = (gl.UserAirport[idx, i].mnt_depot > 0) ? (1) : (0);
            imageMntDepot[i].sprite = spriteMntDepot[sprite_idx];

            sprite_idx = (gl.UserAirport[idx, i].lounge > 0) ? (1) : (0);
            imageLounge[i].sprite = spriteLounge[sprite_idx];

            // 버튼 활성화
            if (!gl.IsEndTurn)
            {
                buttonRequestSlot[i].gameObject.SetActive(true);
                buttonGoAirport[i].gameObject.SetActive(true);
            }
            else
            {
                buttonRequestSlot[i].gameObject.SetActive(false);
                buttonGoAirport[i].gameObject.SetActive(false);
            }

            // 홍보 버튼 활성화
            if (!buttonStartPromotion.gameObject.activeSelf && !gl.TutorialOn &&
                gl.PromotionCard > 0 &&
                gl.UserAirport[idx, i].used_slot > 0 &&
                gl.UserAirport[idx, i].promotion == 0 &&
                gl.TurnNum - gl.UserAirport[idx, i].promotion_start_turn >= 24 &&
                gl.PromotionCityNum < 2 &&
                !gl.IsEndTurn)
            {
                buttonStartPromotion.gameObject.SetActive(true);
            }
        }


        // 출력 가능한(공항을 오픈할 수 있는) 공항이 3개 미만이라면, 공항없음 표시
        // 4칸이나 5칸 짜리 공항을 갖고 있는 도시가 많기 때문에 그 때 대비해서 항상 3개씩은 존재
        if (last_open_airport_idx < 2)
        {
            rectTrNoAirport.gameObject.SetActive(true);

            int real_position = last_open_airport_idx + 1;                          // 공항없음 메시지가 뜰 위치

            Vector2 vec = rectTrNoAirport.anchoredPosition;
            // The position is taken from row 0's height, so all airport rows are assumed to be the
            // same height.
            vec.y = -real_position * imageAirportInfoBg[0].rectTransform.sizeDelta.y;
            rectTrNoAirport.anchoredPosition = vec;

            // Levels -1 and -2 mean the slot is being built, so the build button is hidden. Any
            // other value in the empty slot offers a build.
            if (gl.AirportInfo[idx, real_position].level == -1 ||
                gl.AirportInfo[idx, real_position].level == -2)                     // 신공항 건설중
            {
                textNoAirport.text = "Under Construction";
                buttonBuildAirport.gameObject.SetActive(false);
            }
            else
            {
                textNoAirport.text = "No Airport";                                  // 공항없음
                buttonBuildAirport.gameObject.SetActive(true);
            }

            // This runs after the branch above, so the end-turn state always overrides the build
            // button.
            if (gl.IsEndTurn) buttonBuildAirport.gameObject.SetActive(false);       // 턴 넘기는 중이면 건설버튼 비활성화

            // Hides rows that may still be active from a city shown earlier, because the same row
            // objects are reused.
            for (int i = real_position; i < 3; ++i)
            {
                imageAirportInfoBg[i].gameObject.SetActive(false);                  // 출력하지 않을 공항정보 배경 비활성화
            }
        }
        else
        {
            rectTrNoAirport.gameObject.SetActive(false);                           // 공항없음 메시지 비공개
        }
    }

    /// <summary>
    /// Rebuilds the current city and keeps the expanded or collapsed state, with no animation.
    /// </summary>
    public void refresh()
    {
        updateView(city_idx);
        showAirportInfo(is_airport_info_show, false);
    }

    /// <summary>
    /// 공항정보 열기 및 닫기(화살표 클릭)
    /// </summary>
    /// <param name="show">화살표 방향 설정을 위한 공항정보 표시 여부</param>
    public void showAirportInfo(bool show, bool animate)
    {
        // Stays 0 when hiding, so the mask collapses to zero height.
        float cr_destination = 0f;
        if(show)
        {
            // Example: two open airports with 60-unit rows gives 120, plus the no-airport row
            // height because fewer than 3 are shown.
            cr_destination = (last_open_airport_idx + 1) * imageAirportInfoBg[0].rectTransform.sizeDelta.y;         // 오픈된 공항정보 갯수만큼 높이 설정

            if (last_open_airport_idx < 2)                                                                          // 출입 가능한 공항이 3개보다 적을 때
            {
                cr_destination += rectTrNoAirport.sizeDelta.y;                                                      // 공항없음 표시 높이만큼 추가
            }

            for (int i = 0; i < last_open_airport_idx + 1; ++i)
            {
                imageAirportInfoBg[i].gameObject.SetActive(true);
            }

            for (int i = last_open_airport_idx + 1; i < 3; ++i)
            {
                imageAirportInfoBg[i].gameObject.SetActive(false);
            }

            if (last_open_airport_idx < 2)
            {
                rectTrNoAirport.gameObject.SetActive(true);
            }
            else
            {
                rectTrNoAirport.gameObject.SetActive(false);
            }

            // With -1 there is no airport row to highlight, so the selection marker is hidden.
            if (last_open_airport_idx >= 0)
            {
                rectTrAirportSelected.gameObject.SetActive(true);
            }
            else
            {
                rectTrAirportSelected.gameObject.SetActive(false);
            }
        }
        else
        {
            // 높이는 커질 때 처리를 한다.
        }

        if (animate)
        {
            // When opening from the closed state, the tween starts from zero height. Otherwise it
            // continues from the current size.
            if(!is_airport_info_show)
            {
                // The width stays fixed at 520; only the height animates.
                rectTrAirportInfoMask.sizeDelta = new Vector2(520f, 0f);
                rectTrBottomBg.anchoredPosition = new Vector2(0f, -rectTrCityInfoBg.sizeDelta.y);
            }

            rectTrAirportInfoMask.DOSizeDelta(new Vector2(520f, cr_destination), 0.2f);
            // The bottom background follows the bottom edge of the mask, below the city header.
            rectTrBottomBg.DOAnchorPosY(-rectTrCityInfoBg.sizeDelta.y - cr_destination, 0.2f);
        }
        else
        {
            rectTrAirportInfoMask.sizeDelta = new Vector2(520f, cr_destination);
            rectTrBottomBg.anchoredPosition = new Vector2(0f, -rectTrCityInfoBg.sizeDelta.y - cr_destination);
        }
        

        int sprite_idx = (show) ? (1) : (0);
        imageBottomArrow.sprite = spriteArrow[sprite_idx];              // 화살표 방향 설정

        // Set last, because the animate branch above reads the previous state.
        is_airport_info_show = show;
    }

    /// <summary>
    /// 선택된 공항 표시를 바꾸는 태스크
    /// </summary>
    /// <param name="airport_idx">선택된 공항 번호</param>
    public void selectAirport(int airport_idx)
    {
        // A negative index is clamped to the first row. The upper bound is not checked, and
        // indexes are used up to 2.
        if (airport_idx < 0) airport_idx = 0;

        this.airport_idx = airport_idx;

        for (int i = 0; i<3; ++i)
        {
            int sprite_idx = (i == airport_idx) ? (1) : (0);
            imageAirportInfoBg[i].sprite = spriteAirportInfoBg[sprite_idx];
        }

        Vector2 vec = rectTrAirportSelected.anchoredPosition;
        vec.y = -(airport_idx) * imageAirportInfoBg[0].rectTransform.sizeDelta.y;
        rectTrAirportSelected.anchoredPosition = vec;
    }

    /// <summary>
    /// Same height calculation as showAirportInfo, plus a fixed 24 extra. Keep the two in step.
    /// </summary>
    public float getHeight()
    {
        float height = rectTrCityInfoBg.sizeDelta.y + 24;

        if (is_airport_info_show)
        {
            height += (last_open_airport_idx + 1) * imageAirportInfoBg[0].rectTransform.sizeDelta.y;         // 오픈된 공항정보 갯수만큼 높이 설정

            if (last_open_airport_idx < 2)                                                                  // 출입 가능한 공항이 3개보다 적을 때
            {
                height += rectTrNoAirport.sizeDelta.y;
            }
        }

        return height;
    }
}
