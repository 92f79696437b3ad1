/*
 * Static UI hook that receives the date meant for a date spinner.
 */
using UnityEngine;
using System;

namespace cyberio
{
	public class AppInterface
	{
#region UI Methods
		
		public static void UpdateSpinnerDate(DateTime date)
		{
        
		}
#endregion

	}
}
