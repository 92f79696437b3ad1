/*
 * Turns country data rows into CountryData records and answers country queries for the rest of the
 * game through static helpers over the shared Game.instance.g_CountryData dictionary, keyed by
 * country ID. The string-array constructor builds each record from a row. Most getters then look
 * up by ID and return 0, 0.0f or an empty string when the ID is absent. GetNationality and GetName
 * turn stored English text into display text through Translation. GetCountryIDFromCode and
 * getCountryDataFromCode scan the dictionary by code, and GetCupName builds competition titles
 * from a nationality string.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Globalization;

namespace cyberio
{
	public class CountryData {
		public string Code;
		public string Name;
		public string Nationality;
		public int Continent;
		public int Economy;
		public float Latitude;
		public float Longitude;
		public bool Popular;
		public int FlagID;
		public string HomeColour1;
		private static Dictionary<string, int> codeLookup;

		/// <summary>
		/// Strings start empty rather than null, unlike the row constructor's friendly branch.
		/// </summary>
		public CountryData()
		{
			Code = string.Empty;
			Name = string.Empty;
			Nationality = string.Empty;
			Continent = 0;
			Economy = 0;
			Latitude = 0.0f;
			Longitude = 0.0f;
			HomeColour1 = string.Empty;
			Popular = false;
			FlagID = 0;
		}

		/// <summary>
		/// Builds a country from a data row. The columns used are 0 ID, 1 name, 2 flag ID, 3
		/// nationality, 4 continent, 5 economy, 6 and 7 latitude and longitude, 14 home colour and
		/// 20 code. int.Parse and float.Parse throw on malformed cells, and the else branch needs
		/// at least 21 columns.
		/// </summary>
		public CountryData(string[] fields)
		{
			// A row whose first column is 1 gets the fixed "Friendly" labels and reads no other
			// column. Its Continent, Economy, coordinates and FlagID stay 0, Popular stays false,
			// and HomeColour1 stays null.
			if (int.Parse(fields[0]) == 1)
			{
				Code = "N/A";
				Name = "Friendly";
				Nationality = "Friendly";
			}
			else
			{
				Code = fields[20];
				Name = fields[1];
				Nationality = fields[3];
				Continent = int.Parse(fields[4]);
				Economy = int.Parse(fields[5]);
				// Coordinates are parsed with the invariant culture, so a '.' decimal separator
				// is read the same whatever the thread culture.
				Latitude = float.Parse(fields[6], CultureInfo.InvariantCulture);
				Longitude = float.Parse(fields[7], CultureInfo.InvariantCulture);
				HomeColour1 = fields[14];
				// Popular is set by exact, case-sensitive membership of column 20 in this fixed
				// list, so "eng", or "ENG" with a trailing space, gives false. The list is rebuilt
				// for every row.
				List<string> popularCodes = new List<string> { "ENG", "ESP", "ITA", "GER", "FRA", "NED", "POR", "RUS", "SCO", "TUR", "GRE", "BEL", "SUI", "AUT", "UKR", "ROM", "CRO", "POL", "CZE", "SCG", "DEN", "SWE", "NOR", "USA", "MEX", "BRA", "ARG", "COL", "CHI", "URU", "JPN", "KOR", "CHN", "AUS", "EGY" };

				if (popularCodes.IndexOf(fields[20]) != -1)
				{
					Popular = true;
				}
				else
				{
					Popular = false;
				}

				// A non-numeric flag cell does not throw. FlagID falls back to 0, for example for
				// an empty cell or a text cell.
				if (int.TryParse(fields[2], out FlagID) == false)
				{
					FlagID = 0;
				}
			}
		}

		// NATIONALITY
		public static string GetNationality(int id)
		{
			// The fallback text is built first. For an ID missing from g_CountryData it is
			// "UNKNOWN 42 ", with a trailing space and no nationality. For a known ID whose
			// nationality matches no case below, such as "Atlantean", it is "UNKNOWN 42
			// Atlantean".
			string Returned = "UNKNOWN " + id.ToString() + " " + (Game.instance.g_CountryData.ContainsKey(id) ? Game.instance.g_CountryData[id].Nationality : string.Empty);
			if (Game.instance.g_CountryData.ContainsKey(id))
			{
				// The stored English nationality is compared exactly, case and spaces included,
				// with the case labels. Each match replaces the fallback with the text for its
				// key. Each key is passed to Translation.GetText as written and need not match its
				// label: "English" uses "string-nat-England" and "Czech" uses
				// "string-nat-Czech-Republic".
				switch (Game.instance.g_CountryData[id].Nationality)
				{
					case "English": Returned = Translation.GetText("string-nat-England"); break;
					case "Irish": Returned = Translation.GetText("string-nat-Ireland"); break;
					case "Finnish": Returned = Translation.GetText("string-nat-Finland"); break;
					case "Senegal": Returned = Translation.GetText("string-nat-Senegal"); break;
					case "Spanish": Returned = Translation.GetText("string-nat-Spain"); break;
					case "Italian": Returned = Translation.GetText("string-nat-Italy"); break;
					case "German": Returned = Translation.GetText("string-nat-Germany"); break;
					case "French": Returned = Translation.GetText("string-nat-France"); break;
					case "Dutch": Returned = Translation.GetText("string-nat-Netherlands"); break;
					case "Portuguese": Returned = Translation.GetText("string-nat-Portugal"); break;
					case "Russian": Returned = Translation.GetText("string-nat-Russia"); break;
					case "Scottish": Returned = Translation.GetText("string-nat-Scotland"); break;
					case "Turkish": Returned = Translation.GetText("string-nat-Turkey"); break;
					case "Greek": Returned = Translation.GetText("string-nat-Greece"); break;
					case "Belgian": Returned = Translation.GetText("string-nat-Belgium"); break;
					case "Swiss": Returned = Translation.GetText("string-nat-Switzerland"); break;
					case "Austrian": Returned = Translation.GetText("string-nat-Austria"); break;
					case "Ukrainian": Returned = Translation.GetText("string-nat-Ukraine"); break;
					case "Romanian": Returned = Translation.GetText("string-nat-Romania"); break;
					case "Croatian": Returned = Translation.GetText("string-nat-Croatia"); break;
					case "Polish": Returned = Translation.GetText("string-nat-Poland"); break;
					case "Czech": Returned = Translation.GetText("string-nat-Czech-Republic"); break;
					case "Serbian": Returned = Translation.GetText("string-nat-Serbia"); break;
					case "Danish": Returned = Translation.GetText("string-nat-Denmark"); break;
					case "Swedish": Returned = Translation.GetText("string-nat-Sweden"); break;
					case "Norwegian": Returned = Translation.GetText("string-nat-Norway"); break;
					case "American": Returned = Translation.GetText("string-nat-United-States"); break;
					case "Mexican": Returned = Translation.GetText("string-nat-Mexico"); break;
					case "Brazilian": Returned = Translation.GetText("string-nat-Brazil"); break;
					case "Argentinian": Returned = Translation.GetText("string-nat-Argentina"); break;
					case "Colombian": Returned = Translation.GetText("string-nat-Colombia"); break;
					case "Chilean": Returned = Translation.GetText("string-nat-Chile"); break;
					case "Uruguayan": Returned = Translation.GetText("string-nat-Uruguay"); break;
					case "Japanese": Returned = Translation.GetText("string-nat-Japan"); break;
					case "Korean": Returned = Translation.GetText("string-nat-Korea-Republic"); break;
					case "Chinese": Returned = Translation.GetText("string-nat-China"); break;
					case "Australian": Returned = Translation.GetText("string-nat-Australia"); break;
					case "Egyptian": Returned = Translation.GetText("string-nat-Egypt"); break;
					case "Qatari": Returned = Translation.GetText("string-nat-Qatar"); break;
					case "Ivorian": Returned = Translation.GetText("string-nat-Ivorian"); break;
					case "Ghanaian": Returned = Translation.GetText("string-nat-Ghanaian"); break;
					case "Northern Irish": Returned = Translation.GetText("string-nat-Northern Irish"); break;
					case "Welsh": Returned = Translation.GetText("string-nat-Welsh"); break;
					case "Icelandic": Returned = Translation.GetText("string-nat-Icelandic"); break;
					case "Central African": Returned = Translation.GetText("string-nat-Central African"); break;
					case "Jamaican": Returned = Translation.GetText("string-nat-Jamaican"); break;
					case "Guyanese": Returned = Translation.GetText("string-nat-Guyanese"); break;
					case "Gibraltar": Returned = Translation.GetText("string-nat-Gibraltar"); break;
					case "Algerian": Returned = Translation.GetText("string-nat-Algerian"); break;
					case "Nigerian": Returned = Translation.GetText("string-nat-Nigerian"); break;
					case "Kittian": Returned = Translation.GetText("string-nat-Kittian"); break;
					case "Trinidadian": Returned = Translation.GetText("string-nat-Trinidadian"); break;
					case "Canadian": Returned = Translation.GetText("string-nat-Canadian"); break;
					case "Barbadians": Returned = Translation.GetText("string-nat-Barbadians"); break;
					case "Antiguan": Returned = Translation.GetText("string-nat-Antiguan"); break;
					case "New Zealander": Returned = Translation.GetText("string-nat-New Zealander"); break;
					case "Martinique": Returned = Translation.GetText("string-nat-Martinique"); break;
					case "Bulgarian": Returned = Translation.GetText("string-nat-Bulgarian"); break;
					case "Macedonian": Returned = Translation.GetText("string-nat-Macedonian"); break;
					case "Slovenian": Returned = Translation.GetText("string-nat-Slovenian"); break;
					case "Eritrea": Returned = Translation.GetText("string-nat-Eritrea"); break;
					case "Cameroonian": Returned = Translation.GetText("string-nat-Cameroonian"); break;
					case "Armenian": Returned = Translation.GetText("string-nat-Armenian"); break;
					case "Moroccan": Returned = Translation.GetText("string-nat-Moroccan"); break;
					case "Surinamese": Returned = Translation.GetText("string-nat-Surinamese"); break;
					case "Peruvian": Returned = Translation.GetText("string-nat-Peruvian"); break;
					case "Guinea-Bissau": Returned = Translation.GetText("string-nat-Guinea-Bissau"); break;
					case "Slovak": Returned = Translation.GetText("string-nat-Slovak"); break;
					case "Hungarian": Returned = Translation.GetText("string-nat-Hungarian"); break;
					case "Senegalese": Returned = Translation.GetText("string-nat-Senegalese"); break;
					case "Togolese": Returned = Translation.GetText("string-nat-Togolese"); break;
					case "Tunisian": Returned = Translation.GetText("string-nat-Tunisian"); break;
					case "Bosnian": Returned = Translation.GetText("string-nat-Bosnian"); break;
					case "Sierra Leonean": Returned = Translation.GetText("string-nat-Sierra Leonean"); break;
					case "Estonian": Returned = Translation.GetText("string-nat-Estonian"); break;
					case "Paraguayan": Returned = Translation.GetText("string-nat-Paraguayan"); break;
					case "Curaçaoan": Returned = Translation.GetText("string-nat-Curaçaoan"); break;
					case "Montenegran": Returned = Translation.GetText("string-nat-Montenegran"); break;
					case "Cape Verdean": Returned = Translation.GetText("string-nat-Cape Verdean"); break;
					case "Guadeloupe": Returned = Translation.GetText("string-nat-Guadeloupe"); break;
					case "Angolan": Returned = Translation.GetText("string-nat-Angolan"); break;
					case "Comoros": Returned = Translation.GetText("string-nat-Comoros"); break;
					case "Georgian": Returned = Translation.GetText("string-nat-Georgian"); break;
					case "Beninese": Returned = Translation.GetText("string-nat-Beninese"); break;
					case "Belarusian": Returned = Translation.GetText("string-nat-Belarusian"); break;
					case "Zambian": Returned = Translation.GetText("string-nat-Zambian"); break;
					case "Malian": Returned = Translation.GetText("string-nat-Malian"); break;
					case "Congolese": Returned = Translation.GetText("string-nat-Congolese"); break;
					case "Lithuanian": Returned = Translation.GetText("string-nat-Lithuanian"); break;
					case "Salvadoran": Returned = Translation.GetText("string-nat-Salvadoran"); break;
					case "Puerto Rican": Returned = Translation.GetText("string-nat-Puerto Rican"); break;
					case "Iranian": Returned = Translation.GetText("string-nat-Iranian"); break;
					case "Venezuelan": Returned = Translation.GetText("string-nat-Venezuelan"); break;
					case "Israeli": Returned = Translation.GetText("string-nat-Israeli"); break;
					case "North Korean": Returned = Translation.GetText("string-nat-North Korean"); break;
					case "Albanian": Returned = Translation.GetText("string-nat-Albanian"); break;
					case "Rwandan": Returned = Translation.GetText("string-nat-Rwandan"); break;
					case "Ecuadorian": Returned = Translation.GetText("string-nat-Ecuadorian"); break;
					case "Costa Rican": Returned = Translation.GetText("string-nat-Costa Rican"); break;
					case "Palestinian Territory": Returned = Translation.GetText("string-nat-Palestinian Territory"); break;
					case "Kenyan": Returned = Translation.GetText("string-nat-Kenyan"); break;
					case "Haitian": Returned = Translation.GetText("string-nat-Haitian"); break;
					case "Azerbaijani": Returned = Translation.GetText("string-nat-Azerbaijani"); break;
					case "Cypriot": Returned = Translation.GetText("string-nat-Cypriot"); break;
					case "Guinean": Returned = Translation.GetText("string-nat-Guinean"); break;
					case "Iraqi": Returned = Translation.GetText("string-nat-Iraqi"); break;
					case "Dominican": Returned = Translation.GetText("string-nat-Dominican"); break;
					case "Mauritian ": Returned = Translation.GetText("string-nat-Mauritian"); break;
					case "Burkinabe": Returned = Translation.GetText("string-nat-Burkinabe"); break;
					case "Moldovian": Returned = Translation.GetText("string-nat-Moldovian"); break;
					case "Equatorial Guinean": Returned = Translation.GetText("string-nat-Equatorial Guinean"); break;
					case "Panamanian": Returned = Translation.GetText("string-nat-Panamanian"); break;
					case "Uzbekistani": Returned = Translation.GetText("string-nat-Uzbekistani"); break;
					case "Latvian": Returned = Translation.GetText("string-nat-Latvian"); break;
					case "Bolivian": Returned = Translation.GetText("string-nat-Bolivian"); break;
					case "Montserratian": Returned = Translation.GetText("string-nat-Montserratian"); break;
					case "South African": Returned = Translation.GetText("string-nat-South African"); break;
					case "Liberian": Returned = Translation.GetText("string-nat-Liberian"); break;
					case "Honduran": Returned = Translation.GetText("string-nat-Honduran"); break;
					case "French Guiana": Returned = Translation.GetText("string-nat-French Guiana"); break;
					case "Mauritania": Returned = Translation.GetText("string-nat-Mauritania"); break;
					case "Jersey": Returned = Translation.GetText("string-nat-Jersey"); break;
					case "Gambian": Returned = Translation.GetText("string-nat-Gambian"); break;
					case "Ethiopean": Returned = Translation.GetText("string-nat-Ethiopean"); break;
					case "Syrian": Returned = Translation.GetText("string-nat-Syrian"); break;
					case "Philippines": Returned = Translation.GetText("string-nat-Philippines"); break;
					case "Gabonese": Returned = Translation.GetText("string-nat-Gabonese"); break;
					case "Nigerien": Returned = Translation.GetText("string-nat-Nigerien"); break;
					case "Madagascan": Returned = Translation.GetText("string-nat-Madagascan"); break;
					case "Luxembourger": Returned = Translation.GetText("string-nat-Luxembourger"); break;
					case "Maltese": Returned = Translation.GetText("string-nat-Maltese"); break;
					case "Afghanistan": Returned = Translation.GetText("string-nat-Afghanistan"); break;
					case "Bermudan": Returned = Translation.GetText("string-nat-Bermudan"); break;
					case "Libyan": Returned = Translation.GetText("string-nat-Libyan"); break;
					case "Bahraini": Returned = Translation.GetText("string-nat-Bahraini"); break;
					case "Sao Tome and Principe": Returned = Translation.GetText("string-nat-Sao Tome and Principe"); break;
					case "Cuban": Returned = Translation.GetText("string-nat-Cuban"); break;
					case "Turkmen": Returned = Translation.GetText("string-nat-Turkmen"); break;
					case "Lebanese": Returned = Translation.GetText("string-nat-Lebanese"); break;
					case "Zimbabwean": Returned = Translation.GetText("string-nat-Zimbabwean"); break;
					case "Mayotte": Returned = Translation.GetText("string-nat-Mayotte"); break;
					case "Mozambican": Returned = Translation.GetText("string-nat-Mozambican"); break;
					case "Indian": Returned = Translation.GetText("string-nat-Indian"); break;
					case "New Caledonia": Returned = Translation.GetText("string-nat-New Caledonia"); break;
					case "Papua New Guinea": Returned = Translation.GetText("string-nat-Papua New Guinea"); break;
					case "Liechtensteiner": Returned = Translation.GetText("string-nat-Liechtensteiner"); break;
					case "Aruba": Returned = Translation.GetText("string-nat-Aruba"); break;
					case "Fiji": Returned = Translation.GetText("string-nat-Fiji"); break;
					case "Maldives": Returned = Translation.GetText("string-nat-Maldives"); break;
					case "Faroese": Returned = Translation.GetText("string-nat-Faroese"); break;
					case "Kazakhstani": Returned = Translation.GetText("string-nat-Kazakhstani"); break;
					case "Kyrgyzstan": Returned = Translation.GetText("string-nat-Kyrgyzstan"); break;
					case "Hong Konger": Returned = Translation.GetText("string-nat-Hong Konger"); break;
					case "Réunion": Returned = Translation.GetText("string-nat-Réunion"); break;
					case "Jordanian ": Returned = Translation.GetText("string-nat-Jordanian"); break;
					case "Lao": Returned = Translation.GetText("string-nat-Lao"); break;
					case "Grenadian": Returned = Translation.GetText("string-nat-Grenadian"); break;
					case "Tanzania": Returned = Translation.GetText("string-nat-Tanzania"); break;
					case "Vietnam": Returned = Translation.GetText("string-nat-Vietnam"); break;
					case "Ugandan": Returned = Translation.GetText("string-nat-Ugandan"); break;
					case "Thai": Returned = Translation.GetText("string-nat-Thai"); break;
					case "Guatemalan": Returned = Translation.GetText("string-nat-Guatemalan"); break;
					case "Nicaraguan": Returned = Translation.GetText("string-nat-Nicaraguan"); break;
					case "Saint Lucia": Returned = Translation.GetText("string-nat-Saint Lucia"); break;
					case "Samoa": Returned = Translation.GetText("string-nat-Samoa"); break;
					case "Timor-Leste": Returned = Translation.GetText("string-nat-Timor-Leste"); break;
					case "Saint Vincent and the Grenadines": Returned = Translation.GetText("string-nat-Saint Vincent and the Grenadines"); break;
					case "Namibian": Returned = Translation.GetText("string-nat-Namibian"); break;
					case "Chadian": Returned = Translation.GetText("string-nat-Chadian"); break;
					case "Belize": Returned = Translation.GetText("string-nat-Belize"); break;
					case "Saudi Arabian": Returned = Translation.GetText("string-nat-Saudi Arabian"); break;
					case "Sammarinese": Returned = Translation.GetText("string-nat-Sammarinese"); break;
					case "Burundian": Returned = Translation.GetText("string-nat-Burundian"); break;
					case "Indonesian": Returned = Translation.GetText("string-nat-Indonesian"); break;
					case "Kosovan": Returned = Translation.GetText("string-nat-Kosovan"); break;
				}
			}
			// A known nationality with no matching case returns the fallback text, never an empty
			// string.
			return Returned;
		}

		//GetCupName
		public static string GetCupName(int id, string nationality)
		{
			string s;
			// Picks a title by cup type. Types 0 and 1 pass their template, with "Country
			// Nationality" mapped to the nationality, to Translation.TemplateReplace: 1 uses the
			// league-cup template, and 0 or any unlisted ID, such as 7, uses the general cup
			// template. Type 2 joins the nationality, a space and the translated "shield" word, so
			// "Spanish" gives "Spanish " followed by that text. Type 3 returns fixed text that is
			// not translated.
			switch (id)
			{
				case 0:
				default:
					s = Translation.TemplateReplace(Translation.GetText("string-comp-cup-name"),new Dictionary<string, string>{ {"Country Nationality",nationality} } );
					break;
				case 1:
					s = Translation.TemplateReplace(Translation.GetText("string-comp-leaguecup-name"), new Dictionary<string, string> { { "Country Nationality", nationality } });
					
					break;
				case 2:
					s = nationality + " " + Translation.GetText("shield");
					break;
				case 3:
					s = "Super Cup";
					break;
			}
			return s;
		}

		// GET LATITUDE
		public static float GetLatitude(int ID)
		{
			// Unknown IDs give 0.0f, which is also a valid coordinate, so a missing country reads
			// the same as one lying on the equator.
			if (Game.instance.g_CountryData.ContainsKey(ID))
			{
				return Game.instance.g_CountryData[ID].Latitude;
			}

			return 0.0f;
		}

		// GET LONGITUDE
		public static float GetLongitude(int ID)
		{
			if (Game.instance.g_CountryData.ContainsKey(ID))
			{
				return Game.instance.g_CountryData[ID].Longitude;
			}

			return 0.0f;
		}

		// GET ECONOMY
		public static int GetEconomy(int ID)
		{
			// Unknown IDs give 0, the same value the friendly row and any row with economy 0 hold.
			if (Game.instance.g_CountryData.ContainsKey(ID))
			{
				return Game.instance.g_CountryData[ID].Economy;
			}

			return 0;
		}

		// GET CONTINENT
		public static int GetContinent(int ID)
		{
			// The continent number is returned as stored; 0 covers unknown IDs and the friendly
			// row.
			if (Game.instance.g_CountryData.ContainsKey(ID))
			{
				return Game.instance.g_CountryData[ID].Continent;
			}

			return 0;
		}

		// GET NAME
		public static string GetName(int ID)
		{
			// IDs 0 and 2 return "Unknown" without a lookup. Any other ID is indexed directly, so
			// it must be a key of g_CountryData.
			if (ID != 2 && ID != 0)
			{
				string ReturnString = Game.instance.g_CountryData[ID].Name;

				// A null name skips the conversion and is returned as null.
				if (ReturnString != null)
				{
					// Turns the stored name into a translation key suffix: "&" becomes "and",
					// apostrophes are dropped, round brackets become square ones, and spaces
					// become hyphens. The "&" replacement runs before the space replacement, so
					// "Trinidad & Tobago" becomes "Trinidad-and-Tobago" and the key checked is
					// "cn-Trinidad-and-Tobago".
					ReturnString = ReturnString.Replace("&", "and").Replace("'", string.Empty).Replace("(", "[").Replace(")", "]").Replace(" ", "-");
					// With no "cn-" entry, the converted form is returned rather than the stored
					// name, so "Trinidad & Tobago" comes back as "Trinidad-and-Tobago".
					if (Translation.translationDictionary.ContainsKey("cn-" + ReturnString))
					{
						ReturnString = Translation.GetText("cn-" + ReturnString);
					}
				}
				return ReturnString;
			}
			else
			{
				return "Unknown";
			}
		}

		public static int GetCountryIDFromCode(string code)
		{
			// Scans every country in turn and returns the key of the first entry, in enumeration
			// order, whose code equals the argument exactly, or -1 when none does. "N/A" finds the
			// friendly row built from a row whose first column is 1.
			foreach(KeyValuePair<int, CountryData> countryDataKVP in Game.instance.g_CountryData)
			{
				if(countryDataKVP.Value.Code == code)
				{
					return countryDataKVP.Key;
				}
			}
			return -1;
		}

		public static CountryData getCountryDataFromCode(string code)
		{
			// Runs the same scan as GetCountryIDFromCode but returns the record itself, or null
			// when no code matches, so callers must check for null before using the result.
			foreach (KeyValuePair<int, CountryData> countryDataKVP in Game.instance.g_CountryData)
			{
				if (countryDataKVP.Value.Code == code)
				{
					return countryDataKVP.Value;
				}
			}
			return null;
		}
		// GET CODE
		public static string GetCode(int ID)
		{
			// Unknown IDs give an empty string, which a row-built record holds only if its code
			// column is empty.
			if (Game.instance.g_CountryData.ContainsKey(ID))
			{
				return Game.instance.g_CountryData[ID].Code;
			}

			return string.Empty;
		}
	}
}
