/// <summary>
/// Number formatting for the screens: thousands separators, and the "$" and "K" marks for money
/// kept in thousands of dollars. For example currency(1234567) gives "1,234,567" and
/// currencyDollorK(1500) gives "$1,500K".
/// </summary>
public static class Currency
{
	public static string currency(long value)
	{
		return value.ToString("#,0");
	}

	public static string currencyL(long value)
	{
		return value.ToString("#,0");
	}

	public static string currencyDollorK(long value)
	{
		return "$" + currency(value) + "K";
	}

	public static string currencyLDollor(long value)
	{
		return "$" + currencyL(value);
	}
}
