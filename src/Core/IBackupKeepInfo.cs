using System;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Information abot keeping copies
	/// </summary>
	public interface IBackupKeepInfo: ICloneable
	{
		/// <summary>
		/// Delete copies not older than in month
		/// </summary>
		int KeepMonths { get; set; }

		/// <summary>
		/// Delete copies not older than in days
		/// </summary>
		int KeepDays { get; set; }

	}
}
