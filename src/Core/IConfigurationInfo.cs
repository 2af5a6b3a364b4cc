using System.ComponentModel;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Provides generic destination configuration
	/// </summary>
	public interface IConfigurationInfo<out T> : INotifyPropertyChanged where T : class, IDestinationConfiguration
	{
		/// <summary>
		/// Concrete destination configuration
		/// </summary>
		T Configuration { get; }
		
		/// <summary>
		/// Indicate that destination configuration is Set
		/// </summary>
		bool IsSet { get; }
		
		long? MaxFileSize { get; }
		
		/// <summary>
		/// Stores string values by key. Use ExistsExternalCommonData, or the overload with a
		/// default value, where a key may be absent.
		/// </summary>
		void SaveExternalCommonData(string key, string value);
		
		string LoadExternalCommonData(string key);
		
		string LoadExternalCommonData(string key, string defValue);
		bool ExistsExternalCommonData(string key);
		
		void DeleteExternalCommonData(string key);
	}
}
