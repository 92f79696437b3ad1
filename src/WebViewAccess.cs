/*
 * Small list and dictionary wrappers for game data, plus FixtureKitHelper, which works out kit
 * colours and shirt patterns for a match. SetFixtureKits must run before SetKitStyle, because it
 * sets isAwayUsingHomeKit, which SetKitStyle reads to pick the away style. The stored colours and
 * styles then feed GetColourUsingPlayerType and GetKitPatternTexture. These give four colours and
 * an optional pattern texture for each kind of figure on the pitch.
 */
using System.Collections.Generic;


namespace cyberio
{
	#region cyberio Data Classes

	[System.Serializable]
	public class FixtureSetList
	{
		public List<FixtureSet> List = new List<FixtureSet>();

		public void Add(FixtureSet list)
		{
			this.List.Add(list);
		}

		/// <summary>
		/// Throws ArgumentOutOfRangeException for an index outside 0 to Count() - 1.
		/// </summary>
		public FixtureSet this[int index]
		{
			get	{return this.List[index]; }
			set {this.List[index] = value; }
		}

		public void Insert(int i, FixtureSet set)
		{
			this.List.Insert(i, set);
		}

		public int Count()
		{
			return this.List.Count;
		}
	}

	public class FixtureKitHelper
	{
		public UnityEngine.Color homeColour1;
		public UnityEngine.Color homeColour2;
		public UnityEngine.Color awayColour1;
		public UnityEngine.Color awayColour2;
		public ClubKitStyle homeKitStyle;
		public ClubKitStyle awayKitStyle;
		public bool isAwayUsingHomeKit;

		public FixtureKitHelper()
		{
		}

		/// <summary>
		/// Home colours come straight from the home first kit. The away side takes whichever away
		/// kit's primary colour differs more from the home primary, measured by HexColorDelta; a
		/// tie keeps the first kit. Picking the first kit sets isAwayUsingHomeKit.
		/// </summary>
		public void SetFixtureKits(string homefirstKitColour1, string homefirstKitColour2, string awayFirstKitColour1, string awayFirstKitColour2, string awaySecondKitColour1, string awaySecondKitColour2)
		{
			homeColour1 = Helpers.HexToColour(homefirstKitColour1);
			homeColour2 = Helpers.HexToColour(homefirstKitColour2);

			float diffDeltaAwaySecondKit = HexColorDelta(homefirstKitColour1, awaySecondKitColour1);
			float diffDeltaAwayFirstKit  = HexColorDelta(homefirstKitColour1, awayFirstKitColour1);

			if (diffDeltaAwaySecondKit > diffDeltaAwayFirstKit)
			{
				awayColour1 = Helpers.HexToColour(awaySecondKitColour1);
				awayColour2 = Helpers.HexToColour(awaySecondKitColour2);
			}
			else
			{
				awayColour1 = Helpers.HexToColour(awayFirstKitColour1);
				awayColour2 = Helpers.HexToColour(awayFirstKitColour2);
				isAwayUsingHomeKit = true;
			}
		}

		/// <summary>
		/// Call after SetFixtureKits: the away side uses awayHomeStyle when its first kit was
		/// picked there, and awayStyle otherwise.
		/// </summary>
		public void SetKitStyle(ClubKitStyle homeStyle, ClubKitStyle awayHomeStyle, ClubKitStyle awayStyle)
		{
			homeKitStyle = homeStyle;
			if (isAwayUsingHomeKit)
			{
				awayKitStyle = awayHomeStyle;
			}
			else
			{
				awayKitStyle = awayStyle;
			}
		}
		
		/// <summary>
		/// Compares two six-digit hex colours without a leading '#'. Each channel's closeness is
		/// 255 minus the absolute difference, scaled to 0–1, and the result is 1 minus the average
		/// closeness. So identical colours give 0, and 1 means every channel differs by 255.
		/// Example: "FF0000" against "000000" gives closeness 0, 1 and 1, so the delta is about
		/// 0.33. Shorter strings make Substring throw, and non-hex digits make Convert.ToInt32
		/// throw FormatException.
		/// </summary>
		public static float HexColorDelta(string hex1, string hex2)
		{
			int r1 = System.Convert.ToInt32(hex1.Substring(0, 2), 16);
			int g1 = System.Convert.ToInt32(hex1.Substring(2, 2), 16);
			int b1 = System.Convert.ToInt32(hex1.Substring(4, 2), 16);

			int r2 = System.Convert.ToInt32(hex2.Substring(0, 2), 16);
			int g2 = System.Convert.ToInt32(hex2.Substring(2, 2), 16);
			int b2 = System.Convert.ToInt32(hex2.Substring(4, 2), 16);

			float r = (255 - System.Math.Abs(r1 - r2));
			float g = (255 - System.Math.Abs(g1 - g2));
			float b = (255 - System.Math.Abs(b1 - b2));

			r /= 255;
			g /= 255;
			b /= 255;

			return 1f - ((r + g + b) / 3);
		}		

