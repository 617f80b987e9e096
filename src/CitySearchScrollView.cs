using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 검색 목록 가지고 있는 컴포넌트에 붙임
/// </summary>
public class CitySearchScrollView : BaseObject, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// The int values are stored in SearchCategory and compared as ints, so their order matters.
    /// </summary>
    public enum SEARCH_CATEGORY
    {
        SEARCH_AIRPORT_NAME = 0,
        SEARCH_AIRPORT_CODE,
    }

    public RectTransform _rectTransform;                                    // 내가 붙어 있는 객체의 사이즈를 변경해 주기 위한 핸들
    public RectTransform scrolling_layer;                                   // 스크롤 뷰에서 드래그해서 좌우로 움직이는 곳
    public RectTransform rectTrBackground;                                  // 검색결과 표 배경
    public List<GameObject> item_list;                                      // 국가명 및 공항코드 버튼 들어 있는 리스트

    private List<int> search_index_list;
    private string prefab_name = "ButtonCity";                              // 프리팹 오브젝트명
    private Vector2 begin_scroll_view_rect;                                 // 스크롤 뷰 시작 사이즈
    private Vector3 begin_drag_position;                                    // 드래그 시작 위치(위치 리셋 재사용) 
    /// <summary>
    /// Only 17 button objects exist. Scrolling recycles them instead of creating one per result.
    /// </summary>
    private int max_display_scroll_num = 17;
    private const float SCROLL_VIEW_WIDTH = 164.0f;                         // 너비는 113 + 51 = 164로 고정
    private int scroll_item_distance = 40;                                  // 버튼 객체 간 y축 오프셋
    private int total_item_num;                                             // 출력할 총 아이템 수
    private int ofs;                                                        // 리스트 오프셋
    private int start_main_idx;                                             // 창에 표시되는 첫 국가번호
    private int search_category;                                            // 검색 분류(국가명 or 공항코드)

    public int SearchCategory
    {
        get { return search_category; }
        set { search_category = value; }
    }

    /// <summary>
    /// Clones the template button 16 times into the list. The number at the end of each clone's
    /// name becomes its result index.
    /// </summary>
    void Start()
    {
        begin_drag_position = scrolling_layer.localPosition;
        begin_scroll_view_rect = new Vector2(SCROLL_VIEW_WIDTH, 500);

        // 프리팹의 버튼을 16개 복사해서 리스트에 추가해줌 (초기의 하나를 포함하면 17개)
        for (int i = 0; i < max_display_scroll_num-1; ++i)
        {
            GameObject tmpObj = Instantiate(item_list[0]);
            tmpObj.transform.SetParent(scrolling_layer.transform, false);
            item_list.Add(tmpObj);
        }
    }

    void OnEnable()
    {
        rectTrBackground.gameObject.SetActive(true);
    }

    void OnDisable()
    {
        rectTrBackground.gameObject.SetActive(false);
    }

    public void ResetScrollList(int item_num, List<int> idx_list)
    {
        total_item_num = item_num;
        search_index_list = idx_list;

        // The content height covers all results at 40 units each, so 30 results give 1200.
        scrolling_layer.sizeDelta = new Vector2(SCROLL_VIEW_WIDTH, total_item_num * scroll_item_distance);
        scrolling_layer.localPosition = new Vector3(begin_drag_position.x, begin_drag_position.y, 0);     // 스크롤 뷰 안의 베이스를 초기위치로
        scrolling_layer.anchoredPosition = new Vector2(0, scrolling_layer.anchoredPosition.y);              // 레이아웃 고정

        Vector3 tempPos = scrolling_layer.GetComponent<RectTransform>().position;                           // 스크롤 뷰 위치
        int offset = 0;

        foreach (GameObject items in item_list)                                                             // 초기 버튼들을
        {
            // Renames the buttons 0 to 16 from the top. This resets any indexes left over from
            // earlier recycling.
            items.name = prefab_name + offset.ToString();                                                   // 이름변경
            RectTransform rt = items.GetComponent<RectTransform>();                                         // 레이아웃
            rt.localScale = Vector3.one;
            rt.position = tempPos;                                                                          // 스크롤 뷰 속 상대 위치
            rt.localPosition = new Vector3(scrolling_layer.localPosition.x,                                 // 스크롤 뷰 안에서 ofs 위치로
                                            rt.localPosition.y - ofs - offset * scroll_item_distance, 0);
            rt.anchoredPosition = new Vector2(0, rt.anchoredPosition.y);                                    // 레이아웃 고정
            offset++;
        }

        start_main_idx = 0;

        for(int i=0; i<item_list.Count; ++i)
        {
            item_list[i].SetActive(true);
        }

        // With 14 or fewer results, scrolling is turned off, unused buttons are hidden, and the
        // view shrinks to fit the content.
        if (total_item_num <= max_display_scroll_num-3)
        {
            GetComponent<ScrollRect>().enabled = false;

            for (int i=total_item_num; i<item_list.Count; ++i)
            {
                item_list[i].SetActive(false);
            }

            _rectTransform.sizeDelta = new Vector2(begin_scroll_view_rect.x, scrolling_layer.rect.height);
        }
        else
        {
            GetComponent<ScrollRect>().enabled = true;
            _rectTransform.sizeDelta = begin_scroll_view_rect;
        }

        if(total_item_num <= 0)
        {
            rectTrBackground.sizeDelta = _rectTransform.sizeDelta;
        }
        else
        {
            // The extra 24 is padding on the background; an empty list gets none.
            rectTrBackground.sizeDelta = _rectTransform.sizeDelta + new Vector2(0f, 24f);
        }
        
        UpdateView();
    }

    /// <summary>
    /// Writes a label to each visible button in order, stopping at the first inactive button or
    /// after total_item_num labels.
    /// </summary>
    private void UpdateView()
    {
        int offset = 0;
        foreach (GameObject items in item_list)
        {
            if (gl == null)
            {
                break;
            }

            if (!items.activeSelf)
            {
                break;
            }

            if (offset >= total_item_num)
            {
                break;
            }

            // Each button shows the result whose index is the number in its name, not its position
            // in the list.
            int index = int.Parse(items.name.Replace(prefab_name, string.Empty));

            if (search_category == (int)SEARCH_CATEGORY.SEARCH_AIRPORT_NAME)
            {
                items.GetComponent<CitySearchContentPointer>().nation_name.text = gl.City[search_index_list[index]].name;

            }
            else if (search_category == (int)SEARCH_CATEGORY.SEARCH_AIRPORT_CODE)
            {
                items.GetComponent<CitySearchContentPointer>().nation_name.text = gl.AirportInfo[ search_index_list[index] / 10,
                                                                                                   search_index_list[index] % 10 ].code;
            }

            offset++;
        }
    }
    
    /// <summary>
    /// Drag 도중 첫 아이템과 마지막 아이템을 바꿔주며 UI 라인을 만들어줌
    /// </summary>
    private void UpdateScrollList(int first_idx, int last_idx)
    {
        int plus_minus;

        if (first_idx == last_idx)
        {
            return;
        }
        else if (first_idx < last_idx)
        {
            plus_minus = 1;
        }
        else
        {
            plus_minus = -1;
        }

        Vector3 tempLocalPos = item_list[last_idx].GetComponent<RectTransform>().localPosition;                                             // 직전 목록 맨 끝 고정 좌표
        item_list[first_idx].GetComponent<RectTransform>().localPosition = new Vector3(tempLocalPos.x,                                      // 요 놈의 좌표를 새 목록에 하나 추가
                                                                                        tempLocalPos.y - plus_minus * scroll_item_distance, 0);
        string itemName = item_list[first_idx].transform.name;                                                                              // 첫 아이템의 인덱스 값을

        int index = int.Parse(itemName.Replace(prefab_name, string.Empty));                                                         // 양끝 내용물 갈아 치우고 그거에 맞게 바꿈
        int tempIdx = index + plus_minus * max_display_scroll_num;

        item_list[first_idx].transform.name = prefab_name + tempIdx;
        GameObject tempObj = item_list[first_idx];
        // The list order must match the on-screen order, because item_list[0] is read as the top
        // row.
        item_list.RemoveAt(first_idx);

        if (first_idx < last_idx)                                                                                                           // 스크롤 하려는 방향에 맞게 리스트 수정
        {
            item_list.Add(tempObj);
        }
        else
        {
            item_list.Insert(0, tempObj);
        }

        UpdateView();
    }

    /// <summary>
    /// 드래그 시작될 때 첫 출력 객체의 이름을 받아봄
    /// </summary>
    public void OnBeginDrag(PointerEventData ev)
    {
        // With 17 or fewer results every button stays in place, so no recycling is needed.
        if (total_item_num <= max_display_scroll_num)
        {
            return;
        }

        start_main_idx = int.Parse(item_list[0].transform.name.Replace(prefab_name, string.Empty));
    }

    /// <summary>
    /// 드래그 중에 스크롤 방향에 따라 한줄씩 분량으로 리스트를 만들어냄
    /// </summary>
    public void OnDrag(PointerEventData ev)
    {
        if (scroll_item_distance == 0)
        {
            return;
        }

        if (total_item_num <= max_display_scroll_num)
        {
            return;
        }

        Vector3 tempScrollingLocPos = scrolling_layer.GetComponent<RectTransform>().localPosition;              // 스크롤 뷰 안의 베이스가 벌어진 만큼이 tempScrollingLocPos.y - posScrollingLoc.y
        // This is the number of rows scrolled since the reset position. For example, 130 units
        // gives 3.25 rows.
        float distance = (tempScrollingLocPos.y - begin_drag_position.y) / (float)scroll_item_distance;         // 사실 계산하기 전에 몇 개 벌어졌나 나옴 : / itemDistance

        // 다음 목록을 당겨올 때
        if (start_main_idx + max_display_scroll_num < total_item_num && distance > start_main_idx + 1)
        {
            // Recycles one button per row passed, and stops once the last button holds the last
            // result.
            int tempNum = (int)(distance - start_main_idx);
            for (int i = 0; i < tempNum; ++i)
            {
                UpdateScrollList(0, max_display_scroll_num-1);
                start_main_idx = int.Parse(item_list[0].transform.name.Replace(prefab_name, string.Empty));

                if (start_main_idx + max_display_scroll_num >= total_item_num)
                {
                    break;
                }
            }
        }
        // 직전 목록을 당겨올 때
        else if (start_main_idx > 0 && distance < start_main_idx)
        {
            // Recycles in the reverse direction until row 0 is back at the top.
            int tempNum_1 = start_main_idx - (int)distance;
            for (int i = 0; i < tempNum_1; ++i)
            {
                UpdateScrollList(max_display_scroll_num-1, 0);
                start_main_idx = int.Parse(item_list[0].transform.name.Replace(prefab_name, string.Empty));

                if (start_main_idx <= 0)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 스크롤 종료 시 출력 객체의 마지막 행까지 재출력하는 절차를 수행함
    /// </summary>
    public void OnEndDrag(PointerEventData ev)
    {
        if (total_item_num <= max_display_scroll_num)
        {
            return;
        }

        // Runs the same check once more so that a fast drag leaves no rows out of date.
        OnDrag(ev);
    }

    // 제목 버튼 리스너
    public void OnTouchButton()
    {
        // The selected button's name gives the result index. The name suffix must stay a plain
        // integer.
        int index = int.Parse(EventSystem.current.currentSelectedGameObject.name.Replace(prefab_name, string.Empty));
        int search_city_idx = 0;

        switch (search_category)
        {
            case (int)SEARCH_CATEGORY.SEARCH_AIRPORT_NAME:
                search_city_idx = search_index_list[index];
                break;

            case (int)SEARCH_CATEGORY.SEARCH_AIRPORT_CODE:
                search_city_idx = search_index_list[index] / 10;
                break;
        }

        // 선택하지 않은 도시라면 해당 도시로 이동
        if (gl.SelectedCity != search_city_idx)
        {
            gl.PlaySound_SelectCity();
            SceneLoader.Cmgr.MoveToCity(search_city_idx, true);

            // 사용자 인간이라면 도시를 선택해줌. 공항을 선택했을 경우, 도시 선택 후에 공항을 선택해줌.
            if (gl.CompanyIndex == 0)
            {
                if (search_category == (int)SEARCH_CATEGORY.SEARCH_AIRPORT_CODE)
                {

                    SceneLoader.Pmgr.searchCity(search_city_idx, search_index_list[index] % 10);
                }
                else
                {
                    SceneLoader.Pmgr.TouchCitySymbol(search_city_idx);
                }
            }
        }

        // 리스트에서 나가기
        gameObject.SetActive(false);
    }
}
