/*
 * Fetches the companies at the selected airport from the server, parses the reply into
 * airport_company and gives the count to scrollView. CompanyListUnit rows read entries by index
 * and call back SelectView or SelectMail. Viewing a company either shows a message box before turn
 * 120, or closes the list and reloads the main scene.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class CompanyList : NetworkObject
{
    public Text textTitle;
	public ScrollViewController scrollView;

    public class a_company
    {
        public string company_name;
        public string nick_name;
        public int owned_slot;
        public int used_slot;
    }

    public List<a_company> airport_company = new List<a_company>();

    enum REQUEST
	{
		GET_AIRPORT_USER,
	}


    protected override void Awake()
    {
        base.Awake();
        airport_company = new List<a_company>();
    }

	// Use this for initialization
	void Start ()
	{
        updateText();
		requestCompanyData();
	}
	
	public void updateText()
	{
		if( gl == null )
			return;

        var lang = new Lang("language", "companylist_" + gl.Language);
        textTitle.text = lang.getString("title");
    }

	/// <summary>
	/// Identity order 0..n-1, so rows appear in the order the server sent them.
	/// </summary>
	int[] GetOrder ()
	{
		int[] order = new int[airport_company.Count];
		for (int i=0; i<order.Length; i++)
			order[i] = i;
		return order;
	}
	
	public void SelectView (int unit_idx)
	{
		gl.PlaySound_ClickButton();
		
		// CompanyName[1] is set before the turn check, so it stays changed even when the close is
		// refused.
		gl.CompanyName[1] = airport_company[unit_idx].company_name;
		gl.OtherUser.is_mna_user = false;
		
		CloseCompanyListWithChangeCompany();
	}
	
	public void SelectMail (int unit_idx)
	{
		gl.PlaySound_ClickButton();
		string _mailto = airport_company[unit_idx].nick_name;
		
		GameObject _gameGC = Instantiate (Resources.Load<GameObject>("SubView/Message/SendMessageVC"));
		string[] msgInfo = {_mailto, "0"};
		_gameGC.SendMessage("SetMessageInfo", msgInfo);
	}
	
	void requestCompanyData () {
        // Fields are joined with a backtick followed by a space, the same separator used to split
        // the reply.
        string content = gl.SelectedCityforAirport + "` " + gl.SelectedAirportforAirport + "` " + gl.UserID + "` " + gl.Passwd;
		RequestToServer ("airport/get_airport_users.php", content, (int)REQUEST.GET_AIRPORT_USER, 1);
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		if( request_idx == (int)REQUEST.GET_AIRPORT_USER)
		{
			int retValue = 0;
			string[] spl = Regex.Split(content, "` ");
			
			// Success is marked only by the last token. The first token is the company count,
			// followed by four tokens per company: nickname, company name, owned slots and used
			// slots. Example: 2` a` A` 3` 1` b` B` 2` 0` get_airport_users_ok yields two entries.
			if( string.Compare(spl[spl.Length-1], "get_airport_users_ok") == 0)
			{
                // Cleared so that a repeated reply replaces the list instead of appending to it.
                airport_company.Clear();

                int total_user_num = int.Parse(spl[retValue++]);
                for (int i = 0; i < total_user_num; i++)
                {
                    a_company ac = new a_company();
                    ac.nick_name = spl[retValue++];
                    ac.company_name = spl[retValue++];
                    ac.owned_slot = int.Parse(spl[retValue++]);
                    ac.used_slot = int.Parse(spl[retValue++]);
                    airport_company.Add(ac);
                }

				scrollView.Init(transform.GetComponent<Canvas> (), this, 16, total_user_num, GetOrder ());
			}
			else
			{
				showNetworkErrorMessage( content, false );
			}
		}
	}

	void CloseCompanyListWithChangeCompany () {
		if(gl.TurnNum < 120)
		{
			showMessageBox(2, 228);
		}
		else
		{
			gl.IsAirportSubView = false;
			gl.IsAirportView = false;
			
			CloseCompanyList ();
			SceneLoader.LoadGameMainScene(true, SubviewType.CompanyList, SubviewType.None);
		}
	}
	
	public void CloseCompanyList ()
	{
		gl.PlaySound_ClosingPage();
		
		gl.IsAirportSubView = false;
		Destroy (gameObject);
	}
}
