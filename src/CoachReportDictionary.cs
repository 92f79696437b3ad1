/*
 * Wraps a dictionary of coach reports keyed by player ID. Add throws on a duplicate key, the
 * indexer's getter throws for a missing key, and its setter adds or replaces.
 */
using System.Collections.Generic;

namespace cyberio
{
	public class CoachReportDictionary
	{
		public Dictionary<int, CoachReport> List = new Dictionary<int, CoachReport>();

		public CoachReportDictionary ()
		{
		}

		public void Add(int key, CoachReport value)
		{
			List.Add(key, value);
		}

		public CoachReport this [int key]
		{
			get { return List[key]; }
			set { List[key] = value; }
		}

		public int Count()
		{
			return List.Count;
		}

		public bool ContainsKey(int key)
		{
			return List.ContainsKey(key);
		}

	}
}
