/*
 * Drives the alliance screens of the logged-in client and checks the results on both sides: the
 * client's Global (g.gl) and the server's World. Each test first calls Start, which logs in,
 * snapshots the world's alliances, company memberships, credit, mails and routes, and returns an
 * undo that the finally block runs to destroy the alliance screens and restore that snapshot.
 * Steps wait for server answers with Until and Opened, which run engine frames until a condition
 * holds. Many waits first reset the field they wait on, so an earlier answer cannot meet them.
 * Tests that change what a login loads call LogInAgain to reload it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Alliances from the main screen: the list, founding, joining, running one, its notice and its board.</summary>
[Collection("game")]
public class AlliancesTests
{
	/// <summary>
	/// Shared by every test in the "game" collection, so world and client state carry over between
	/// tests and each test must undo what it changes.
	/// </summary>
	readonly GameFixture game;

	public AlliancesTests(GameFixture game) { this.game = game; }

	/// <summary>
	/// The server's world: the tests change it under lock (World) to set up cases, and read it back
	/// to check what a request did.
	/// </summary>
	World World => game.Server.World;

	/// <summary>
	/// Runs engine frames until done returns true, with a limit of 10, and fails the test with the
	/// given text if the limit passes first.
	/// </summary>
	static void Until(Func<bool> done, string what) => Assert.True(StandInEngine.RunUntil(done, 10), what);

	/// <summary>
	/// Waits for a live object of type T and returns it. The second Find is needed because the wait
	/// only tests for the object. If none appears, the test fails with "no" plus the type's name.
	/// </summary>
	static T Opened<T>() where T : Object
	{
		Until(() => GameFixture.Find<T>() != null, "no " + typeof(T).Name);
		return GameFixture.Find<T>();
	}

	/// <summary>The open message box's text, after checking it is the given message.</summary>
	static void ShowsMessage(int index)
	{
		Assert.Equal(g.gl.MessageContent[index], Opened<MessageMgr>().textMessage.text);
	}

	static void CloseMessage()
	{
		// The frame after closeMessage lets the close take effect, so that a following wait for a
		// message box is not met by this one.
		Opened<MessageMgr>().closeMessage();
		StandInEngine.Frame();
	}

	/// <summary>The result's notice, then the member detail, closed.</summary>
	static void CloseDetail()
	{
		CloseMessage();
		// Find is called without waiting; if no detail screen is open, Close throws
		// NullReferenceException here.
		GameFixture.Find<AllianceMemberDetailVC>().Close();
		StandInEngine.Frame();
	}

	/// <summary>Logs in, puts the player in alliance idx (negative: applying; 0: none) in the world and in Global,
	/// and answers the undo: the world's alliances, memberships and credit as they were, the screens closed.</summary>
	Action Start(int alliance_id, int master_id = 0)
	{
		// The snapshot is taken right after login and before any of this test's changes to the
		// world.
		game.LogIn();
		// Each alliance is copied into a new object with Copy, its posts into a new list, so edits
		// to World.Alliances during the test do not reach the snapshot.
		var alliances = World.Alliances.Select(Copy).ToList();
		// Keyed by company object. Companies added during a test are not keys and are removed by
		// the undo, and each kept company gets its old AllianceId back.
		var memberships = World.Companies.ToDictionary(c => c, c => c.AllianceId);
		int credit = World.Credit;
		var mails = World.Mails.ToList();
		// Only the list reference is kept. That undoes route changes made by replacing
		// World.Routes with a new list, as AddCodeShares and the counts test do.
		var routes = World.Routes;
		lock (World) {
			World.AllianceId = alliance_id;
			// A master_id above 0 makes that account master of alliance alliance_id. First throws
			// InvalidOperationException if no alliance has that Idx, so this needs an existing id.
			// Start(1, master_id: 1) makes the player master of alliance 1.
			if (master_id > 0)
				World.Alliances.First(a => a.Idx == alliance_id).MasterId = master_id;
		}
		// Set on the client as well, because Start does not log in again after changing the world,
		// and the client would otherwise keep the membership it read at login.
		g.gl.User.alliance_id = alliance_id;
		return () => {
			// Each screen is destroyed through its root object, so its parent goes too. The frame
			// after lets Unity finish the destruction, which it defers to the frame's end, before
			// the world is restored.
			foreach (Type t in new[] { typeof(MessageMgr), typeof(AllianceVC), typeof(AllianceStart), typeof(AllianceLogoSelect), typeof(AllianceJoin),
				typeof(AllianceNoticeVC), typeof(AllianceMemberDetailVC), typeof(AllianceBoardVC), typeof(AlliancePostVC), typeof(SendMessageVC) })
				foreach (Component c in Object.FindObjectsOfType(t).Cast<Component>())
					Object.Destroy(c.transform.root.gameObject);
			StandInEngine.Frame();
			lock (World) {
				World.Alliances = alliances;
				// Drops the companies added during the test, such as the nine filler companies of
				// the joining test.
				World.Companies.RemoveAll(c => !memberships.ContainsKey(c));
				foreach (Company c in World.Companies)
					c.AllianceId = memberships[c];
				// Whatever Start was given, the player is left in no alliance, and the client's
				// alliance id and credit are reset to match the world.
				World.AllianceId = 0;
				World.Credit = credit;
				World.Mails = mails;
				World.Routes = routes;
			}
			g.gl.User.alliance_id = 0;
			g.gl.Credit = credit;
		};
	}

	/// <summary>
	/// Copies the alliance's fields into a new object. Posts gets a new list, so posts added or
	/// deleted during a test leave the copy as it was, while the Post objects inside are the same
	/// ones.
	/// </summary>
	static Alliance Copy(Alliance a) => new Alliance { Idx = a.Idx, Logo = a.Logo, MasterId = a.MasterId, SubMasterId = a.SubMasterId, SubMasterAuth = a.SubMasterAuth,
		Language = a.Language, Option0 = a.Option0, OptionTurn = a.OptionTurn, Name = a.Name, Notice = a.Notice, Posts = a.Posts.ToList() };

	/// <summary>From the main screen to the alliance list, answered.</summary>
	static AllianceList OpenList()
	{
		// Cleared first, so the wait below is met only by the list answer this call requests and
		// not by one left from an earlier opening.
		g.gl.Alliance[0].master_company = null;
		g.game_main_vc.Alliance();
		AllianceList list = Opened<AllianceList>();
		Until(() => g.gl.Alliance[0].master_company != null, "the alliance list was not answered");
		return list;
	}

	/// <summary>From the main screen to the player's own alliance, its members answered.</summary>
	static AllianceManage OpenOwn()
	{
		// Zeroed first, so the wait below is met only by this opening's member answer.
		g.gl.AllianceMemberNum = 0;
		g.game_main_vc.Alliance();
		AllianceManage manage = Opened<AllianceManage>();
		Until(() => g.gl.AllianceMemberNum > 0, "the alliance was not answered");
		return manage;
	}

	/// <summary>A new login, which loads the alliance state from the world.</summary>
	void LogInAgain()
	{
		game.LogOut();
		game.LogIn();
	}

	/// <summary>Gives the player two code-shares with Red Crane Air: a row of its route (2) and a route shared out to it (4).</summary>
	void AddCodeShares()
	{
		// Appends two routes from city 0 to city 5, each with Idx 90 + cs: cs 2 gives route 92 and
		// cs 4 gives route 94. Both point at the partner's user 2 and its route 101.
		lock (World)
			World.Routes = World.Routes.Concat(new[] { 2, 4 }.Select(cs => new Route { Idx = 90 + cs, City0 = 0, City1 = 5, Cs = cs, CsUserIdx = 2, CsRouteIdx = 101,
				CsCompanyName = "Red Crane Air", Planes = new[] { -1, -1, -1, -1, -1 }, Fares = new int[3] })).ToList();
	}

	/// <summary>After the leaving: the row of the partner's route is gone, the shared route flies alone.</summary>
	void CodeSharesDropped()
	{
		// The partner's row (92) must be removed outright, while the route shared out (94) stays
		// but has both Cs and CsUserIdx reset to 0.
		Assert.DoesNotContain(World.Routes, r => r.Idx == 92);
		Assert.Equal((0, 0), (World.Routes.Find(r => r.Idx == 94).Cs, World.Routes.Find(r => r.Idx == 94).CsUserIdx));
	}

	/// <summary>
	/// Finds the position in the client's alliance array by exact name. First throws if no alliance
	/// has that name, so the test fails at the lookup.
	/// </summary>
	static int ArrayIdx(string name) => Enumerable.Range(0, g.gl.AllianceNum).First(i => g.gl.Alliance[i].name == name);

	/// <summary>
	/// Same lookup for a member row, by company name, within the first AllianceMemberNum rows.
	/// </summary>
	static int MemberIdx(string company) => Enumerable.Range(0, g.gl.AllianceMemberNum).First(i => g.gl.AllianceMember[i].company_name == company);

	[Fact]
	public void BrowseShowsTheListAnAlliancesMembersAndItsNotice()
	{
		// Start(0): the player is in no alliance for this test.
		Action undo = Start(0);
		int turn = g.gl.TurnNum;
		try {
			// At turn 119 the main screen answers with message 135 and opens no alliance view. The
			// turn is restored before the list is opened.
			g.gl.TurnNum = 119;
			g.game_main_vc.Alliance();
			ShowsMessage(135);
			Assert.Null(g.alliance_vc);
			CloseMessage();
			g.gl.TurnNum = turn;

			// Another account of the channel is master of a third alliance.
			lock (World) {
				// The extra account's one route has 6,200 passengers, which is what ranks its
				// alliance first below.
				World.Accounts.Add(new World { UserIdNum = 9, Nickname = "Newbie", CompanyName = "New Wings", AllianceId = 3,
					Routes = new List<Route> { new Route { Idx = 1, Passengers = 6200 } } });
				World.Alliances.Add(new Alliance { Idx = 3, Name = "Blue Union", Logo = 1, MasterId = 9, Notice = "" });
			}
			AllianceList list = OpenList();
			// Three alliances: the two already in the world plus the one just added.
			Assert.Equal(3, g.gl.AllianceNum);
			Assert.Equal("Red Crane Air", g.gl.Alliance[ArrayIdx("Sky Link")].master_company);
			Assert.Equal("New Wings", g.gl.Alliance[ArrayIdx("Blue Union")].master_company);
			Assert.Equal("3", list.textJoinableAllianceNum.text);
			// Ranked by passengers: 6,200 before Sky Link's 3,100.
			Assert.Equal(new[] { "Blue Union", "Sky Link", "Ocean Union" }, Enumerable.Range(0, 3).Select(i => g.gl.Alliance[i].name));

			// Zeroed so that the wait is met by the member answer of the selected alliance.
			g.gl.AllianceMemberNum = 0;
			list.SelectAllianceUnit(ArrayIdx("Sky Link"));
			// Three rows: the alliance's members plus one applicant, whose alliance_id of -1
			// stands for an application to alliance 1.
			Until(() => g.gl.AllianceMemberNum == 3, "the member list was not answered");
			Assert.Equal(-1, g.gl.AllianceMember[MemberIdx("Gold Wing Air")].alliance_id);
			// Math.Abs takes in applicants (-1) as well as members (1). Each row's login time must
			// equal the world's.
			foreach (Company c in World.Companies.Where(c => Math.Abs(c.AllianceId) == 1))
				Assert.Equal(c.LoginTime, g.gl.AllianceMember[MemberIdx(c.CompanyName)].login_time);
			AllianceMemberList members = Opened<AllianceMemberList>();
			// Opening the member list hides the alliance list rather than destroying it.
			Assert.False(list.gameObject.activeSelf);

			members.ShowNotice();
			Assert.Equal("Fly together, land together.", Opened<AllianceNoticeVC>().textNotice.text);
			// A player outside the alliance sees its notice but not the change button.
			Assert.False(GameFixture.Find<AllianceNoticeVC>().buttonChange.gameObject.activeSelf);
		} finally {
			g.gl.TurnNum = turn;
			// The extra account is removed here because the undo restores alliances and companies
			// but not accounts.
			lock (World)
				World.Accounts.RemoveAll(p => p.UserIdNum == 9);
			undo();
		}
	}

	[Fact]
	public void FoundingMakesThePlayerMasterOfANewAlliance()
	{
		Action undo = Start(0);
		try {
			// Read after Start so that the founding cost can be measured.
			int credit = g.gl.Credit;
			OpenList().StartAlliance();
			AllianceStart start = Opened<AllianceStart>();

			// Founding before a logo and a name are set is refused with message 150.
			start.Found();
			ShowsMessage(150);
			CloseMessage();

			start.SelectLogo();
			AllianceLogoSelect select = Opened<AllianceLogoSelect>();
			// One frame lets the logo screen build its buttons before the one named "7" is found
			// and clicked.
			StandInEngine.Frame();
			Object.FindObjectsOfType(typeof(Button)).Cast<Button>().First(b => b.name == "7").onClick.Invoke();
			select.Confirm();
			// A lower-case form of an existing alliance's name is refused with message 151, and no
			// alliance is added, so the name check ignores case.
			start.inputFieldName.text = "sky link";
			start.Found();
			Until(() => GameFixture.Find<MessageMgr>() != null, "a held name was not refused");
			ShowsMessage(151);
			CloseMessage();
			Assert.Equal(2, World.Alliances.Count);

			start.inputFieldName.text = "Blue Union";
			start.Found();
			// The client's alliance_id turning positive shows that the founding was answered.
			Until(() => g.gl.User.alliance_id > 0, "the founding was not answered");
			// Last is the founded alliance. Its Logo 7 comes from the button clicked, and MasterId
			// 1 is the player, as Start's master_id: 1 uses it elsewhere.
			Alliance founded = World.Alliances.Last();
			Assert.Equal(("Blue Union", 7, 1), (founded.Name, founded.Logo, founded.MasterId));
			Assert.Equal(founded.Idx, g.gl.User.alliance_id);
			// Founding costs 40 credit, both on the client and in the world.
			Assert.Equal(credit - 40, g.gl.Credit);
			Assert.Equal(credit - 40, World.Credit);
			Until(() => GameFixture.Find<AllianceManage>() != null && GameFixture.Find<AllianceManage>().IsMaster, "the new alliance is not shown");

			// A fresh login must load the same membership and master from the world.
			LogInAgain();
			Assert.Equal(founded.Idx, g.gl.User.alliance_id);
			Assert.Equal(1, g.gl.Alliance[ArrayIdx("Blue Union")].master_id);
		} finally {
			undo();
		}
	}

	[Fact]
	public void JoiningAppliesToAnAllianceThatIsNotFull()
	{
		Action undo = Start(0);
		try {
			int credit = g.gl.Credit;
			// Nine extra members of alliance 2 with user ids 50 to 58 make 10 members with the one
			// already there. The join is then refused with message 153.
			lock (World)
				for (int i = 0; i < 9; i++)
					World.Companies.Add(new Company { UserIdNum = 50 + i, UserId = "fill0000" + i, Nickname = "Fill" + i, CompanyName = "Fill Air " + i, AllianceId = 2 });
			AllianceList list = OpenList();
			list.SelectAllianceUnit(ArrayIdx("Ocean Union"));
			Until(() => g.gl.AllianceMemberNum == 10, "the member list was not answered");
			Opened<AllianceMemberList>().JoinAlliance();
			Opened<AllianceJoin>().Join();
			ShowsMessage(153);
			CloseMessage();
			GameFixture.Find<AllianceJoin>().Close();

			// Removing the fillers by UserIdNum >= 50 leaves alliance 2 with one member, and
			// selecting it again asks the server anew.
			lock (World)
				World.Companies.RemoveAll(c => c.UserIdNum >= 50);
			GameFixture.Find<AllianceMemberList>().ReturnToAllianceList();
			list.SelectAllianceUnit(ArrayIdx("Ocean Union"));
			Until(() => g.gl.AllianceMemberNum == 1, "the member list was not answered");
			Opened<AllianceMemberList>().JoinAlliance();
			Opened<AllianceJoin>().Join();
			// The join needs a yes. After it, the player's alliance_id becomes -2, an application
			// to alliance 2, and 20 credit is charged on both sides.
			GameFixture.PressYes();
			Until(() => g.gl.User.alliance_id == -2, "the join was not answered");
			Assert.Equal(-2, World.AllianceId);
			Assert.Equal(credit - 20, g.gl.Credit);
			Assert.Equal(credit - 20, World.Credit);
		} finally {
			undo();
		}
	}

	[Fact]
	public void TheMasterRunsTheAlliance()
	{
		// The player is made master of alliance 1, and the partner's code-shares are added before
		// the members are loaded.
		Action undo = Start(1, master_id: 1);
		try {
			AddCodeShares();
			AllianceManage manage = OpenOwn();
			// Four rows: the master, the other members and the applicant.
			Assert.Equal(4, g.gl.AllianceMemberNum);
			Assert.Equal(World.LoginTime, g.gl.AllianceMember[MemberIdx("Blue Sky Air")].login_time);
			Assert.True(manage.IsMaster);
			int a = manage.AllianceArrayIdx;

			// The first change needs a yes and sets Option0 to 1 in both the world and the client.
			// The second change, with no yes pressed, shows message 159.
			manage.ChangeAllowSameRoute();
			GameFixture.PressYes();
			Until(() => World.Alliances[0].Option0 == 1 && g.gl.Alliance[a].option[0] == 1, "the option was not changed");
			manage.ChangeAllowSameRoute();
			ShowsMessage(159);
			CloseMessage();

			manage.SelectLanguage(2);
			Until(() => World.Alliances[0].Language == 2 && g.gl.Alliance[a].language == 2, "the language was not changed");

			manage.selectMember(MemberIdx("Gold Wing Air"));
			// Approving turns the applicant's -1 into 1 on the client and in the world, where the
			// applicant is the company with UserIdNum 4.
			Opened<AllianceMemberDetailVC>().Approve();
			GameFixture.PressYes();
			Until(() => g.gl.AllianceMember[MemberIdx("Gold Wing Air")].alliance_id == 1, "the applicant was not approved");
			Assert.Equal(1, World.Companies.First(c => c.UserIdNum == 4).AllianceId);
			CloseDetail();

			manage.selectMember(MemberIdx("Green Leaf Air"));
			AllianceMemberDetailVC detail = Opened<AllianceMemberDetailVC>();
			// Choosing position 1 for this member and confirming sets the alliance's sub-master id
			// to 0 on both sides.
			detail.ShowMemberPositionMenu();
			detail.ChangeMemberPosition(1);
			detail.Confirm();
			Until(() => g.gl.Alliance[a].sub_master_id == 0, "the position was not changed");
			Assert.Equal(0, World.Alliances[0].SubMasterId);

			manage.selectMember(MemberIdx("Red Crane Air"));
			// After a yes, a ban removes the row, clears the company's AllianceId and drops the
			// code-shares shared with it.
			Opened<AllianceMemberDetailVC>().Ban();
			GameFixture.PressYes();
			Until(() => g.gl.AllianceMemberNum == 3, "the member was not banned");
			Assert.Equal(0, World.Companies[0].AllianceId);
			CodeSharesDropped();
			CloseDetail();

			manage.ShowNotice();
			AllianceNoticeVC notice = Opened<AllianceNoticeVC>();
			notice.inputFieldNotice.text = "Meet at Incheon.";
			notice.Change();
			// The wait ends once the client's copy of the notice changes; the world and the manage
			// screen's text are then checked too.
			Until(() => g.gl.Alliance[a].notice == "Meet at Incheon.", "the notice was not changed");
			Assert.Equal("Meet at Incheon.", World.Alliances[0].Notice);
			Assert.StartsWith("Meet at I", manage.textNotice.text);
			notice.Close();

			// The form is addressed to the member's nickname. After sending, message 52 is shown,
			// and the world holds a type 1 mail from the player's nickname.
			manage.mailToMember(MemberIdx("Green Leaf Air"));
			SendMessageVC mail = Opened<SendMessageVC>();
			Assert.Equal("Leaf", mail.textReceiver.text);
			mail.inputContent.text = "Slots at Haneda?";
			mail.Send();
			Until(() => GameFixture.Find<MessageMgr>() != null, "the mail was not answered");
			ShowsMessage(52);
			CloseMessage();
			Assert.Contains(World.Mails, m => (m.To, m.From, m.Type, m.Text) == ("Leaf", "Tester", 1, "Slots at Haneda?"));

			// The member's company in the rival view, the alliance screen closed; the map goes to it and back.
			manage.viewOtherCompany(MemberIdx("Green Leaf Air"));
			// The member's company loads into slot 1 of the client arrays (UserIDNum[1] becomes
			// 3), with message 70, and the alliance view is closed.
			Until(() => g.gl.UserIDNum[1] == 3 && GameFixture.Find<MessageMgr>() != null, "the member's company was not loaded");
			ShowsMessage(70);
			CloseMessage();
			Assert.Equal("Green Leaf Air", g.gl.CompanyName[1]);
			Assert.Null(g.alliance_vc);
			// Each ChangeCompany call toggles CompanyIndex between the player (0) and the loaded
			// company (1).
			g.game_main_vc.ChangeCompany();
			Assert.Equal(1, g.gl.CompanyIndex);
			g.game_main_vc.ChangeCompany();
			Assert.Equal(0, g.gl.CompanyIndex);
		} finally {
			// The company switch shown by the rival view is hidden again before the undo.
			g.game_main_vc.showCompanyChange(false);
			undo();
		}
	}

	/// <summary>An approval counts the new member; a ban leaves a scheduled code-share with another member counted.</summary>
	[Fact]
	public void TheMastersApprovalAndBanKeepTheCounts()
	{
		Action undo = Start(1, master_id: 1);
		try {
			// Route 96 is a scheduled code-share shared out to the member with user id 3, on the
			// same city pair, 0 to 5, whose company count is read below.
			lock (World)
				World.Routes = World.Routes.Append(new Route { Idx = 96, City0 = 0, City1 = 5, Cs = 4, CsUserIdx = 3, CsRouteIdx = 103, Schedule = 7,
					CsCompanyName = "Green Leaf Air", Planes = new[] { -1, -1, -1, -1, -1 }, Fares = new int[3] }).ToList();
			// Logs in again so that the client loads route 96 into its counts.
			LogInAgain();
			// The number of companies the client counts on the pair 0 to 5, read before any
			// change.
			int companies = g.gl.RouteSumOrg[0, 5].company_num[0];
			AllianceManage manage = OpenOwn();
			int a = manage.AllianceArrayIdx, members = g.gl.Alliance[a].member_num;

			manage.selectMember(MemberIdx("Gold Wing Air"));
			Opened<AllianceMemberDetailVC>().Approve();
			GameFixture.PressYes();
			Until(() => g.gl.AllianceMember[MemberIdx("Gold Wing Air")].alliance_id == 1, "the applicant was not approved");
			Assert.Equal(members + 1, g.gl.Alliance[a].member_num);
			CloseDetail();

			manage.selectMember(MemberIdx("Red Crane Air"));
			Opened<AllianceMemberDetailVC>().Ban();
			GameFixture.PressYes();
			Until(() => g.gl.AllianceMemberNum == 3, "the member was not banned");
			Assert.Equal(members, g.gl.Alliance[a].member_num);
			Assert.Equal(companies, g.gl.RouteSumOrg[0, 5].company_num[0]);
			CloseDetail();
		} finally {
			undo();
			// The second login reloads the client from the restored world, since the login above
			// loaded route 96.
			LogInAgain();
		}
	}

	[Fact]
	public void SkyLinksMasterOnASecondDeviceApprovesThePlayerAndClearsTheBoard()
	{
		// Start(-1): the player has applied to alliance 1. Its login details are kept so the test
		// can come back to it.
		Action undo = Start(-1);
		string id = World.UserId, pw = World.Password;
		try {
			// Red Crane Air's owner logs in (the second account) as Sky Link's master.
			game.LogInAs("rival00002", "secret0002");
			// The second account's login time, which the first device must later show for that
			// member.
			long login = World.LoginTime;
			AllianceManage manage = OpenOwn();
			Assert.True(manage.IsMaster);
			// On the master's device the player appears as an applicant, with alliance_id -1.
			Assert.Equal(-1, g.gl.AllianceMember[MemberIdx("Blue Sky Air")].alliance_id);
			manage.selectMember(MemberIdx("Blue Sky Air"));
			Opened<AllianceMemberDetailVC>().Approve();
			GameFixture.PressYes();
			Until(() => g.gl.AllianceMember[MemberIdx("Blue Sky Air")].alliance_id == 1, "the application was not approved");
			CloseDetail();

			manage.ShowBoard();
			AllianceBoardVC board = Opened<AllianceBoardVC>();
			Until(() => board.post_list != null && board.post_list.Count == 2, "the board was not answered");
			// Post 1 of the two is read, then deleted after a yes, and one post remains in the
			// world.
			board.SelectPost(1);
			Assert.Equal("Welcome to Sky Link.", Opened<AlliancePostVC>().textContent.text);
			GameFixture.Find<AlliancePostVC>().Close();
			StandInEngine.Frame();
			board.DeletePost(1);
			GameFixture.PressYes();
			Until(() => board.post_list.Count == 1, "the post was not deleted");
			Assert.Single(World.Alliances[0].Posts);

			// The first device again: the player is a member, and Red Crane Air shows its owner's login.
			game.LogInAs(id, pw);
			// The first device's new login reads the approval from the world.
			Assert.Equal(1, g.gl.User.alliance_id);
			OpenOwn();
			Assert.Equal(login, g.gl.AllianceMember[MemberIdx("Red Crane Air")].login_time);
		} finally {
			// Logs back in as the player only if a failure left the second account logged in.
			if (World.UserId != id)
				game.LogInAs(id, pw);
			undo();
		}
	}

	[Fact]
	public void AMasterAloneDisbandsTheAlliance()
	{
		Action undo = Start(0);
		try {
			lock (World) {
				// Alliance 3 has the player as master and no other member; its Idx follows the two
				// alliances already there.
				World.Alliances.Add(new Alliance { Idx = 3, Name = "Solo Wings", Logo = 9, MasterId = 1, Notice = "" });
				World.AllianceId = 3;
			}
			// Logs in again so that the client loads alliance 3 and the player's membership.
			LogInAgain();
			int credit = g.gl.Credit;
			AllianceManage manage = OpenOwn();
			Assert.True(manage.IsMaster && manage.buttonWithdraw.enabled);
			manage.Withdraw();
			GameFixture.PressYes();
			Until(() => g.gl.User.alliance_id == 0, "the alliance was not disbanded");
			// Disbanding gives back 40 credit, the amount founding costs, and removes alliance 3
			// from the world.
			Assert.Equal(credit + 40, g.gl.Credit);
			Assert.Equal(credit + 40, World.Credit);
			Assert.DoesNotContain(World.Alliances, x => x.Idx == 3);

			LogInAgain();
			Assert.Equal(0, g.gl.User.alliance_id);
			// Two alliances are left after a fresh login.
			Assert.Equal(2, g.gl.AllianceNum);
		} finally {
			undo();
		}
	}

	[Fact]
	public void AMemberWithdrawsWithTheDepositBack()
	{
		// Start(1) without master_id: the player is an ordinary member of alliance 1.
		Action undo = Start(1);
		try {
			AddCodeShares();
			LogInAgain();
			// The credit and the route count before leaving, to measure the refund and the loss of
			// the partner's row.
			int credit = g.gl.Credit, routes = g.gl.RouteNum[0];
			AllianceManage manage = OpenOwn();
			Assert.False(manage.IsMaster);
			manage.Withdraw();
			GameFixture.PressYes();
			Until(() => g.gl.User.alliance_id == 0, "the withdrawal was not answered");
			Assert.Equal(0, World.AllianceId);
			// A member's withdrawal gives back 20 credit, the amount joining costs.
			Assert.Equal(credit + 20, g.gl.Credit);
			Assert.Equal(credit + 20, World.Credit);
			// One route fewer: row 92 is gone, while route 94 stays with its code-share cleared.
			Assert.Equal(routes - 1, g.gl.RouteNum[0]);
			CodeSharesDropped();

			// A new login brings back neither.
			LogInAgain();
			Assert.Equal(routes - 1, g.gl.RouteNum[0]);
			// getRouteArrayIndex maps route 94 to its client row, whose cs must still be 0 after
			// the login.
			Assert.Equal(0, g.gl.Route[0, g.gl.getRouteArrayIndex(94)].cs);
		} finally {
			undo();
			LogInAgain();
		}
	}

	[Fact]
	public void TheBoardIsReadWrittenAndCleared()
	{
		Action undo = Start(1, master_id: 1);
		try {
			// Other members' posts not yet read: the new-post mark.
			LogInAgain();
			Assert.True(g.gl.IsNewAlliancePost);
			OpenOwn().ShowBoard();
			AllianceBoardVC board = Opened<AllianceBoardVC>();
			Until(() => board.post_list != null && board.post_list.Count == 2, "the board was not answered");

			board.SelectPost(0);
			// Post 0 is the first entry of the board's list.
			Assert.Equal("Who flies to Beijing?", Opened<AlliancePostVC>().textContent.text);
			GameFixture.Find<AlliancePostVC>().Close();
			StandInEngine.Frame();

			board.Write();
			AlliancePostVC post = Opened<AlliancePostVC>();
			// Posting with no content is refused with message 155 and adds nothing to the world.
			post.Post();
			ShowsMessage(155);
			CloseMessage();
			Assert.Equal(2, World.Alliances[0].Posts.Count);
			post.inputFieldContent.text = "Slots at Haneda to share.";
			post.Post();
			// The write sends the post and asks for the board again. The new post comes first in
			// the list, under the player's company.
			Until(() => board.post_list.Count == 3, "the post was not written or the board not asked again");
			Assert.Equal(("Slots at Haneda to share.", "Blue Sky Air"), (board.post_list[0].content, board.post_list[0].company_name));
			Assert.Equal(3, World.Alliances[0].Posts.Count);

			// Deleting row 0, the player's own post, leaves no post with UserIdx 1.
			board.DeletePost(0);
			GameFixture.PressYes();
			Until(() => board.post_list.Count == 2, "the post was not deleted");
			Assert.DoesNotContain(World.Alliances[0].Posts, p => p.UserIdx == 1);

			// The check-all toggle is switched on before CheckAll, then the checked posts are
			// deleted after a yes.
			board.toggleCheckAll.isOn = true;
			board.CheckAll();
			board.DeleteCheckedPost();
			GameFixture.PressYes();
			Until(() => board.post_list.Count == 0, "the checked posts were not deleted");
			Assert.Empty(World.Alliances[0].Posts);

			// Read since: no mark; another member's new post: the mark.
			LogInAgain();
			Assert.False(g.gl.IsNewAlliancePost);
			// A post by user 3, added straight to the world, counts as unread at the next login.
			lock (World)
				World.Alliances[0].Posts.Add(new Post { Idx = 20, PostId = 1, UserIdx = 3, CompanyName = "Green Leaf Air", Content = "Beijing slots?", Date = 202612101200 });
			LogInAgain();
			Assert.True(g.gl.IsNewAlliancePost);
		} finally {
			// The undo restores the posts from the snapshot, and the login after it reloads them
			// into the client.
			undo();
			LogInAgain();
		}
	}
}