		/// <summary>
		/// Returns colours in the order primary, secondary, primary, secondary. Team players use
		/// the colours from SetFixtureKits, other types use fixed values, and any type not listed
		/// gets white.
		/// </summary>
		public UnityEngine.Color[] GetColourUsingPlayerType(SeController.PitchPlayerType type)
		{
			UnityEngine.Color[] colours = new UnityEngine.Color[4];
			UnityEngine.Color refCol;
			switch (type)
			{
				case SeController.PitchPlayerType.HOME_GOALKEEPER:
					colours[0] = new UnityEngine.Color(0.0f, 0.9f, 0.0f);
					colours[1] = new UnityEngine.Color(0.0f, 0.2f, 0.0f);
					colours[2] = new UnityEngine.Color(0.0f, 0.9f, 0.0f);
					colours[3] = new UnityEngine.Color(0.0f, 0.2f, 0.0f);
					break;
				case SeController.PitchPlayerType.AWAY_GOALKEEPER:
					colours[0] = new UnityEngine.Color(0.9f, 0.9f, 0.0f);
					colours[1] = new UnityEngine.Color(0.2f, 0.2f, 0.0f);
					colours[2] = new UnityEngine.Color(0.9f, 0.9f, 0.0f);
					colours[3] = new UnityEngine.Color(0.2f, 0.2f, 0.0f);
					break;
				case SeController.PitchPlayerType.HOME_PLAYER:
					colours[0] = homeColour1;
					colours[1] = homeColour2;
					colours[2] = homeColour1;
					colours[3] = homeColour2;
					break;
				case SeController.PitchPlayerType.AWAY_PLAYER:
					colours[0] = awayColour1;
					colours[1] = awayColour2;
					colours[2] = awayColour1;
					colours[3] = awayColour2;
					break;
				case SeController.PitchPlayerType.REFEREE:
					// The referee shirt starts black and moves to the next candidate whenever the
					// current one is within 0.4 of either team's primary colour. The last
					// candidate is used without a check.
					float threshold = 0.4f;
					refCol = new UnityEngine.Color(0, 0, 0);
					if (CompareColours(refCol, homeColour1, threshold) || CompareColours(refCol, awayColour1, threshold))
					{
						refCol = new UnityEngine.Color(0, 1, 0.95f);
						if (CompareColours(refCol, homeColour1, threshold) || CompareColours(refCol, awayColour1, threshold))
						{
							refCol = new UnityEngine.Color(1, 0, 0.68f);
							if (CompareColours(refCol, homeColour1, threshold) || CompareColours(refCol, awayColour1, threshold))
							{
								refCol = new UnityEngine.Color(1, 1, 0);
							}
						}
					}
					colours[0] = refCol;
					colours[1] = new UnityEngine.Color(0.0f, 0.0f, 0.0f);
					colours[2] = new UnityEngine.Color(0.0f, 0.0f, 0.0f);
					colours[3] = new UnityEngine.Color(0.0f, 0.0f, 0.0f);
					break;
				case SeController.PitchPlayerType.PHYSIO:
					colours[0] = new UnityEngine.Color(0.0f, 0.0f, 0.0f);
					colours[1] = new UnityEngine.Color(0.0f, 0.0f, 0.0f);
					colours[2] = new UnityEngine.Color(0.0f, 0.0f, 0.0f);
					colours[3] = new UnityEngine.Color(0.0f, 0.0f, 0.0f);
					break;
				case SeController.PitchPlayerType.MEDIC:
					colours[0] = new UnityEngine.Color(0.6f, 0.6f, 0.1f);
					colours[1] = new UnityEngine.Color(0.6f, 0.6f, 0.1f);
					colours[2] = new UnityEngine.Color(0.6f, 0.6f, 0.1f);
					colours[3] = new UnityEngine.Color(0.6f, 0.6f, 0.1f);
					break;
				default:
					colours[0] = new UnityEngine.Color(1.0f, 1.0f, 1.0f);
					colours[1] = new UnityEngine.Color(1.0f, 1.0f, 1.0f);
					colours[2] = new UnityEngine.Color(1.0f, 1.0f, 1.0f);
					colours[3] = new UnityEngine.Color(1.0f, 1.0f, 1.0f);
					break;
			}
			return colours;
		}

