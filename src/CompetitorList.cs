using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

public class CompetitorList : NetworkObject
{
    public Text textTitle;
    public Image imageClass;
    public Sprite spritePassenger;
    public Sprite spriteCargo;
    public ScrollViewController scrollView;

    private enum REQUEST
    {
        GET_COMPETITOR,
        REQUEST_CODE_SHARE,
    };

    private int codeshare_idx;

    public Sprite spriteCodeShare;
    public Sprite spriteStopOver1;
    public Sprite spriteStopOver2;

    private int fare_type;
    public int FareType { get { return fare_type; } }

    private Vector2 touch_pos = Vector2.zero;
    private Vector2 past_touch_pos = Vector2.zero;
    private Vector2 touch_vec = Vector2.zero;
    private float touch_offset = 12;

    // Use this for initialization
    void Start()
    {
        if (gl.IsCargo == GameConstants.Passenger)
        {
            imageClass.sprite = spritePassenger;
        }
        else
        {
            imageClass.sprite = spriteCargo;
        }
        fare_type = PlayerPrefs.GetInt("FARE_TYPE", 0);
        init();
    }

    void init()
    {
        if (!gl.IsViewCompetitorFromMakeRoute)
        {
            requestCompanyData();
        }
        else
        {
            Canvas root_canvas = this.transform.root.GetComponent<Canvas>();            
            scrollView.Init(root_canvas, this, 18, gl.CompetitorRouteNum[gl.MakeRouteIdx], null);
        }

        transform.Find("ImageFrame").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -31);

