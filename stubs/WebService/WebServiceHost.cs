// Stand-in of the game's web service: the HTTP server on 127.0.0.1 (RSA-encrypted api paths, packages, images, news, link shortener).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace WebService
{
	/// <summary>
	/// The web service on a loopback port. Paths after Url: the game's api path encrypted with the web service's public key
	/// (base64 of 256 bytes, see SecurityUtil.RsaEncrypt), packages/&lt;Name&gt; (Packages/&lt;Name&gt;.csv or an empty answer),
	/// images/&lt;any&gt; and news/&lt;any&gt; (a blank PNG), news (a bucket listing), shorten?longUrl= (a short link) and l/&lt;hash&gt;.
	/// </summary>
	public class WebServiceHost : IDisposable
	{
		// The web service's own private key; its modulus is the public key in SecurityUtil.RsaEncrypt.
		const string PrivateKey = @"
-----BEGIN RSA PRIVATE KEY-----
MIIEowIBAAKCAQEAu3DgeTBW0QgXM8RXkn1wmSAYIzeIW9BECauOtCGMNpw1xSCH
5FxWckgPds8RUaT+AxWu0DtOD7rpORUnkK4aEjxs+w4iLukk776xA1JG2z3DA6Bo
v6NzgcoqeJ7qDNeAM80d4pX99rPQtUYlBYOPkVslBfU55j41BzqAvNyNg0vIA+u/
vlYGkXc7j3aYZYhHRaGf/54gnUl6deNfTFfLlrDVlVIbsMdekrBUvMQes2tNdmAK
NJjorlXJhmCiAebGaVJmiXZnFJR1twgSK1PhwrVfz/+lo6UqYFl2+vHt3ZP1P26o
53HIz8Vqx7+SlfqqpzKHACZt6+Wn41Xatq94wQIDAQABAoIBACQ90XEtKwQUo+PS
+TmuPlilD3WztY5HCPizro5elC006+KXBR9eySoki7TlmYwnMiPni9rgNJovAgwS
7oj3WLwg6dNq6qoWUxl1zeT+Agw+91daqxYupNU6ARc8ZrWf7z5U0QvwA2AxaU+7
ZcoYo2gv7sslnJHLglZI9f5OSKBTb7cJ2HY+rab1HlzyvlK3738Prcexm5El+Jlk
VUmnWGznVVaw9HS/72+pMNSMywoMSU0aZqKPYP5XiBV39ZojBqwD5NDcqkDtddKQ
6hVSRRDI++tZdYPeMtGNkO/rgo6qN3i/9vQejTpvqvyJ00xdQT8UQ4ppfz+3peu9
CP4yLqkCgYEA+svbivWqNI3Eq4MxY0t61jPAKmPsehBf642SFPqFTxj2R1npTeBj
6MgR4Yo+hWyegu0NyE88QFNA5//7O8AOAbscWyo2PSBE4S8moCXkyepMF9Zq3u/T
EWwDh7+T7zHDM2SvH0dvIvKgJ41mde5Z0PN3o4E71kDKbUKJtvRbhJ0CgYEAv1R/
X0dXCpRf4E1hwjWIgLeM5MRDcvUWX4je5fj1GitJMVQz0bBWxN0FafCJdzzvNa8t
ZH56k7GmbwPyFJCvhzFBXxuKkYrboZTOP+xvmbpouLCXQPaYxz/JEg/UxxmKoWjQ
0SbDVdnQbrsDdyOuwf9WwD+XApj59lhKV43wQXUCgYEA9i5jzCzHrZy3wBAgy7JM
2rSj3jiF6W/naCZojfU4JGOBZJqqfApWqCqz+qukIX50vloJnGXC4/WVEebha05j
sWlFNWvjH+9sDYsmJC/uPBGkLgYIk9vgWQqpEHiKs1IqpWkgydhqDGkTsp+HQx37
xjMnbjUuUmr5CXU2D4QfzbUCgYBieNi9bvgrZ8YYqXsA+5BvvwhyzVhxmBaVwNoH
vqRXfaPEEbRB3eIqnB6nMbdueRwcozZXnIj17t7cEEnNr9HHYOBmVMRyt+bmOLIW
UFf35Or0815FfyWOlxOjiiZW+pxRCqM+ohay3tHZy8Ky1Nii3AoIFDJikd1EnphU
i6b16QKBgDff2hglCqVJVN+g6iTuSpqXuU9lsTW60quPibV/oXV7wT3sPgalsplJ
bF3EGGR6VpF/tReQXZ0dT9VtBhTxvBxEAJo+HQuFh1tXLrX9ls2nLF7il/9B3PXR
QYYkOtwXpKRjhOojSm7gnZxZheFX/fYfCXqoqtFsvW6dTS5lCQWt
-----END RSA PRIVATE KEY-----";
		static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");
		static readonly string[] News = { "news_1.png", "news_2.png" };

		/// <summary>The base URL that Backend.urls takes, e.g. "http://127.0.0.1:PORT/".</summary>
		public string Url { get; private set; }
		public int Port { get; private set; }
		public WebServiceState State { get; private set; }

		readonly HttpListener listener = new HttpListener();
		readonly RSA rsa = RSA.Create();
		readonly List<string> links = new List<string>();
		bool verbose;

		static void Main(string[] args)
		{
			var host = Start(args.Length > 0 ? int.Parse(args[0]) : 0);
			host.verbose = true;
			Console.WriteLine("Web service stand-in at " + host.Url);
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>Starts serving on 127.0.0.1 at the port (0 picks a free one).</summary>
		public static WebServiceHost Start(int port = 0)
		{
			var host = new WebServiceHost { State = new WebServiceState() };
			host.rsa.ImportFromPem(PrivateKey);
			for (int attempt = 0; ; attempt++)
			{
				int p = port;
				if (p == 0)
				{
					var probe = new TcpListener(IPAddress.Loopback, 0);
					probe.Start();
					p = ((IPEndPoint)probe.LocalEndpoint).Port;
					probe.Stop();
				}
				host.Url = "http://127.0.0.1:" + p + "/";
				host.listener.Prefixes.Clear();
				host.listener.Prefixes.Add(host.Url);
				try { host.listener.Start(); host.Port = p; break; }
				catch (HttpListenerException) { if (port != 0 || attempt > 10) throw; }
			}
			new Thread(host.Serve) { IsBackground = true, Name = "WebService" }.Start();
			return host;
		}

		public void Dispose()
		{
			listener.Close();
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext c;
				try { c = listener.GetContext(); }
				catch (Exception) { return; }
				lock (State) Handle(c);
			}
		}

		void Handle(HttpListenerContext c)
		{
			int status = 200;
			string type = "text/plain; charset=utf-8", text = "", what = c.Request.RawUrl;
			byte[] body = null;
			try
			{
				string path = c.Request.RawUrl.TrimStart('/');
				if (path.IndexOf('?') >= 0) path = path.Substring(0, path.IndexOf('?'));
				path = Uri.UnescapeDataString(path);
				if (path.Length == 344 && path.EndsWith("=="))
				{
					string api = Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(path), RSAEncryptionPadding.Pkcs1));
					if (!api.StartsWith("api/")) throw new WebServiceError(400, "Not an api path");
					what = api;
					object answer = State.Call(api.Substring(4).TrimEnd('/'), ReadForm(c.Request));
					text = answer as string;
					if (text == null) { text = JsonConvert.SerializeObject(answer); type = "application/json; charset=utf-8"; }
				}
				else if (path.StartsWith("packages/"))
				{
					string name = path.Substring(9), file = Path.Combine(AppContext.BaseDirectory, "Packages", name + ".csv");
					if (!name.Contains("..") && File.Exists(file)) text = File.ReadAllText(file);
				}
				else if (path.StartsWith("images/") || path.StartsWith("news/"))
				{
					body = BlankPng;
					type = "image/png";
				}
				else if (path == "news")
				{
					type = "application/xml";
					text = "<ListBucketResult><Name>news</Name>";
					foreach (var key in News) text += "<Contents><Key>" + key + "</Key></Contents>";
					text += "</ListBucketResult>";
				}
				else if (path == "shorten")
				{
					string longUrl = c.Request.QueryString["longUrl"] ?? "";
					if (!links.Contains(longUrl)) links.Add(longUrl);
					string hash = (links.IndexOf(longUrl) + 1).ToString(), shortUrl = Url + "l/" + hash;
					type = "application/json; charset=utf-8";
					text = JsonConvert.SerializeObject(new { status_code = 200, status_txt = "OK",
						data = new { url = shortUrl, hash, global_hash = hash, long_url = longUrl, new_hash = "0" } });
				}
				else if (path.StartsWith("l/") && int.TryParse(path.Substring(2), out int n) && n > 0 && n <= links.Count)
				{
					c.Response.Redirect(links[n - 1]);
					status = 302;
				}
				else throw new WebServiceError(404, "Not found");
			}
			catch (WebServiceError e) { status = e.Status; text = e.Message; }
			catch (Exception e) { status = e is CryptographicException || e is FormatException ? 400 : 500; text = e.Message; }
			if (verbose) Console.WriteLine(status + " " + what);
			try
			{
				body = body ?? Encoding.UTF8.GetBytes(text);
				c.Response.StatusCode = status;
				c.Response.ContentType = type;
				c.Response.ContentLength64 = body.Length;
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
			catch (Exception) { }
		}

		/// <summary>The form fields: url-encoded or multipart body, and the query string.</summary>
		static Dictionary<string, string> ReadForm(HttpListenerRequest r)
		{
			var form = new Dictionary<string, string>();
			foreach (string k in r.QueryString) if (k != null) form[k] = r.QueryString[k];
			if (!r.HasEntityBody) return form;
			string body, type = r.ContentType ?? "";
			using (var s = new StreamReader(r.InputStream, Encoding.UTF8)) body = s.ReadToEnd();
			var boundary = Regex.Match(type, "boundary=\"?([^\";]+)");
			if (type.StartsWith("multipart/form-data") && boundary.Success)
			{
				foreach (var part in body.Split("--" + boundary.Groups[1].Value))
				{
					int h = part.IndexOf("\r\n\r\n");
					var name = h < 0 ? Match.Empty : Regex.Match(part.Substring(0, h), "name=\"?([^\";\r\n]*)");
					if (!name.Success) continue;
					string v = part.Substring(h + 4);
					form[name.Groups[1].Value] = v.EndsWith("\r\n") ? v.Substring(0, v.Length - 2) : v;
				}
			}
			else
			{
				var q = HttpUtility.ParseQueryString(body);
				foreach (string k in q) if (k != null) form[k] = q[k];
			}
			return form;
		}
	}
}
