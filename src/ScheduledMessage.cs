using System;
using System.Collections.Generic;

namespace cyberio
{
	// Message to schedule.
	public class ScheduledMessage
	{
		// Param_type maps to a param_types type. 
		public List<object> typeAndParams;

		// Date on which to send the message.
		public DateTime date;

		// Initialise the structure.
		public ScheduledMessage()
		{
			this.typeAndParams = new List<object>();
			this.date = DateTime.MinValue;
		}

		// Initialise the structure.
		public ScheduledMessage(object[] typeAndParams, DateTime date)
		{
			// Copies the array, so later edits to the caller's array do not change this message.
			this.typeAndParams = new List<object>(typeAndParams);
			this.date = date;
		}
	};
}
