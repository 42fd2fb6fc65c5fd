// Stands in for the engine's WWW and WWWForm: real HTTP through HttpClient. A request with a body
// is a POST, one without (null or empty) a GET; a coroutine that yields it resumes when isDone.
// One connection a server, so a server is asked, and answers, in the order the requests were made.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient(new SocketsHttpHandler { MaxConnectionsPerServer = 1 });

		readonly Task m_task;
		/// <summary>
		/// Unlike Unity, whose `progress` rises as the download runs, this stub reports 0 until the
		/// request ends and 1 after.
		/// </summary>
		byte[] m_bytes = new byte[0];
		string m_error;
		Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
		volatile bool m_done;

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			m_task = Send(url, postData, headers);
		}

		async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				bool post = postData != null && postData.Length > 0;
				using (HttpRequestMessage request = new HttpRequestMessage(post ? HttpMethod.Post : HttpMethod.Get, url))
				{
					if (post) request.Content = new ByteArrayContent(postData);
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
							{
								request.Content.Headers.Remove(h.Key);
								request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
							}
						}
					if (post && (headers == null || !headers.Keys.Any(k => string.Equals(k, "Content-Type", StringComparison.OrdinalIgnoreCase))))
						request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					using (HttpResponseMessage response = await s_client.SendAsync(request).ConfigureAwait(false))
					{
						Dictionary<string, string> heads = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						heads["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
						foreach (var h in response.Headers.Concat(response.Content.Headers)) heads[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						m_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						m_responseHeaders = heads;
						if ((int)response.StatusCode >= 400) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			finally { m_done = true; }
		}

		public string url { get; private set; }
		public bool isDone { get { return m_done; } }
		public override bool keepWaiting { get { return !m_done; } }
		public float progress { get { return m_done ? 1f : 0f; } }
		public float uploadProgress { get { return m_done ? 1f : 0f; } }
		public int bytesDownloaded { get { return m_done ? m_bytes.Length : 0; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}
		public Dictionary<string, string> responseHeaders { get { return m_done ? m_responseHeaders : new Dictionary<string, string>(); } }
		// No image or sound decoding: a blank texture or clip.
		public Texture2D texture { get { return new Texture2D(2, 2); } }
		public Texture2D textureNonReadable { get { return texture; } }
		public AudioClip audioClip { get { return GetAudioClip(false); } }
		public AudioClip GetAudioClip(bool threeD) { return new AudioClip { name = url }; }
		public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(threeD); }
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) { return GetAudioClip(threeD); }
		public void LoadImageIntoTexture(Texture2D tex) { if (tex != null) tex.LoadImage(bytes); }
		// Asset bundles are not read by the stand-in.
		public AssetBundle assetBundle { get { return null; } }
		public ThreadPriority threadPriority { get; set; }

		/// <summary>
		/// Unlike Unity, where Dispose aborts a running request, this does nothing and the request
		/// still completes.
		/// </summary>
		public void Dispose() { }

		/// <summary>
		/// The version, CRC and hash are ignored and nothing is cached, unlike Unity, which serves
		/// a cached bundle when one matches.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string EscapeURL(string s, Encoding e) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return s == null ? null : WebUtility.UrlDecode(s); }
		public static string UnEscapeURL(string s, Encoding e) { return UnEscapeURL(s); }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, string value, Encoding e) { AddField(fieldName, value); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		/// <summary>
		/// Unity's WWWForm sends binary data as multipart/form-data. This stub instead
		/// Base64-encodes it into an ordinary URL-encoded field, and the file name and MIME type
		/// are ignored.
		/// </summary>
		public void AddBinaryData(string fieldName, byte[] contents) { AddField(fieldName, Convert.ToBase64String(contents ?? new byte[0])); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { AddBinaryData(fieldName, contents); }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", m_fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)))); }
		}
	}

	public struct Hash128
	{
		public uint u32_0, u32_1, u32_2, u32_3;
		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { this.u32_0 = u32_0; this.u32_1 = u32_1; this.u32_2 = u32_2; this.u32_3 = u32_3; }
	}

	// Stands in for the engine's AssetBundle: none is ever read, so none holds an asset.
	public class AssetBundle : Object
	{
		public Object mainAsset { get { return null; } }
		public bool Contains(string name) { return false; }
		public Object LoadAsset(string name) { return null; }
		public Object LoadAsset(string name, Type type) { return null; }
		public T LoadAsset<T>(string name) where T : Object { return null; }
		public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest(); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return new AssetBundleRequest(); }
		public Object Load(string name) { return null; }
		public Object Load(string name, Type type) { return null; }
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(); }
		public Object[] LoadAllAssets() { return new Object[0]; }
		public string[] GetAllAssetNames() { return new string[0]; }
		public void Unload(bool unloadAllLoadedObjects) { }
		public static AssetBundle LoadFromFile(string path) { return null; }
		public static AssetBundle LoadFromMemory(byte[] binary) { return null; }
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest(); }
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return new AssetBundleCreateRequest(); }
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return null; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get { return null; } }
		public Object[] allAssets { get { return new Object[0]; } }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get { return null; } }
	}
}
