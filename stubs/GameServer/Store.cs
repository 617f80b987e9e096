// Stand-in for the game server (the real one is not here): the endpoints of the store, the turn-over, the game's end.
// The store's requests and replies use the separator "`§", so their fields arrive as one "` "-field and are split here.
// Its billing side issues signed purchases (IssuePurchase, for a test to hand to the billing stand-in in
// stubs/Unity/Android.cs) and verifies them once; nothing else is ever paid.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace GameServer
{
	public partial class World
	{
		/// <summary>Credits of each in-app item (the client's credit_num), and what each costs in dollars.</summary>
		public static readonly int[] ItemCredits = { 150, 330, 750, 2100, 4800 }, ItemDollars = { 3, 6, 12, 30, 60 };
		public const int LevelUpReward = 20000, CardCredit = 10, MaxCards = 4;

		public int CashPerCredit = 10000, MaxExchange = 100, Package = 0, InAppSum = 0;
		/// <summary>Credits exchanged in the turn ExchangeTurn.</summary>
		public int Exchanged = 0, ExchangeTurn = -1;

		readonly byte[] billingKey = RandomNumberGenerator.GetBytes(32);
		readonly HashSet<string> issuedPurchases = new HashSet<string>();
		readonly Dictionary<string, int> triedItem = new Dictionary<string, int>();
		int orders;

		/// <summary>Answers this area's endpoints; null for any other.</summary>
		string AnswerStore(string endpoint, string[] f)
		{
			string[] s = Regex.Split(string.Join("` ", f), "`§");
			switch (endpoint) {
			case "company/company_level_up.php":
				if (!Auth(f, 0))
					return "userinfo_mismatch";
				if (NextLevel() <= Level)
					return "no_level_up";
				Level = NextLevel();
				Cash += LevelUpReward;
				return "company_level_up_ok";
			case "in_app/get_cash_credit.php":
				if (!Auth(s, 0))
					return "userinfo_mismatch";
				return string.Join("`§", Cash, Credit, ExchangedNow, CashPerCredit, MaxExchange, 0, InAppSum, CompanyValue, Package, InAppSum, "get_cash_credit_ok");
			case "in_app/save_try_to_buy_android.php":
				if (s.Length != 2 || s[1] != UserId || !int.TryParse(s[0], out int item) || item < 0 || item >= ItemCredits.Length)
					return "save_try_to_buy_fail";
				triedItem[s[1]] = item;
				return "save_try_to_buy_ok";
			case "in_app/verify_receipt_android.php":
				return s.Length == 6 && Auth(s, 4) ? Verify(s[1], s[2]) : "userinfo_mismatch";
			case "in_app/exchange_credit.php":
				if (s.Length != 4 || !Auth(s, 2))
					return "userinfo_mismatch";
				int credits = int.Parse(s[1]);
				if (credits <= 0 || credits % 2 != 0 || credits > Credit)
					return "lack_of_credit";
				if (ExchangedNow + credits > MaxExchange)
					return "exceed_exchange";
				Exchanged = ExchangedNow + credits;
				ExchangeTurn = Turn;
				Credit -= credits;
				Cash += (long)credits * CashPerCredit;
				return "exchange_ok";
			case "airport/buy_promotion_card.php":
				if (s.Length != 3 || !Auth(s, 1))
					return "userinfo_mismatch";
				int cards = int.Parse(s[0]);
				if (cards <= 0 || PromotionCard + cards > MaxCards)
					return "exceed_card";
				if (cards * CardCredit > Credit)
					return "lack_of_credit";
				PromotionCard += cards;
				Credit -= cards * CardCredit;
				return "buy_promotion_card_ok";
			}
			return null;
		}

		int ExchangedNow { get { return ExchangeTurn == Turn ? Exchanged : 0; } }

		/// <summary>The level the company's value reaches, one step at a time, as the client's turn summary reckons it.</summary>
		int NextLevel()
		{
			long value = CompanyValue;
			if (value >= 8000000 && Level < 5 || value >= 4000000 && Level < 4 || value >= 2000000 && Level < 3 || value >= 1000000 && Level < 2)
				return Level + 1;
			return Level;
		}

		/// <summary>The billing side: a purchase of the item, as the store would sign it (signature, signed data).</summary>
		public (string Signature, string SignedData) IssuePurchase(int item)
		{
			string data = string.Format("{{\"orderId\":\"GPA.{0:D4}\",\"productId\":\"credit_{1}\",\"purchaseState\":0}}", ++orders, item);
			issuedPurchases.Add(data);
			return (Sign(data), data);
		}

		string Sign(string data)
		{
			using (var hmac = new HMACSHA256(billingKey))
				return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(data)));
		}

		/// <summary>"0" and the item's credits for an issued, unused purchase of the item last tried; else "1".</summary>
		string Verify(string signature, string data)
		{
			Match product = Regex.Match(data, "\"productId\":\"credit_(\\d)\"");
			if (!issuedPurchases.Contains(data) || signature != Sign(data) || !product.Success
				|| !triedItem.TryGetValue(UserId, out int item) || item != int.Parse(product.Groups[1].Value))
				return "1";
			issuedPurchases.Remove(data);
			triedItem.Remove(UserId);
			Credit += ItemCredits[item];
			InAppSum += ItemDollars[item];
			return "0";
		}
	}
}
