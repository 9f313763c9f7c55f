// Stand-in of the HTTP request library (namespace HTTP: Request, Response, Cookie): a real request through HttpClient on the thread pool.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace HTTP
{
	public class Request
	{
		static readonly HttpClient client = new HttpClient();
		public string method;
		public Uri uri;
		public Response response;
		volatile bool done;
		public bool isDone { get { return done; } }

		public Request(string method, string uri) { this.method = method; this.uri = new Uri(uri); }

		public void Send()
		{
			done = false; response = null;
			Task.Run(async () => {
				try {
					var message = new HttpRequestMessage(new HttpMethod(method), uri);
					using (var answer = await client.SendAsync(message))
						response = new Response(await answer.Content.ReadAsByteArrayAsync());
				} catch (Exception) { }
				done = true;
			});
		}
	}

	/// <summary>
	/// Holds only the body, without the status code and headers that the library's Response
	/// carries.
	/// </summary>
	public class Response
	{
		public byte[] bytes;
		public Response(byte[] bytes) { this.bytes = bytes; }
		public string Text { get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); } }
	}

	public class Cookie
	{
		public string domain, path;
		public bool secure, scriptAccessible = true;
	}
}