		/// <summary>
		/// Treats colours as RGB points, ignoring alpha, and calls them alike when their Euclidean
		/// distance is below threshold. Black against (0.3, 0, 0) is 0.3 apart, so they match at
		/// 0.4; the largest possible distance is √3 ≈ 1.73.
		/// </summary>
		public bool CompareColours(UnityEngine.Color c0, UnityEngine.Color c1, float threshold)
		{
			UnityEngine.Vector3 v0 = new UnityEngine.Vector3(c0.r, c0.g, c0.b);
			UnityEngine.Vector3 v1 = new UnityEngine.Vector3(c1.r, c1.g, c1.b);
			return UnityEngine.Vector3.Distance(v0, v1) < threshold;
		}

		/// <summary>
		/// Only home outfield players can get a pattern, taken from homeKitStyle; every other type
		/// ends as Block, which returns null for no texture. Resources.Load also returns null if
		/// the named texture is not in a Resources folder.
		/// </summary>
		public UnityEngine.Texture2D GetKitPatternTexture(SeController.PitchPlayerType type)
		{
			ClubKitStyle style = ClubKitStyle.Block;
			switch (type)
			{
				case SeController.PitchPlayerType.HOME_GOALKEEPER:
					break;
				case SeController.PitchPlayerType.AWAY_GOALKEEPER:
					break;
				case SeController.PitchPlayerType.HOME_PLAYER:
					style = homeKitStyle;
					break;
				case SeController.PitchPlayerType.AWAY_PLAYER:
					style = ClubKitStyle.Block;
					break;
				case SeController.PitchPlayerType.REFEREE:
					style = ClubKitStyle.Block;
					break;
				case SeController.PitchPlayerType.PHYSIO:
					break;
				case SeController.PitchPlayerType.MEDIC:
					break;
				default:
					break;
			}
			switch (style)
			{
				case ClubKitStyle.Block:
					return null;
				case ClubKitStyle.Stripes:
					return UnityEngine.Resources.Load<UnityEngine.Texture2D>("ShirtPatternStripes2");	
				case ClubKitStyle.Sleeves:
					return UnityEngine.Resources.Load<UnityEngine.Texture2D>("ShirtPatternSleeves");
				case ClubKitStyle.HalfHalf:
					return UnityEngine.Resources.Load<UnityEngine.Texture2D>("ShirtPatternHalfAndHalf");                    
				case ClubKitStyle.Hoops:
					return UnityEngine.Resources.Load<UnityEngine.Texture2D>("ShirtPatternHoops");
				default:
					return null;
			}
		}
	}


	/// <summary>
	/// Same wrapper as FixtureSetList, over season logs.
	/// </summary>
	public class AssociationSeasonLogList
	{
		public List<SeasonLog> List = new List<SeasonLog>();

		public void Add(SeasonLog list)
		{
			this.List.Add(list);
		}

		public SeasonLog this[int index]
		{
			get	{ return this.List[index]; }
			set {this.List[index] = value; }
		}

		public void Insert(int i, SeasonLog set)
		{
			this.List.Insert(i, set);
		}

		public int Count()
		{
			return this.List.Count;
		}
	}

	[System.Serializable]
	public class ContinentalSeasonLogDictionary
	{
		public Dictionary<string, short> Dictionary = new Dictionary<string, short>();

		/// <summary>
		/// Add throws ArgumentException on an existing key. The indexer's setter replaces instead,
		/// and its getter throws KeyNotFoundException for a missing key.
		/// </summary>
		public void Add(string key, short value)
		{
			this.Dictionary.Add(key, value);
		}

		public short this[string key]
		{
			get { return this.Dictionary[key]; }
			set { this.Dictionary[key] = value; }
		}

		public int Count()
		{
			return this.Dictionary.Count;
		}

		public bool ContainsKey(string key)
		{
			return this.Dictionary.ContainsKey(key);
		}

		/// <summary>
		/// Returns the dictionary's live key view: later adds show up in it, and changing the
		/// dictionary while iterating it throws.
		/// </summary>
		public Dictionary<string, short>.KeyCollection Keys()
		{
			return Dictionary.Keys;
		}
	}

	public class ListInt
	{
		public List<int> List = new List<int>();

		public void Add(int list)
		{
			this.List.Add(list);
		}

		public int this[int index]
		{
			get { return this.List[index]; }
			set { this.List[index] = value; }
		}

		public void Insert(int i, int set)
		{
			this.List.Insert(i, set);
		}

		public int Count()
		{
			return this.List.Count;
		}

		public bool Contains(int value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Returns -1 when the value is absent; Contains and IndexOf both scan the list linearly.
		/// </summary>
		public int IndexOf(int value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Shifts later entries down one place, so indexes taken before the call may now point at
		/// different values.
		/// </summary>
		public void RemoveAt(int index)
		{
			List.RemoveAt(index);
		}
	}
	#endregion
}
