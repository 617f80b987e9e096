/*
 * Shows a logo picker grid built from a fixed pool of buttons, unit_num rows of column_num each,
 * reused across total_item_num logical rows. updateScrollListUnit fills one pool row for a logical
 * row, drawScrollList places buttons by their names, and scrollViewDidScroll recycles rows as the
 * content moves. Start must run init, update and draw in that order, because the positions come
 * from names set during the update. Picking a logo writes gl.CompanyLogoIndex[0] at once. Confirm
 * keeps it and notifies the parent; Close restores the value saved in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SelectCompanyLogo : BaseObject
{
    public Text textTitle;

    public Button buttonConfirm;
    public RectTransform rectTrScrollLayer;
    public GameObject prefabScrollUnit;
    public Sprite[] spriteLogoBg;

    /// <summary>
    /// 8 rows × 4 columns gives 32 pooled buttons for 25 logical rows, which hold up to 100 logos.
    /// </summary>
    private const int unit_num = 8;
    private const int column_num = 4;

    private Button[] buttonLogo;
    private Image[] imageLogo;
    private RectTransform[] rectTrLogo;

    private GameObject parent_vc;
    private int total_item_num;

    private int unit_height;

    /// <summary>
    /// First logical row held by the pool. Logical row r lives in pool row r % unit_num.
    /// </summary>
    private int start_main_idx;

    /// <summary>
    /// Saved so Close can undo a selection that was never confirmed.
    /// </summary>
    private int original_logo_idx;

    private float scroll_view_height;

    // Use this for initialization
    void Start()
    {
        original_logo_idx = gl.CompanyLogoIndex[0];
        buttonLogo = new Button[unit_num * column_num];
        imageLogo = new Image[unit_num * column_num];
        rectTrLogo = new RectTransform[unit_num * column_num];
        total_item_num = 25;

        scroll_view_height = rectTrScrollLayer.sizeDelta.y;

        Etc.Classes.Lang.Lang lang_mgr = new Etc.Classes.Lang.Lang("language", "user_infomation_" + gl.Language.ToString());
        textTitle.text = lang_mgr.getString("companylogo");
        buttonConfirm.GetComponentInChildren<Text>().text = lang_mgr.getString("confirm");

        // Confirm stays disabled until a logo is picked.
        SetGui.SetButtonDisable(buttonConfirm);

        initScrollList();
        updateScrollList();
        drawScrollList();
    }


    public void SetParentVC(GameObject parent_vc)
    {
        this.parent_vc = parent_vc;
    }

    /// <summary>
    /// 타이틀 수정
    /// </summary>
    /// <param name="title"></param>
    public void SetTitle(string title)
    {
        textTitle.text = title;
    }

    public void OnSelectLogo()
    {
        // updateScrollListUnit named each button after its logo index, so a button named "13"
        // selects logo 13.
        GameObject obj = EventSystem.current.currentSelectedGameObject;
        gl.CompanyLogoIndex[0] = int.Parse(obj.name);
        // Repaints backgrounds so only the new selection is highlighted.
        updateScrollList();

        // 버튼 터치 가능상태로 변경
        SetGui.SetButtonEnable(buttonConfirm);
    }

    /// <summary>
    /// 선택한 로고 확정
    /// </summary>
    public void Confirm()
    {
        gl.PlaySound_ClickButton();

        if (parent_vc != null)
        {
            // updateView is called by name; a parent without it is skipped.
            parent_vc.SendMessage("updateView", SendMessageOptions.DontRequireReceiver);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// 로고 선택창 닫기
    /// </summary>
    public void Close()
    {
        gl.PlaySound_BackButton();
        gl.CompanyLogoIndex[0] = original_logo_idx;
        Destroy(gameObject);
    }

    private void initScrollList()
    {
        start_main_idx = 0;
        // Row height from the prefab also serves as column width in drawScrollList, so cells are
        // square.
        unit_height = (int)(prefabScrollUnit.GetComponent<RectTransform>().rect.height);

        for (int i = 0; i < unit_num; i++)
        {
            for (int j = 0; j < column_num; j++)
            {
                GameObject objScroll = Instantiate<GameObject>(prefabScrollUnit);
                buttonLogo[i * column_num + j] = objScroll.GetComponent<Button>();
                // All pooled buttons share one handler, which identifies the clicked button
                // through the EventSystem selection.
                buttonLogo[i * column_num + j].onClick.AddListener(OnSelectLogo);
                imageLogo[i * column_num + j] = buttonLogo[i * column_num + j].transform.Find("ImageLogo").GetComponent<Image>();
                rectTrLogo[i * column_num + j] = objScroll.GetComponent<RectTransform>();
                objScroll.transform.SetParent(rectTrScrollLayer.transform, false);
            }
        }
    }

    /// <summary>
    /// Fills pool row idx with logical row main_idx: button i shows logo main_idx*4+i, is named
    /// after it, and gets the highlight background if it is the selected logo. For main_idx 3 that
    /// means logos 12 to 15. Rows at or beyond total_item_num are hidden.
    /// </summary>
    private void updateScrollListUnit(int idx, int main_idx)
    {
        if (main_idx < total_item_num)
        {
            for (int i = 0; i < column_num; i++)
            {
                if (main_idx * column_num + i < 200)
                {
                    buttonLogo[idx * column_num + i].gameObject.SetActive(true);

                    imageLogo[idx * column_num + i].sprite = Resources.Load<Sprite>("Sprite/Logo/logo_" + (main_idx * column_num + i).ToString());
                    buttonLogo[idx * column_num + i].gameObject.name = (main_idx * column_num + i).ToString();

                    if (main_idx * column_num + i == gl.CompanyLogoIndex[0])
                    {
                        buttonLogo[idx * column_num + i].image.sprite = spriteLogoBg[1];
                    }
                    else
                    {
                        buttonLogo[idx * column_num + i].image.sprite = spriteLogoBg[0];
                    }
                }
                else
                {
                    buttonLogo[idx * column_num + i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < column_num; i++)
            {
                buttonLogo[idx * column_num + i].gameObject.SetActive(false);
            }
        }
    }

    private void updateScrollList()
    {
        for (int i = 0; i < unit_num; i++)
        {
            int main_idx = i + start_main_idx;
            int idx = main_idx % unit_num;

            updateScrollListUnit(idx, main_idx);
        }
        // Content height is one row more than the logical rows: (25 + 1) × unit_height.
        rectTrScrollLayer.sizeDelta = new Vector2(rectTrScrollLayer.sizeDelta.x, (total_item_num + 1) * unit_height);
    }

    /// <summary>
    /// Positions each button from its logo index: column idx % 4 and row idx / 4. Logo 13 goes to
    /// (unit_height, -3 × unit_height).
    /// </summary>
    private void drawScrollList()
    {
        int idx;
        foreach (RectTransform objEntry in rectTrLogo)
        {
            idx = int.Parse(objEntry.gameObject.name);
            objEntry.anchoredPosition = new Vector2((idx % column_num) * unit_height, -(idx / column_num) * unit_height);
        }
    }

    /// <summary>
    /// Converts the content's y offset into rows scrolled. Past start_main_idx + 1, each passed row
    /// recycles the top pool row into the row below. For example, with start 2 and an offset of 4.5
    /// rows, rows 10 and 11 refill pool rows 2 and 3 and start becomes 4. Scrolling back refills
    /// rows above.
    /// </summary>
    public void scrollViewDidScroll()
    {
        float fTemp = rectTrScrollLayer.anchoredPosition.y / unit_height;

        if (start_main_idx + unit_num < total_item_num && fTemp > start_main_idx + 1)
        {
            int inTemp = (int)fTemp - start_main_idx;
            for (int i = 0; i < inTemp; i++)
            {
                updateScrollListUnit(start_main_idx % unit_num, start_main_idx + unit_num);
                start_main_idx++;
                if (start_main_idx == total_item_num - 1)
                {
                    break;
                }
            }
            drawScrollList();
        }
        else if (start_main_idx > 0 && fTemp < start_main_idx)
        {
            int iTemp = start_main_idx - (int)fTemp;
            for (int i = 0; i < iTemp; i++)
            {
                start_main_idx--;
                // Decrements first, so the row entering at the top is refilled into its own pool
                // slot.
                updateScrollListUnit(start_main_idx % unit_num, start_main_idx);
                if (start_main_idx == 0)
                {
                    break;
                }
            }
            drawScrollList();
        }
    }

}
