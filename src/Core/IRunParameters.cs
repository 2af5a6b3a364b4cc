namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Provides parameters for destination behavior
	/// </summary>
	public interface IRunParameters
	{
		/// <summary>
		/// Copy destination files to subfolder
		/// </summary>
		string SubFolder { get; set; }
	}
}