        updateText();
    }

    public void updateText()
    {
        if (gl == null)
        {
            return;
        }

        Etc.Classes.Lang.Lang text = new Etc.Classes.Lang.Lang("language", "competitor_" + gl.Language);
        textTitle.text = text.getString("title");
    }

    // ///////////////////////////////////////////////////////////////
    // Get competitors
    // ///////////////////////////////////////////////////////////////
    void requestCompanyData()
    {
        string add_string;

        if (!gl.IsNewRoute)
        {
            add_string = string.Format("{0}` {1}` {2}` {3}` {4}",
                gl.Route[gl.CompanyIndex, gl.SelectedRoute].classify,
                gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0],
                gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1],
                gl.UserID, gl.Passwd);
        }
        else
        {
            add_string = string.Format("{0}` {1}` {2}` {3}` {4}",
                gl.IsCargo,
                gl.CityForRoute[0],
                gl.CityForRoute[1],
                gl.UserID, gl.Passwd);
        }

        RequestToServer("route/get_competitor.php", add_string, (int)REQUEST.GET_COMPETITOR, 1);
    }

    public void Fare()
    {
        gl.PlaySound_SortingButton();

        fare_type++;
        fare_type = fare_type % 2;
        PlayerPrefs.SetInt("FARE_TYPE", fare_type);
        scrollView.UpdateScrollView();
    }

    public void SelectView(int idx)
    {
        if(gl.TurnNum < 120)
        {
            showMessageBox(2, 228);
        }
        else
        {
            gl.CompanyName[1] = gl.CompetitorRoute[gl.MakeRouteIdx, idx].company_name;
            gl.OtherUser.is_mna_user = false;
            g.game_main_vc.requestOtherCompanyData();
            Destroy(gameObject.transform.parent.gameObject);
        }
    }

    public void SelectMail (int idx)
    {
        gl.PlaySound_ClickButton();

        string otherName = gl.CompetitorRoute[gl.MakeRouteIdx, idx].nick_name;
        GameObject send_mail_vc_obj = Instantiate(Resources.Load("SubView/Message/SendMessageVC")) as GameObject;
        string[] to_name_array = { otherName, "0" }; //목적지 닉네임과, 메시지타입 넘겨줌.
        send_mail_vc_obj.SendMessage("SetMessageInfo", to_name_array);
    }

    public void SelectCodeShare(int idx)
    {
        codeshare_idx = idx;

        // 5개까지 만클
        int cs_cnt = 0;
        int own_cnt = 0;
        int shared_cnt = 0;
        float shared_ratio = 0f;

        for (int i = 0; i < gl.RouteNum[0]; i++)
        {
            if (gl.Route[0, i].cs == 1)
            {
                cs_cnt++;
            }

            if (gl.Route[0, i].cs == 0 || gl.Route[0, i].cs == 3 || gl.Route[0, i].cs == 4)
            {
                if (gl.Route[0, i].passenger[0] > 0)
                {
                    own_cnt++;
                }
            }

            if (gl.Route[0, i].cs == 1 || gl.Route[0, i].cs == 2)
            {
                shared_cnt++;
            }
        }

        if (own_cnt > 0)
        {
            shared_ratio = (float)shared_cnt / own_cnt;
        }
        else
        {
            shared_ratio = 1f;
        }

        if (cs_cnt >= 5)
        {
            showMessageBox(2, 199);
        }
        else if (shared_ratio > 0.4f)
        {
            showMessageBox(2, 200);
        }
        else
        {
            showMessageBox(3, 143);
        }
    }

    public void Back()
    {
        gl.PlaySound_ClosingPage();

        if (gl.IsViewCompetitorFromMakeRoute)
        {
            GameObject makeRouteVC_Obj = Instantiate(Resources.Load("SubView/MakeRoute/MakeRouteVC")) as GameObject;
            makeRouteVC_Obj.transform.SetParent(SceneLoader.GameMainScene.transform);
        }
        else
        {
            GameObject routeManagementVC_Obj = Instantiate(Resources.Load("SubView/MakeRoute/RouteManagementVC")) as GameObject;
            routeManagementVC_Obj.transform.SetParent(SceneLoader.GameMainScene.transform);
        }

        gl.IsViewCompetitorFromMakeRoute = false;
        Destroy(gameObject.transform.parent.gameObject);
    }

    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);

        if (message_index == 143)
        {
            string add_string = string.Format("{0}` {1}` {2}` {3}` {4}` {5}",
                gl.CompetitorRoute[gl.MakeRouteIdx, codeshare_idx].company_name,
                gl.CityForRoute[0],
                gl.CityForRoute[1],
                gl.IsCargo,
                gl.UserID, gl.Passwd);

            RequestToServer("alliance/request_code_share.php", add_string, (int)REQUEST.REQUEST_CODE_SHARE, 1);
        }
    }

    protected override void ChangeViewByMessageClose(int message_index)
    {
        // The box of message 144 is closed as well; without it the box stays up after the view is gone.
        base.ChangeViewByMessageClose(message_index);
        switch (message_index)
        {
            case 144: 
                gl.IsViewCompetitorFromMakeRoute = false;
                Destroy(gameObject.transform.parent.gameObject);

                break;
        }
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        // Get competitors
        if (request_idx == (int)REQUEST.GET_COMPETITOR)
        {
            int idx = 0;
            string[] values = System.Text.RegularExpressions.Regex.Split(content, "` ");

            if (values[values.Length - 1].Equals("load_competitor_ok"))
            {
                int start_num = 0;

                if (!gl.IsNewRoute && gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs != 1)
                {
                    gl.CompetitorRoute[gl.MakeRouteIdx, 0].company_name = gl.CompanyName[0];
                    gl.CompetitorRoute[gl.MakeRouteIdx, 0].cs = gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs;
                    gl.CompetitorRoute[gl.MakeRouteIdx, 0].promotion_city[0] = gl.CompetitorRoute[gl.MakeRouteIdx, 0].promotion_city[1] = -1;
                    
                    if (gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[0]].promotion > 0
                        && gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[0]].promotion_start_turn < gl.TurnNum
                        && gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[0]].promotion_start_turn >= gl.TurnNum - 3)
                    {
                        gl.CompetitorRoute[gl.MakeRouteIdx, 0].promotion_city[0] = gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0];
                    }

                    if (gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[1]].promotion > 0
                        && gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[1]].promotion_start_turn < gl.TurnNum
                        && gl.UserAirport[gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Route[gl.CompanyIndex, gl.SelectedRoute].airport[1]].promotion_start_turn >= gl.TurnNum - 3)
                    {
                        gl.CompetitorRoute[gl.MakeRouteIdx, 0].promotion_city[1] = gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1];
                    }

                    gl.CompetitorRoute[gl.MakeRouteIdx, 0].name_value[0] = gl.UserCity[gl.CompanyIndex, gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0]].name_value;
                    gl.CompetitorRoute[gl.MakeRouteIdx, 0].name_value[1] = gl.UserCity[gl.CompanyIndex, gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1]].name_value;

                    for (int j = 0; j < 5; j++)
                    {
                        if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[j] > 0)
                        {
                            gl.CompetitorRoute[gl.MakeRouteIdx, 0].model[j] = gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[j])].model;
                        }
                        else
                        {
                            gl.CompetitorRoute[gl.MakeRouteIdx, 0].model[j] = -1;
                        }
                    }
                    gl.CompetitorRoute[gl.MakeRouteIdx, 0].schedule = gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
                    for (int j = 0; j < 3; j++)
                    {
                        gl.CompetitorRoute[gl.MakeRouteIdx, 0].fare[j] = gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[j];
                    }
                    gl.CompetitorRoute[gl.MakeRouteIdx, 0].satisfaction = gl.Route[gl.CompanyIndex, gl.SelectedRoute].satisfaction;
                    gl.CompetitorRoute[gl.MakeRouteIdx, 0].occupancy = gl.Route[gl.CompanyIndex, gl.SelectedRoute].occupancy[0];
                    gl.CompetitorRoute[gl.MakeRouteIdx, 0].passenger = gl.Route[gl.CompanyIndex, gl.SelectedRoute].passenger[0];
                    gl.CompetitorRoute[gl.MakeRouteIdx, 0].profit = gl.Route[gl.CompanyIndex, gl.SelectedRoute].profit[0];
                    gl.CompetitorRoute[gl.MakeRouteIdx, 0].alliance_id = gl.User.alliance_id;

                    gl.CompetitorRoute[gl.MakeRouteIdx, 0].stop_over = gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over;

                    start_num = 1;
                }

                gl.CompetitorRouteNum[gl.MakeRouteIdx] = int.Parse(values[idx++]);

                // 기존 외항사 수
                int org_comp_num = 0;

                for (int i = 0; i < gl.CompetitorRouteNum[gl.MakeRouteIdx]; i++)
                {
                    gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].company_name = values[idx++];
                    gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].nick_name = values[idx++];
                    gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].alliance_id = int.Parse(values[idx++]);
                    gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].cs = int.Parse(values[idx++]);
                    for (int j = 0; j < 2; j++)
                    {
                        gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].promotion_city[j] = int.Parse(values[idx++]);
                    }
                    for (int j = 0; j < 2; j++)
                    {
                        gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].name_value[j] = float.Parse(values[idx++], System.Globalization.CultureInfo.InvariantCulture);
                    }
                    for (int j = 0; j < 5; j++)
                    {
                        gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].model[j] = int.Parse(values[idx++]);
                    }
                    gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].schedule = int.Parse(values[idx++]);
                    for (int j = 0; j < 3; j++)
                    {
                        gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].fare[j] = int.Parse(values[idx++]);
                    }          
                
                    gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].satisfaction = int.Parse(values[idx++]);

                    gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].occupancy = int.Parse(values[idx++]);
                    gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].passenger = int.Parse(values[idx++]);                   
                    gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].profit = int.Parse(values[idx++]);

                    gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].stop_over = int.Parse(values[idx++]);

                    if (gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].cs == 0
                    || gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].cs == 3
                    || gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].cs == 4)
                    {
                        org_comp_num += gl.CompetitorRoute[gl.MakeRouteIdx, start_num + i].schedule;
                    }                    
                }

                if (gl.CompanyIndex == 0 && !gl.IsNewRoute && gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs == 2)
                {
                    int cs_company = int.Parse(values[idx++]);

                    if (cs_company >= 0)
                    {                        
                        gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule = cs_company;
                        for (int j = 0; j < 3; j++)
                        {
                            gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[j] = int.Parse(values[idx++]);
                        }
                        
                        if(start_num == 1)
                        {
                            gl.CompetitorRoute[gl.MakeRouteIdx, 0].schedule = gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
                            for (int j = 0; j < 3; j++)
                            {
                                gl.CompetitorRoute[gl.MakeRouteIdx, 0].fare[j] = gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[j];
                            }
                        }
                        
                    }
                }

                if (!gl.IsNewRoute && gl.Route[gl.CompanyIndex, gl.SelectedRoute].cs == 2)
                {
                    org_comp_num -= gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
                }
                
                int route_city0 = gl.IsNewRoute ? gl.CityForRoute[0] : gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0];
                int route_city1 = gl.IsNewRoute ? gl.CityForRoute[1] : gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1];
                int own_schedule = gl.IsNewRoute ? 0 : gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;

                gl.RouteSum[gl.CompanyIndex, route_city0, route_city1].company_num[gl.IsCargo] = gl.CompetitorRouteNum[gl.MakeRouteIdx];
                gl.RouteSum[gl.CompanyIndex, route_city1, route_city0].company_num[gl.IsCargo] = gl.CompetitorRouteNum[gl.MakeRouteIdx];
                gl.RouteSum[gl.CompanyIndex, route_city0, route_city1].schedule_num[gl.IsCargo] = org_comp_num;
                gl.RouteSum[gl.CompanyIndex, route_city1, route_city0].schedule_num[gl.IsCargo] = org_comp_num;

                gl.CompetitorRouteNum[gl.MakeRouteIdx] += start_num;

                gl.RouteSumOrg[route_city0, route_city1].company_num[gl.IsCargo] = gl.CompetitorRouteNum[gl.MakeRouteIdx];
                gl.RouteSumOrg[route_city1, route_city0].company_num[gl.IsCargo] = gl.CompetitorRouteNum[gl.MakeRouteIdx];
                gl.RouteSumOrg[route_city0, route_city1].schedule_num[gl.IsCargo] = org_comp_num + own_schedule;
                gl.RouteSumOrg[route_city1, route_city0].schedule_num[gl.IsCargo] = org_comp_num + own_schedule;

                
                Canvas root_canvas = this.transform.root.GetComponent<Canvas>();
                
                scrollView.Init(root_canvas, this, 18, gl.CompetitorRouteNum[gl.MakeRouteIdx], null);
            }
            else
            {
                showNetworkErrorMessage(content, false);
            }
        }
        else if (request_idx == (int)REQUEST.REQUEST_CODE_SHARE)
        {
            string[] values = System.Text.RegularExpressions.Regex.Split(content, "` ");

            if (values[values.Length - 1].Equals("request_code_share_ok"))
            {
                int idx = int.Parse(values[0]);

                if (gl.RouteNum[0] == 0)
                {
                    gl.Route[0, gl.RouteNum[0]].idx = 1;
                }
                else
                {
                    gl.Route[0, gl.RouteNum[0]].idx = gl.Route[0, gl.RouteNum[0] - 1].idx + 1;
                }

                // Route
                gl.Route[0, gl.RouteNum[0]].classify = gl.IsCargo;
                gl.Route[0, gl.RouteNum[0]].cs = 1;
                gl.Route[0, gl.RouteNum[0]].cs_user_idx = idx;
                gl.Route[0, gl.RouteNum[0]].city[0] = gl.CityForRoute[0];
                gl.Route[0, gl.RouteNum[0]].city[1] = gl.CityForRoute[1];
                gl.Route[0, gl.RouteNum[0]].airport[0] = gl.AirportForRoute[0];
                gl.Route[0, gl.RouteNum[0]].airport[1] = gl.AirportForRoute[1];
                for (int j = 0; j < 5; j++)
                {
                    gl.Route[0, gl.RouteNum[0]].plane_idx[j] = -1;
                }
                gl.Route[0, gl.RouteNum[0]].schedule = 0;
                gl.Route[0, gl.RouteNum[0]].fare[0] = 0;
                gl.Route[0, gl.RouteNum[0]].fare[1] = 0;
                gl.Route[0, gl.RouteNum[0]].fare[2] = 0;
                gl.Route[0, gl.RouteNum[0]].cabin_service_set = 0;
                gl.Route[0, gl.RouteNum[0]].service_satisfaction = 0;
                gl.Route[0, gl.RouteNum[0]].satisfaction = 0;
                gl.Route[0, gl.RouteNum[0]].start_turn = gl.TurnNum;
                gl.Route[0, gl.RouteNum[0]].favorite = 0;

                gl.Route[0, gl.RouteNum[0]].fare_income = 0;
                gl.Route[0, gl.RouteNum[0]].additional_income = 0;
                gl.Route[0, gl.RouteNum[0]].personal_exp = 0;
                gl.Route[0, gl.RouteNum[0]].depreciation_exp = 0;
                gl.Route[0, gl.RouteNum[0]].flight_exp = 0;
                gl.Route[0, gl.RouteNum[0]].slot_exp = 0;
                gl.Route[0, gl.RouteNum[0]].fuel_exp = 0;
                gl.Route[0, gl.RouteNum[0]].maintenance_exp = 0;

                for (int j = 0; j < 3; j++)
                {
                    gl.Route[0, gl.RouteNum[0]].occupancy_class[j] = 0;
                }
                for (int j = 0; j < 13; j++)
                {
                    gl.Route[0, gl.RouteNum[0]].occupancy[j] = 0;
                }
                for (int j = 0; j < 13; j++)
                {
                    gl.Route[0, gl.RouteNum[0]].passenger[j] = 0;
                }
                for (int j = 0; j < 13; j++)
                {
                    gl.Route[0, gl.RouteNum[0]].profit[j] = 0;
                }
                
                gl.RouteArrayIndex[0][gl.Route[0, gl.RouteNum[0]].idx] = gl.RouteNum[0];
                gl.RouteNum[0]++;

                gl.IsNewRoute = false;

                g.game_main_vc.updateValueText();

                showDelayMessageBox(1, 144, null, true);
            }
            else
            {
                showNetworkErrorMessage(content, true);
            }

        }
    }
}
