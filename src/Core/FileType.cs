namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Represents file type
	/// </summary>
	public enum FileType
	{
		/// <summary>
		/// First member, so it is the default Type when none is assigned.
		/// </summary>
		Unknown,
		File,
		Folder
	}
}
