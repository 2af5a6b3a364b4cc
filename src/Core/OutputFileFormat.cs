using System;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Define local output format.
	/// </summary>
	public enum OutputFileFormat
	{
		/// <summary>
		/// Full date and time information
		/// </summary>
		DateTime,
		
		/// <summary>
		/// Date only, without the time part.
		/// </summary>
		Date,
		
		/// <summary>
		/// Day of the month only.
		/// </summary>
		DayOfMonth,
		
		/// <summary>
		/// Conatins day of week from Monday to Sunday
		/// </summary>
		DayOfWeek,

		/// <summary>
		/// Only original name of the file
		/// </summary>
		NameOnly
	}
}
