// Stand-in for the game server (the real one is not here): the endpoints of planes: orders and deliveries, the used market, sales, lease returns, upgrades, renovation, auto-replace.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	/// <summary>A plane's order and market state: OrderStatus 1 ordered (until DeliveryTime), 0 flying, below 0 listed for SellPrice.</summary>
	public partial class Plane
	{
		public int OrderStatus, Engine, Coating, SellPrice, RenovatedTurn;
		public long DeliveryTime;
		public int[] Classify = new int[3];
		/// <summary>On the market: the seller's UserIdNum. On order: what the order took, given back by a cancel.</summary>
		public int Seller, PaidCredit;
		public long PaidCash;
	}

	public partial class World
	{
		public bool AutoChange;
		public int AutoChangePreviousLife = 120, AutoChangeNewLife = 2200, AutoChangeNewSize = 0;
		public int OrderPlaneMax = 1;

		/// <summary>Planes other companies have put on the used market (Seller is the company's UserIdNum); each satisfaction is what CabinSatisfaction gives its cabin at the start turn.</summary>
		public List<Plane> Market = new List<Plane> {
			new Plane { Seller = 2, Idx = 102, Model = 0, OrderStatus = -12, Value = 60000, LifetimeLeft = 900, Satisfaction = 196, Speed = 0.785f, FlightRange = 5765, FuelEfficiency = 42.0f, Seats = new[] { 162, 0, 0 }, Pitch = new[] { 30, 0, 0 }, Route = -1, SellPrice = 45000 },
			new Plane { Seller = 2, Idx = 103, Model = 2, OrderStatus = -12, Value = 210000, LifetimeLeft = 1500, Satisfaction = 367, Engine = 1, Speed = 0.84f, FlightRange = 15015, FuelEfficiency = 40.7f, Seats = new[] { 300, 42, 8 }, Pitch = new[] { 32, 60, 80 }, Route = -1, SellPrice = 170000 },
		};

		/// <summary>Every listing of the market: the other companies' and the player's own listed planes.</summary>
		IEnumerable<Plane> Listings()
		{
			return Market.Concat(Planes.Where(p => p.OrderStatus < 0));
		}

		/// <summary>Orders whose delivery time has come start flying; so does a bought used plane (no delivery time) at the next load.</summary>
		void DeliverDue()
		{
			foreach (Plane p in Planes.Where(p => p.OrderStatus > 0 && p.DeliveryTime <= Now)) {
				p.OrderStatus = 0;
				p.DeliveryTime = 0;
			}
		}

		/// <summary>The idx the client gives a new plane: one more than the last plane's, 1 for an empty fleet.</summary>
		int NextPlaneIdx()
		{
			return Planes.Count == 0 ? 1 : Planes[Planes.Count - 1].Idx + 1;
		}

		Plane OwnPlane(string idx)
		{
			return Planes.Find(p => p.Idx == int.Parse(idx));
		}

		/// <summary>Credits a model's upgrades cost per unit: 1 up to 50,000 K$ of price, then 2, 3, and 4 above 200,000.</summary>
		int CreditWeight(int model)
		{
			int price = Models.First(m => m.Idx == model).Price;
			return price <= 50000 ? 1 : price <= 100000 ? 2 : price <= 200000 ? 3 : 4;
		}

		/// <summary>Engine 1 (fuel) adds 10 % range and efficiency, 2 (power) 10 % speed, 3 both; the coating another 10 % range and efficiency.</summary>
		void Refit(Plane p)
		{
			Model m = Models.First(x => x.Idx == p.Model);
			bool fuel = p.Engine == 1 || p.Engine == 3, power = p.Engine >= 2;
			int rangeUp = (fuel ? 1 : 0) + p.Coating;
			p.FlightRange = m.FlightRange + rangeUp * (int)(m.FlightRange * 0.1f);
			p.FuelEfficiency = m.FuelEfficiency + rangeUp * m.FuelEfficiency * 0.1f;
			p.Speed = power ? m.Speed * 1.1f : m.Speed;
		}

		/// <summary>Answers this area's endpoints; null for any other. Every body ends with uid and password.</summary>
		string AnswerPlanes(string endpoint, string[] f)
		{
			if (!endpoint.StartsWith("plane/"))
				return null;
			if (!Auth(f, f.Length - 2))
				return "userinfo_mismatch";
			switch (endpoint) {
			case "plane/order_done.php":
				DeliverDue();
				return "order_done_ok";
			case "plane/order_plane.php":
				return OrderPlanes(f);
			case "plane/cancel_plane_order.php": {
				List<Plane> order = Planes.FindAll(p => p.OrderStatus > 0 && p.DeliveryTime == long.Parse(f[0]));
				Cash += order.Sum(p => p.PaidCash);
				Credit += order.Sum(p => p.PaidCredit);
				Planes.RemoveAll(order.Contains);
				return Reply(Cash, Credit, "cancel_plane_order_ok");
			}
			case "plane/order_change_express.php": {
				List<Plane> order = Planes.FindAll(p => p.OrderStatus > 0 && p.DeliveryTime == long.Parse(f[1]));
				int credit = order.Sum(p => Models.First(m => m.Idx == p.Model).Price) / 100000 + 1;
				if (order.Count == 0 || Credit < credit)
					return "lack_of_credit";
				Credit -= credit;
				// Due at once: the client's countdown of one second then asks for the delivery.
				order.ForEach(p => p.DeliveryTime = Now);
				return "order_change_express_ok";
			}
			case "plane/expand_order_slot.php":
				if (Credit < 100 || OrderPlaneMax >= 2)
					return "lack_of_credit";
				Credit -= 100;
				OrderPlaneMax++;
				return "expand_order_slot_ok";
			case "plane/get_used_plane_list.php": {
				var r = new List<object>();
				List<Plane> listed = Listings().Take(100).ToList();
				r.Add(listed.Count);
				foreach (Plane p in listed) {
					int seller = p.Seller > 0 ? p.Seller : UserIdNum;
					string company = seller == UserIdNum ? CompanyName : Companies.First(c => c.UserIdNum == seller).CompanyName;
					r.AddRange(new object[] { seller, company, p.Idx, p.Model, p.Value, p.LifetimeLeft, p.Satisfaction, p.Engine, p.Coating,
						p.Speed, p.FlightRange, p.FuelEfficiency, p.Seats[0], p.Seats[1], p.Seats[2], p.SellPrice });
				}
				r.Add("used_plane_list_ok");
				return Reply(r.ToArray());
			}
			case "plane/buy_used_plane.php": {
				Plane p = Market.Find(x => x.Seller == int.Parse(f[1]) && x.Idx == int.Parse(f[2]));
				if (p == null)
					return "sold_already";
				if (Cash < p.SellPrice)
					return "lack_of_cash";
				Market.Remove(p);
				Cash -= p.SellPrice;
				Company seller = Companies.Find(c => c.UserIdNum == p.Seller);
				if (seller != null)
					seller.Cash += p.SellPrice;
				// Handed over as the client shows it: ordered (it flies from the next delivery check), no route and a plain cabin.
				p.Idx = NextPlaneIdx();
				p.Seller = 0;
				p.OrderStatus = 1;
				p.SellPrice = 0;
				p.Route = -1;
				p.Pitch = new int[3];
				p.Classify = new int[3];
				Planes.Add(p);
				return "buy_used_plane_ok";
			}
			case "plane/sell_plane.php": {
				Plane p = OwnPlane(f[1]);
				if (p == null)
					return "no_plane";
				List<Plane> sold = f[2] == "1"
					? Planes.FindAll(x => x.LifetimeLeft <= p.LifetimeLeft && x.Route == -1 && x.Value > 0 && x.OrderStatus == 0)
					: new List<Plane> { p };
				Cash += (long)(sold.Sum(x => (long)x.Value) * 0.6f);
				Planes.RemoveAll(sold.Contains);
				return "sell_plane_ok";
			}
			case "plane/register_used_plane_1.php": {
				Plane p = OwnPlane(f[0]);
				if (p == null || p.OrderStatus != 0)
					return "no_plane";
				p.OrderStatus = -12;
				p.SellPrice = int.Parse(f[1]);
				return "register_used_plane_ok";
			}
			case "plane/withdraw_used_plane.php": {
				// A listed plane that is no longer in the fleet was bought by another company.
				Plane p = OwnPlane(f[0]);
				if (p == null || p.OrderStatus >= 0)
					return "sold_already";
				p.OrderStatus = 0;
				p.SellPrice = 0;
				return "withdraw_used_plane_ok";
			}
			case "plane/upgrade_plane.php": {
				Plane p = OwnPlane(f[1]);
				int engine = int.Parse(f[2]), coating = int.Parse(f[3]);
				if (p == null)
					return "no_plane";
				Func<int, int, int> units = (e, c) => (e == 3 ? 2 : e > 0 ? 1 : 0) + c;
				int credit = (units(engine, coating) - units(p.Engine, p.Coating)) * CreditWeight(p.Model);
				if (credit <= 0 || Credit < credit)
					return "lack_of_credit";
				Credit -= credit;
				p.Engine = engine;
				p.Coating = coating;
				Refit(p);
				return "upgrade_ok";
			}
			case "plane/renovate_plane.php":
				return Renovate(f);
			case "plane/renovate_plane_multi_1.php": {
				int model = int.Parse(f[1]), minSat = int.Parse(f[2]), maxSat = int.Parse(f[3]), minLife = int.Parse(f[4]), maxLife = int.Parse(f[5]);
				long price = long.Parse(f[6]);
				List<Plane> chosen = Planes.FindAll(p => (model < 0 || p.Model == model) && p.OrderStatus == 0 && p.Value > 0 && ClassNum(p.Model) > 0
					&& p.LifetimeLeft >= minLife && p.LifetimeLeft < maxLife + 10 && p.Satisfaction >= minSat && p.Satisfaction < maxSat + 10);
				if (chosen.Count == 0 || Cash < price)
					return "lack_of_cash";
				Cash -= price;
				foreach (Plane p in chosen) {
					(int satisfaction, int cost) = CabinSatisfaction(p);
					p.Satisfaction = satisfaction;
					p.Value += cost / 2;
					p.RenovatedTurn = Turn;
				}
				return "renovate_multi_ok";
			}
			case "plane/set_auto_change.php":
				AutoChange = f[0] == "1";
				AutoChangePreviousLife = int.Parse(f[1]);
				AutoChangeNewLife = int.Parse(f[2]);
				AutoChangeNewSize = int.Parse(f[3]);
				return "set_auto_change_ok";
			}
			return null;
		}

		/// <summary>
		/// rid, model, count, buying (1) or leasing (0), seats×3, pitch×3, seat classes×3, satisfaction, engine, coating,
		/// cash for the whole order, credit for the whole order, delivery time: the planes join the fleet as ordered,
		/// while the pending orders leave one of the company's order slots free.
		/// </summary>
		string OrderPlanes(string[] f)
		{
			int i = 1;
			int model = int.Parse(f[i++]), count = int.Parse(f[i++]);
			bool buying = f[i++] == "1";
			int[] seats = { int.Parse(f[i++]), int.Parse(f[i++]), int.Parse(f[i++]) };
			int[] pitch = { int.Parse(f[i++]), int.Parse(f[i++]), int.Parse(f[i++]) };
			int[] classify = { int.Parse(f[i++]), int.Parse(f[i++]), int.Parse(f[i++]) };
			int satisfaction = int.Parse(f[i++]);
			int engine = int.Parse(f[i++]), coating = int.Parse(f[i++]);
			long cash = long.Parse(f[i++]);
			int credit = int.Parse(f[i++]);
			long delivery = long.Parse(f[i++]);
			Model m = Models.Find(x => x.Idx == model);
			if (m == null || m.TimeProduction > Turn || m.TimeProdEnd <= Turn || count < 1)
				return "not_in_production";
			if (Cash < cash)
				return "lack_of_cash";
			if (Credit < credit)
				return "lack_of_credit";
			DeliverDue();
			if (Planes.Where(p => p.OrderStatus > 0 && p.DeliveryTime > 0).Select(p => p.DeliveryTime).Distinct().Count() >= OrderPlaneMax)
				return "lack_of_order_slot";
			Cash -= cash;
			Credit -= credit;
			for (int k = 0; k < count; k++) {
				var p = new Plane { Idx = NextPlaneIdx(), Model = model, OrderStatus = 1, Value = buying ? m.Price : 0, LifetimeLeft = 2200, Satisfaction = satisfaction,
					Seats = (int[])seats.Clone(), Pitch = (int[])pitch.Clone(), Classify = (int[])classify.Clone(), Route = -1,
					Engine = engine, Coating = coating, SellPrice = buying ? 0 : (int)(m.Price * 0.015f), DeliveryTime = delivery,
					PaidCash = cash / count, PaidCredit = credit / count };
				Refit(p);
				Planes.Add(p);
			}
			return "order_plane_ok";
		}

		/// <summary>A model's classes (0 for a cargo model), from Data/airplane as the client reads it.</summary>
		static int ClassNum(int model)
		{
			return int.Parse(DataRow("airplane", model)[10]);
		}

		/// <summary>
		/// A plane's satisfaction (tenths of a percent) and the cost of renewing its cabin, as the client's
		/// PlaneListDetail.CalcPlanePriceSatisfaction works them out from the model, the cabin and the lifetime left.
		/// </summary>
		(int, int) CabinSatisfaction(Plane p)
		{
			Model m = Models.First(x => x.Idx == p.Model);
			int classes = ClassNum(p.Model), price = 0;
			float[] seatRatio = { 1.0f, 2.5f, 5.0f };
			int[] minPitch = { 28, 46, 62 }, seatPrice = { 2, 23, 110 };
			float[,] addOnPrice = { { 1.0f, 0.3f, 1.6f, 2.4f }, { 1.4f, 0.3f, 2.4f, 2.4f }, { 1.8f, 0.3f, 3.6f, 2.4f } };
			float pitchSatisfaction = 0;
			for (int c = 0; c < 3; c++) {
				float pitch = (float)p.Pitch[c] / minPitch[c];
				float ratio = classes == 1 ? (c == 0 ? 1.0f : 0.0f) : classes == 2 && c == 2 ? 0.0f : p.Seats[c] * seatRatio[c] * pitch / m.MaxPayload;
				pitchSatisfaction += (pitch - 1.2f) * 1000.0f * ratio;
				price += (int)(p.Seats[c] * seatPrice[c] * (p.Classify[c] % 8 * 0.4f + 1.0f));
				for (int o = 0; o < 4; o++)
					price += (int)(p.Seats[c] * (o == 3 ? p.Classify[c] / 64 : (p.Classify[c] % 64 >> 3 + o) & 1) * addOnPrice[c, o]);
			}
			float preference = m.Preference * 1000.0f / (Turn / 12.0f + 40.0f);
			float lifetime = Math.Clamp((p.LifetimeLeft + 240.0f) / 2400.0f, 0.85f, 1.0f);
			int cost = (int)(m.Price * 0.1f) - m.MaxPayload + price;
			return ((int)((preference + (pitchSatisfaction + 1f) + (float)price / m.Price * 5000.0f) * lifetime), p.LifetimeLeft > 1800 ? (int)(cost * 0.4f) : cost);
		}

		/// <summary>rid, count, the planes' idx joined by ",", seats×3, pitch×3, seat classes×3, satisfaction, price: a new cabin, each plane at its own lifetime's satisfaction.</summary>
		string Renovate(string[] f)
		{
			List<int> ids = f[2].Split(',').Select(int.Parse).ToList();
			List<Plane> chosen = Planes.FindAll(p => ids.Contains(p.Idx) && p.OrderStatus == 0);
			long price = long.Parse(f[13]);
			if (chosen.Count != int.Parse(f[1]))
				return "no_plane";
			if (Cash < price)
				return "lack_of_cash";
			Cash -= price;
			foreach (Plane p in chosen) {
				for (int c = 0; c < 3; c++) {
					p.Seats[c] = int.Parse(f[3 + c]);
					p.Pitch[c] = int.Parse(f[6 + c]);
					p.Classify[c] = int.Parse(f[9 + c]);
				}
				p.Satisfaction = CabinSatisfaction(p).Item1;
				p.Value += (int)(price / chosen.Count / 2);
				p.RenovatedTurn = Turn;
			}
			return "renovate_plane_ok";
		}
	}
}
