using System.Net.Http;

namespace MitaDex.Interfaces
{
	/// <summary>
	/// Supplies an HttpMessageHandler, the pipeline through which an HttpClient built with it sends
	/// requests.
	/// </summary>
	public interface IServiceHelper
	{
		HttpMessageHandler GetMessageHandler();
	}
}
