/*
 * Checks that HTTP.DiskCache.Fetch returns an operation that is not done at once and becomes done,
 * with the server's body as its response text, as engine frames run against a local HttpListener
 * that answers one request.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The HTTP library call: HTTP.DiskCache.Fetch sends a request and reports it done.
public class HttpTests
{
	[Fact]
	public void DiskCacheFetchReportsDoneWithTheAnswer()
	{
		EngineHost.Reset();
		// Binding port 0 lets the system pick a free port, which is then released for the
		// HttpListener to take.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		using (var listener = new HttpListener())
		{
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task.Run(() =>
			{
				var context = listener.GetContext();
				byte[] body = Encoding.UTF8.GetBytes("answer for " + context.Request.Url.AbsolutePath);
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			});

			var operation = HTTP.DiskCache.Instance.Fetch(new HTTP.Request("GET", "http://127.0.0.1:" + port + "/news"));

			Assert.False(operation.isDone);
			Assert.True(EngineHost.RunUntil(() => operation.isDone));
			Assert.Equal("answer for /news", operation.request.response.Text);
		}
	}
}
