// Stands in for UnityEngine.WWW: a real download started by the constructor, http and https through a shared
// HttpClient, file:// from the disk, in the background. A coroutine that yields it waits until it is done.
// Asset bundles can't be had here, so assetBundle is always null.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		readonly Task m_task;
		byte[] m_bytes = new byte[0];
		string m_error;

		public WWW(string url)
		{
			this.url = url;
			m_task = Task.Run(() => Fetch(url));
		}

		public string url { get; private set; }

		public bool isDone { get { return m_task.IsCompleted; } }

		public override bool keepWaiting { get { return !isDone; } }

		/// <summary>Null on success; the reason otherwise (bad address, network failure, a non-2xx status).</summary>
		public string error { get { return isDone ? m_error : null; } }

		public byte[] bytes { get { return isDone ? m_bytes : new byte[0]; } }

		/// <summary>The bytes as UTF-8 text, a byte order mark left out.</summary>
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		/// <summary>A new texture holding the downloaded image, or null when the bytes are not a PNG.</summary>
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				return tex.LoadImage(bytes) ? tex : null;
			}
		}

		/// <summary>No asset bundles here.</summary>
		public AssetBundle assetBundle { get { return null; } }

		/// <summary>Loads the downloaded image into tex; a texture left as it was when the bytes are no image.</summary>
		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (tex == null) throw new ArgumentNullException("tex");
			if (!tex.LoadImage(bytes)) Debug.LogWarning("WWW: the data from " + url + " is not an image");
		}

		/// <summary>Aborts a download still running.</summary>
		public void Dispose()
		{
			if (!isDone) m_cancel.Cancel();
		}

		/// <summary>Decodes %xx escapes, '+' read as a space.</summary>
		public static string UnEscapeURL(string s)
		{
			if (s == null) return null;
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		async Task Fetch(string address)
		{
			try
			{
				Uri uri;
				if (address == null || !Uri.TryCreate(address, UriKind.Absolute, out uri))
				{
					m_error = "Malformed URL: " + address;
					return;
				}
				if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
				{
					using (HttpResponseMessage response = await s_http.GetAsync(uri, m_cancel.Token).ConfigureAwait(false))
					{
						byte[] body = await response.Content.ReadAsByteArrayAsync(m_cancel.Token).ConfigureAwait(false);
						if (response.IsSuccessStatusCode) m_bytes = body;
						else m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				else if (uri.IsFile && address.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
					m_bytes = await File.ReadAllBytesAsync(uri.LocalPath, m_cancel.Token).ConfigureAwait(false);
				else
					m_error = "Unsupported URL: " + address;
			}
			catch (OperationCanceledException)
			{
				m_error = m_cancel.IsCancellationRequested ? "Aborted" : "Request timeout";
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
		}
	}
}
