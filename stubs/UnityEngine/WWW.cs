// Stand-in for the Unity engine (UnityEngine): WWW as a real HTTP GET (System.Net.Http), AssetBundle, and the
// host map: env GAME_HOSTMAP "203.0.113.10=127.0.0.1:8080,other.host=127.0.0.1" points the fixed addresses
// in the code at this machine (host, or host:port, on the left; host[:port] on the right).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class HostMap
	{
		static Dictionary<string, string> s_map;

		static Dictionary<string, string> Map
		{
			get
			{
				if (s_map == null)
				{
					s_map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					string env = Environment.GetEnvironmentVariable("GAME_HOSTMAP") ?? "";
					foreach (string pair in env.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
					{
						int eq = pair.IndexOf('=');
						if (eq > 0)
							s_map[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
					}
				}
				return s_map;
			}
		}

		/// <summary>Rewrites host and port by GAME_HOSTMAP; unmapped addresses stay as they are.</summary>
		public static void Apply(ref string host, ref int port)
		{
			if (!Map.TryGetValue(host + ":" + port, out string to) && !Map.TryGetValue(host, out to))
				return;
			int colon = to.LastIndexOf(':');
			if (colon > 0 && int.TryParse(to.Substring(colon + 1), out int p))
			{
				host = to.Substring(0, colon);
				port = p;
			}
			else
				host = to;
		}

		public static string ApplyUrl(string url)
		{
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri u))
				return url;
			string host = u.Host;
			int port = u.Port;
			Apply(ref host, ref port);
			if (host == u.Host && port == u.Port)
				return url;
			UriBuilder b = new UriBuilder(u) { Host = host, Port = port };
			return b.Uri.AbsoluteUri;
		}
	}

	/// <summary>The request runs in the background; reading any result waits for it to end.</summary>
	public class WWW
	{
		static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task m_task;
		byte[] m_bytes = new byte[0];
		string m_error;
		Texture2D m_texture;
		AssetBundle m_bundle;

		public WWW(string url)
		{
			this.url = url;
			m_task = Task.Run(() => Get(HostMap.ApplyUrl(url)));
		}

		async Task Get(string mapped)
		{
			try
			{
				using (HttpResponseMessage r = await s_http.GetAsync(mapped).ConfigureAwait(false))
				{
					m_bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!r.IsSuccessStatusCode)
						m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception ex)
			{
				m_error = ex.InnerException?.Message ?? ex.Message;
			}
		}

		void Wait() { m_task.Wait(); }

		public string url { get; }
		/// <summary>
		/// Blocks until the request ends and then gives true, whereas Unity's isDone returns at
		/// once and stays false while the download runs.
		/// </summary>
		public bool isDone { get { Wait(); return true; } }
		public float progress { get { Wait(); return 1f; } }
		public string error { get { Wait(); return m_error; } }
		public byte[] bytes { get { Wait(); return m_bytes; } }

		public string text
		{
			get
			{
				Wait();
				string s = Encoding.UTF8.GetString(m_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public Texture2D texture
		{
			get
			{
				Wait();
				// Gives a blank 8x8 texture whatever was downloaded, whereas Unity decodes the
				// downloaded image into the texture.
				return m_texture ?? (m_texture = new Texture2D(8, 8));
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				Wait();
				if (m_bundle == null && m_error == null)
					m_bundle = new AssetBundle { name = url };
				return m_bundle;
			}
		}

		/// <summary>
		/// Ignores version and crc and caches nothing, unlike Unity, which keeps downloaded bundles
		/// in its cache by version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}

	public class AssetBundle : Object
	{
		internal AssetBundle() { }
	}
}
