using System.Collections.Generic;
using System.Linq;

namespace CashCalC_Plus
{
	/// <summary>
	/// Maps an upper-case country name to the culture code used for that country.
	/// </summary>
	sealed class CountryDetails
	{
		Dictionary<string, string> CountryCulture;

		public CountryDetails()
		{
			// Keys are exact, upper-case display names, so a lookup must use the same spelling and
			// case as returned by getCountryList. Adding a duplicate key makes this initializer
			// throw when the object is built.
			CountryCulture = new Dictionary<string, string>
			{
				{ "AUSTRALIA", "en-AU" }, { "AUSTRIA", "de-AT" }, { "BELGIUM", "nl-BE" },
				{ "CANADA", "en-CA" }, { "CHINA", "zh-CN" },  { "CYPRUS", "el-CY" },
				{ "DENMARK", "da-DK" }, { "FINLAND", "fi-FI" }, { "FRANCE", "fr-FR" },
				{ "GERMANY", "de-DE" }, { "GREECE", "el-GR" }, {"HONG KONG", "zh-HK"},
				{ "INDIA", "en-IN" }, { "INDONESIA", "id-ID" }, {"IRELAND", "en-IE"},
				{ "ISRAEL", "he-IL" },{ "ITALY", "it-IT" },{ "JAPAN", "ja-JP" },
				{"KENYA","sw-KE" }, {"KYRGYZSTAN","ky-KG" }, {"KOREA","ko-KR" },
				{"KUWAIT", "ar-KW" },{"KAZAKHSTAN","kk-KZ" }, {"LATVIA","lv-LV" },
				{"LESSOTHO","st-LS" }, {"LITHUANIA","lt-LT" }, {"LUXEMBOURG","fr-LU" },
				{"MALTA","mt-MT" }, {"MALAYSIA", "ms-MY" }, {"MONGOLIA","mn-MN" },
				{"MOROCCO","ar-MA" }, {"MEXICO","es-MX" }, {"NAMIBIA","kj-NA" },
				{"NETHERLAND","nl-NL" }, {"NEPAL","ne-NP" }, {"NEW ZEALAND","en-NZ" },
				{"NORWAY","no-NO" }, {"OMAN","ar-OM" }, {"PAKISTAN","ur-PK" },
				{"PHILIPPINES","en-PH" }, {"PORTUGAL","pt-PT" }, {"POLAND","pl-PL" },
				{"QATAR","ar-QA" }, {"ROMANIA","ro-RO" }, {"RUSSIA","ru-RU" },
				{"SAUDI ARABIA","ar-SA" }, {"SINGAPORE","en-SG" },{"SOUTH AFRICA","en-ZA" },
				{"SCOTLAND","gd-GB" },{"SRI LANKA", "si-LK" }, {"SWEDEN","sv-SE" },
				{"SWISS","de-CH" },{"SUDAN","aqd-SD" }, {"SPAIN","es-ES" },
				{"TAIWAN","zh-TW" }, {"TAJIKISTAN","tg-TJ" }, {"TANZANIA","sw-TZ" },
				{"THAILAND","th-TH" }, {"TURKISH","tr-TR" }, {"TURKMENISTAN","tk-TM" },
				{"UGANDA","en-UG" },{"UAE","ar-AE" }, {"UK","en-GB" },
				{"UKRAINE","uk-UA" }, {"USA","en-US" }, {"UZBEKISTAN","uz-UZ" },
				{"VIETNAM","vi-VN" },{"ZAMBIA","bem-ZM" },{"ZIMBABWE","sn-ZW" },
				{"CROATIA","hr-HR" }, {"ESTONIA","et-EE" }, {"VATICAN","it-VA" },
				{"VENEZUELA","es-VE" }, {"SAN MARINO","rsm-Latn-SM" }
			};
		}

		public string[] getCountryList()
		{
			// Returns a new array each call, so callers may change it without affecting the map.
			return CountryCulture.Keys.ToArray();
		}

		/// <summary>
		/// The lookup is case-sensitive. An unknown or null name is caught and gives an empty
		/// string rather than an exception, so callers must treat "" as "no culture".
		/// </summary>
		public string getCountryCulture(string CountryName)
		{
			try
			{
				return CountryCulture[CountryName];
			}
			catch { return ""; }
		}
	}
}
