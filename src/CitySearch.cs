/*
 * Searches cities for the typed text and passes the matching indices to the scroll view. A toggle
 * switches between name search, by prefix or by a Korean leading consonant, and airport-code
 * search, by prefix. index_list is created in Start, so a search finished before Start has run
 * only logs an error. A mode change hides the list until the next search.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CitySearch : BaseObject
{
    public InputField input_search;
    public CitySearchScrollView cssv;
    public Image image_search_symbol;
    public Sprite[] sprite_search_symbol;

    private List<int> index_list;

    void Start()
    {
        index_list = new List<int>();

        // The field is enabled when there is no global object or the tutorial is off; otherwise it
        // keeps its scene setting.
        if(gl == null)
        {
            input_search.enabled = true;
        }
        else if(gl != null && !gl.TutorialOn)
        {
            input_search.enabled = true;
        }
    }

    public void OnChangeSearchCategory()
    {
        if(gl != null)
        {
            gl.PlaySound_NextButton();
        }

        if (cssv.SearchCategory == (int)CitySearchScrollView.SEARCH_CATEGORY.SEARCH_AIRPORT_NAME)
        {
            cssv.SearchCategory = (int)CitySearchScrollView.SEARCH_CATEGORY.SEARCH_AIRPORT_CODE;
            image_search_symbol.sprite = sprite_search_symbol[0];
        }
        else
        {
            cssv.SearchCategory = (int)CitySearchScrollView.SEARCH_CATEGORY.SEARCH_AIRPORT_NAME;
            image_search_symbol.sprite = sprite_search_symbol[1];
        }

        cssv.gameObject.SetActive(false);
    }

    public void OnInputFinished()
    {
        if(gl == null || index_list == null)
        {
            Debug.LogError("글로벌 오브젝트를 찾을 수 없음");
            return;
        }

        // Empty input hides the list and leaves index_list and the scroll view's last results
        // untouched.
        if (input_search.text == string.Empty)
        {
            cssv.gameObject.SetActive(false);
            return;
        }

        int num = 0;
        string search_word = input_search.text;
        // Both the query and each name or code are lower-cased, so matching ignores case.
        search_word = search_word.ToLower();
        
        index_list.Clear();

        for (int i=0; i<487; ++i)
        {
            switch(cssv.SearchCategory)
            {
                case (int)CitySearchScrollView.SEARCH_CATEGORY.SEARCH_AIRPORT_NAME:
                    string s = gl.City[i].name.ToLower();

                    // With language 1 and a first character between 'ㄱ' and 'ㅎ', only that first
                    // character is compared with the city name's first character, and anything
                    // typed after it is ignored.
                    if (gl.Language == 1 && search_word[0] >= 'ㄱ' && search_word[0] <= 'ㅎ')
                    {
                        if (IsContainHangeulPhoneme(search_word[0], s[0]))
                        {
                            index_list.Add(i);
                            ++num;
                        }
                    }
                    else if (s.Contains(search_word) && s.StartsWith(search_word))
                    {
                        index_list.Add(i);
                        ++num;
                    }
                    break;
                case (int)CitySearchScrollView.SEARCH_CATEGORY.SEARCH_AIRPORT_CODE:
                    string port_code = string.Empty;

                    // Each city has three airport slots; cities with exist 0 contribute nothing,
                    // and slots with a negative level are skipped.
                    for (int j = 0; j < 3; ++j)
                    {
                        if (gl.City[i].exist == 0)
                        {
                            break;
                        }

                        if (gl.AirportInfo[i, j].level < 0)
                        {
                            continue;
                        }

                        port_code = gl.AirportInfo[i, j].code.ToLower();

                        if (port_code.StartsWith(search_word))
                        {
                            // Code hits are packed as city*10 + slot, e.g. city 45 slot 2 becomes
                            // 452, and the scroll view unpacks them with /10 and %10.
                            index_list.Add(i * 10 + j);
                            ++num;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        if (num == 0)
        {
            cssv.gameObject.SetActive(false);
        }
        else
        {
            cssv.gameObject.SetActive(true);
        }
        // Called even with zero hits, so the scroll view resets to an empty list.
        cssv.ResetScrollList(num, index_list);
    }

    /// <summary>
    /// 검색된 첫 글자가 도시명과 일치하는지 체크
    /// '바르샤바'를 검색어로 할 떄, '버리니즈'가 검색되는 경우를 방지함
    /// cf) '버리니즈'는 현재 기준 검색후보(index_list)에 찍히지 않지만 체크를 한번 더 해줬다
    /// </summary>
    private bool IsContainHangeulPhoneme(char search, char city)
    {
        // Each typed consonant maps to a fixed syllable that begins with it; 'ㅎ' and any other
        // character take the default '하'.
        switch(search)
        {
            case 'ㄱ':  search = '가'; break;
            case 'ㄲ':  search = '까'; break;
            case 'ㄴ':  search = '나'; break;
            case 'ㄷ':  search = '다'; break;
            case 'ㄸ':  search = '따'; break;
            case 'ㄹ':  search = '라'; break;
            case 'ㅁ':  search = '마'; break;
            case 'ㅂ':  search = '바'; break;
            case 'ㅃ':  search = '빠'; break;
            case 'ㅅ':  search = '사'; break;
            case 'ㅆ':  search = '싸'; break;
            case 'ㅇ':  search = '아'; break;
            case 'ㅈ':  search = '자'; break;
            case 'ㅉ':  search = '짜'; break;
            case 'ㅊ':  search = '차'; break;
            case 'ㅋ':  search = '카'; break;
            case 'ㅌ':  search = '타'; break;
            case 'ㅍ':  search = '파'; break;
            default:    search = '하'; break;
        }

        // Each character's offset from 44032 is divided by 588, and the city matches when its
        // first character gives the same quotient as the mapped syllable.
        if ((search - 44032) / 588 == (city - 44032) / 588)
        {
            return true;
        }

        return false;
    }
}
