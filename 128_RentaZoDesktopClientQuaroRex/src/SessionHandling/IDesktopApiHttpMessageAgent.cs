using System.Net.Http;

namespace RentaZo.Desktop.Client.QuaroRex.SessionHandling
{
	/// <summary>
	/// Called from <see cref="DesktopApiMessageHandler"/> to append common message headers, perform retries in case of connection issues, etc.
	/// </summary>
	public interface IDesktopApiHttpMessageAgent
	{
		/// <summary>
		/// Called to append common message headers before the <see cref="HttpRequestMessage"/> is sent.
		/// </summary>
		/// <param name="request">The request message.</param>
		void BeforeSendRequest(HttpRequestMessage request);

		/// <summary>
		/// Called right after the <see cref="HttpResponseMessage"/> has been received.
		/// </summary>
		/// <param name="response">The response message.</param>
		void AfterReceiveResponse(HttpResponseMessage response);
	}
}
