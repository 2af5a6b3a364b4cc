using System;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Provide information about trial state
	/// </summary>
	public interface ITrialModeInfo
	{
		/// <summary>
		/// StartDate and EndDate bound the trial period when IsTrial is set.
		/// </summary>
		bool IsTrial { get; }
		
		DateTime StartDate { get; }
		
		DateTime EndDate { get; }
	}
}
