/*
 * Hosts the country picker. init saves the current country, localizes labels and starts the scroll
 * view with the order from getOrder. Units change g.gl.CountryIndex[0] directly. Close restores
 * the saved index; Confirm keeps it and refreshes the calling user information view.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 국가 선택처리 처리로직
/// </summary>
public class SelectCountryVC : MonoBehaviour {
    /// <summary>
    /// Country index left out of the list. Units map list positions at or after it up by one.
    /// </summary>
    public const int EmptyCountry = 163;
	// 기본 텍스트
	public Text textTitle;

	// 버튼
	public Button buttonConfirm;

    // 스크롤뷰
    public ScrollViewController scrollView;


    private UserInfomationVC user_infomation_vc;


    // 이전 국가
    private int pre_country_idx;

    /// <summary>
    /// 국가 선택 초기화
    /// </summary>
    /// <param name="_user_infomation_vc"></param>
    public void init(UserInfomationVC _user_infomation_vc) {
        user_infomation_vc = _user_infomation_vc;
        pre_country_idx = g.gl.CountryIndex[0];

        Etc.Classes.Lang.Lang lang_mgr = new Etc.Classes.Lang.Lang("language", "user_infomation_" + g.gl.Language.ToString());
        textTitle.text = lang_mgr.getString("select_country");
        buttonConfirm.GetComponentInChildren<Text>().text = lang_mgr.getString("confirm");

        // init Scroll view
        scrollView.Init(transform.GetComponent<Canvas>(), this, 10, 165, getOrder());
    }

    /// <summary>
    /// Ranks names by ordinal comparison. For each pair, the name that sorts later gets a count, so
    /// countryIdx[k] ends as the number of names sorting before k's; the first name gets 0. Country
    /// 164 is never an outer j but is still counted through i.
    /// </summary>
    private int[] getOrder()
    {
        int[] countryIdx = new int[165];
        for (int j = 0; j < 164; j++)
        {
            if (j == EmptyCountry) continue;
            for (int i = j + 1; i < 165; i++)
            {
                if (i == EmptyCountry) continue;
                if (string.CompareOrdinal(g.gl.CountryName[j], g.gl.CountryName[i]) > 0)
                {
                    countryIdx[j]++;
                }
                else
                {
                    countryIdx[i]++;
                }
            }
        }
        int[] temp = new int[164];
        for(int i = 0; i < 164; i++)
        {
            temp[i] = countryIdx[i];
        }
        // Slot EmptyCountry takes the rank of country 164, matching the unit's shift of list index
        // 163 to country 164.
        temp[EmptyCountry] = countryIdx[164];

        return temp;
    }

    /// <summary>
    /// 국가선택 취소(닫기)
    /// </summary>
    public void Close()
    {
        g.gl.PlaySound_BackButton();

        // Undoes any selection the units made while the picker was open.
        g.gl.CountryIndex[0] = pre_country_idx;

        Destroy(gameObject);
    }

    /// <summary>
    /// 국가선택 확정(적용)
    /// </summary>
    public void Confirm()
    {
        g.gl.PlaySound_ClickButton();

        // The index set by the units is kept; the parent view is refreshed before this picker is
        // destroyed.
        user_infomation_vc.updateView();
        Destroy(gameObject);
    }
}
