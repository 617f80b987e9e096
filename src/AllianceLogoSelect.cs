/*
 * Shows a grid of alliance logos, 4 per row, in a pool of 8 row slots holding 32 buttons. Logos
 * already used by a loaded alliance are disabled. Clicking a logo reads its index from the
 * button's name, highlights it and enables Confirm. Confirm passes the chosen index to the
 * assigned AllianceStart and destroys the view, so allianceStartVC must be set first. Scrolling
 * moves row slots between logical rows when the grid has more rows than slots.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class AllianceLogoSelect : BaseObject {
    
    public Text textTitle;
    public RectTransform rectTrScrollLayer;
    public GameObject prefabScrollUnit;
    public Button buttonConfirm;
    public Sprite[] spriteLogoBg;

    private Button[] buttonLogo;
    private Image[] imageLogo;
    private RectTransform[] rectTrLogo;
    private List<int> used_alliance_logo;
    private AllianceStart alliance_start_vc;
    /// <summary>
    /// -1 means no selection; no logo index matches it, so every button keeps spriteLogoBg[0].
    /// </summary>
    private int selected_logo_idx = -1;

    private int total_item_num;
    private const int unit_num = 8;
    private const int col_num = 4;
    private int unit_height;
    private int start_main_idx;
    private float scroll_view_height;

    public AllianceStart allianceStartVC {
        get {
            return alliance_start_vc;
        } set {
            alliance_start_vc = value;
        }
    }
    
    void Start() {
        buttonLogo = new Button[unit_num*col_num];
        imageLogo = new Image[unit_num*col_num];
        rectTrLogo = new RectTransform[unit_num*col_num];
        used_alliance_logo = new List<int>();

        // Counts logical rows, not logos: 8 rows of 4 cover logo indices 0 to 31.
        total_item_num = 8;
        scroll_view_height = rectTrScrollLayer.sizeDelta.y;

        SetGui.SetButtonDisable(buttonConfirm);

        for (int i=0;i<gl.AllianceNum;i++) {
            used_alliance_logo.Add(gl.Alliance[i].logo_idx);
        }

        Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", "alliance_"+gl.Language);

        buttonConfirm.GetComponentInChildren<Text>().text = lang.getString("confirm");
        textTitle.text = lang.getString("alliance_logo");

        initScrollList();
        updateScrollList();
        drawScrollList();
    }

    public void SelectLogo() {
        gl.PlaySound_ClickButton();

        GameObject clicked_logo_object = EventSystem.current.currentSelectedGameObject;
        // updateScrollListUnit names each button after its logo index, so parsing the name gives
        // that index directly.
        selected_logo_idx = int.Parse(clicked_logo_object.name);
        updateScrollList();
        
        SetGui.SetButtonEnable(buttonConfirm);
    }

    private void initScrollList() {
        start_main_idx = 0;
        // The prefab height also serves as the column width in drawScrollList, so the cells are
        // laid out as squares.
        unit_height = (int)prefabScrollUnit.GetComponent<RectTransform>().rect.height;

        for (int sub_idx=0;sub_idx<unit_num;sub_idx++) {
            for (int col_idx=0;col_idx<col_num;col_idx++) {
                GameObject unit_object = Instantiate(prefabScrollUnit);
                buttonLogo[sub_idx * col_num + col_idx] = unit_object.GetComponent<Button>();
                buttonLogo[sub_idx * col_num + col_idx].onClick.AddListener(SelectLogo);
                imageLogo[sub_idx * col_num + col_idx] = buttonLogo[sub_idx * col_num + col_idx].transform.Find("ImageLogo").GetComponent<Image>();
                rectTrLogo[sub_idx * col_num + col_idx] = unit_object.GetComponent<RectTransform>();
                unit_object.transform.SetParent(rectTrScrollLayer.transform, false);
            }
        }
    }

    /// <summary>
    /// idx is the pooled row slot and main_idx is the logical row, whose four logos are
    /// main_idx*4+i. Slot 2 showing row 5 gives buttons 8 to 11 logos 20 to 23. Rows at or past
    /// total_item_num hide their slot.
    /// </summary>
    private void updateScrollListUnit(int idx, int main_idx) {
        if (main_idx < total_item_num) {
            for (int i=0;i<col_num;i++) {
                buttonLogo[idx*col_num+i].gameObject.SetActive(true);
                imageLogo[idx*col_num+i].sprite = Resources.Load<Sprite>(string.Format("Sprite/Logo/logo_alliance_{0}", (main_idx * col_num + i)));
                buttonLogo[idx*col_num+i].gameObject.name = (main_idx * 4 + i).ToString();

                if (used_alliance_logo.Contains(main_idx*col_num+i)) {
                    SetGui.SetButtonDisable(buttonLogo[idx*col_num+i]);
                }else{
                    SetGui.SetButtonEnable(buttonLogo[idx*col_num+i]);
                }

                if (main_idx*col_num+i == selected_logo_idx) {
                    buttonLogo[idx*col_num+i].image.sprite = spriteLogoBg[1];
                }else{
                    buttonLogo[idx*col_num+i].image.sprite = spriteLogoBg[0];
                }

                // The logo copies the button image's color after the enable or disable call, so it
                // follows the button's look.
                imageLogo[idx*col_num+i].color = buttonLogo[idx*col_num+i].image.color;
            }
        } else {
            for (int i=0;i<col_num;i++) {
                buttonLogo[idx*col_num+i].gameObject.SetActive(false);
            }
        }
    }

    private void updateScrollList() {
        for (int idx=0;idx<unit_num;idx++) {
            int _main_idx = idx + start_main_idx;
            // Taking the row modulo unit_num keeps each logical row in a fixed slot, so a recycled
            // slot is the one that just left the view.
            int sub_idx = _main_idx % unit_num;
            updateScrollListUnit(sub_idx, _main_idx);
        }

        // Makes the layer one row taller than the content; 8 rows give a height of 9 rows.
        rectTrScrollLayer.sizeDelta = new Vector2(rectTrScrollLayer.sizeDelta.x, (total_item_num+1) * unit_height);
    }

    private void drawScrollList() {
        int idx;
        foreach (RectTransform unit_tr in rectTrLogo) {
            // Position comes from the button name, which is the logo index. Logo 13 lands in
            // column 1, row 3, at (h, -3h), so recycled slots move to their new row.
            idx = int.Parse(unit_tr.gameObject.name);
            unit_tr.anchoredPosition = new Vector2(idx%col_num*unit_height, -(idx/col_num*unit_height));
        }
    }

    public void scrollViewDidScroll() {
        // Converts the layer's scroll offset into rows. The forward branch only runs while rows
        // remain past the pool and the view is more than one row beyond start_main_idx. Each step
        // refills the slot leaving the top with row start_main_idx+unit_num.
        float view_position = rectTrScrollLayer.anchoredPosition.y / unit_height;

        if (start_main_idx + unit_num < total_item_num && view_position > start_main_idx+1) {
            int n = (int)view_position - start_main_idx;
            for (int _n = 0; _n < n; _n++) {
                updateScrollListUnit(start_main_idx % unit_num, start_main_idx + unit_num);
                start_main_idx++;
                if (start_main_idx == total_item_num - 1)
                    break;
            }
            drawScrollList();
        } else if (start_main_idx > 0 && view_position < start_main_idx) {
            // Scrolling back steps start_main_idx down one row at a time and refills its slot,
            // stopping at row 0.
            int n = start_main_idx - (int)view_position;
            for (int _n = 0; _n < n; _n++) {
                start_main_idx--;
                updateScrollListUnit(start_main_idx % unit_num, start_main_idx);
                if (start_main_idx == 0)
                    break;
            }
            drawScrollList();
        }
    }
    
    public void Confirm() {
        gl.PlaySound_ClickButton();
        // Confirm is disabled in Start and enabled only by SelectLogo, so the index passed through
        // the button is a clicked logo.
        alliance_start_vc.ChangeLogo(selected_logo_idx);
        Destroy(gameObject);
    }

    public void Close() {
        gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }

}
