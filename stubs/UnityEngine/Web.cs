// Stands in for the Unity engine's web access: WWW, WWWForm and UnityEngine.Networking (UnityWebRequest,
// DownloadHandler). Real HTTP, asynchronous; every http(s) address goes to http://$UNITY_SERVER with its path
// and query kept, so nothing leaves the machine; with UNITY_SERVER unset a request fails at once. file:// reads the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
	// One transfer, shared by WWW and UnityWebRequest. While it runs, asking isDone lets up to one frame's time pass,
	// so the frames of a wait keep pace with the clock, as on the engine, and the game's stall limits hold.
	sealed class WebTransfer {
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
		static readonly string server = Environment.GetEnvironmentVariable("UNITY_SERVER");
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		readonly Task task;
		long received, length = -1;
		public byte[] data = new byte[0];
		public string error;

		public WebTransfer(string url, HttpContent body) { task = Run(url, body); }
		public bool isDone { get { return done || task.Wait(TimeSpan.FromSeconds(Time.deltaTime)); } }
		public ulong receivedBytes { get { return (ulong)Interlocked.Read(ref received); } }
		public float progress { get { long n = Interlocked.Read(ref length); return done ? 1f : n > 0 ? (float)Interlocked.Read(ref received) / n : 0f; } }
		public string text { get { using (StreamReader r = new StreamReader(new MemoryStream(data), Encoding.UTF8)) return r.ReadToEnd(); } }
		public void Abort() { cancel.Cancel(); }

		async Task Run(string url, HttpContent body) {
			try {
				Uri uri = new Uri(url);
				if (uri.IsFile) { data = await File.ReadAllBytesAsync(uri.LocalPath, cancel.Token); return; }
				if (server == null) throw new HttpRequestException("Cannot resolve destination host");
				HttpRequestMessage request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, "http://" + server + uri.PathAndQuery) { Content = body };
				using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token)) {
					Interlocked.Exchange(ref length, response.Content.Headers.ContentLength ?? -1);
					MemoryStream buffer = new MemoryStream();
					using (Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token)) {
						byte[] chunk = new byte[65536];
						for (int n; (n = await stream.ReadAsync(chunk, 0, chunk.Length, cancel.Token)) > 0; Interlocked.Add(ref received, n)) buffer.Write(chunk, 0, n);
					}
					data = buffer.ToArray();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			} finally {
				done = true;
			}
		}
	}

	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		/// <summary>
		/// Only the int overload exists here; Unity's WWWForm also takes string and byte-array
		/// fields.
		/// </summary>
		public void AddField(string fieldName, int i) { fields.Add(new KeyValuePair<string, string>(fieldName, i.ToString())); }
	}

	public class WWW : IDisposable {
		readonly WebTransfer transfer;
		AssetBundle bundle;
		public WWW(string url) { transfer = new WebTransfer(url, null); }
		public WWW(string url, WWWForm form) { transfer = new WebTransfer(url, new FormUrlEncodedContent(form.fields)); }
		public bool isDone { get { return transfer.isDone; } }
		public float progress { get { return transfer.progress; } }
		public string error { get { return transfer.error; } }
		public byte[] bytes { get { return transfer.data; } }
		public string text { get { return transfer.text; } }
		public AssetBundle assetBundle { get { return bundle ?? (bundle = AssetBundle.LoadFromMemory(transfer.data)); } }
		public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s); }
		public void Dispose() { transfer.Abort(); }
	}
}

namespace UnityEngine.Networking {
	public class DownloadHandler {
		internal WebTransfer transfer;
		public byte[] data { get { return transfer == null ? null : transfer.data; } }
	}

	sealed class WebRequestOperation : AsyncOperation {
		readonly UnityWebRequest request;
		public WebRequestOperation(UnityWebRequest request) { this.request = request; }
		public override bool isDone { get { return request.isDone; } }
	}

	public class UnityWebRequest : IDisposable {
		readonly string url;
		readonly DownloadHandler handler = new DownloadHandler();
		UnityWebRequest(string url) { this.url = url; }
		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }
		/// <summary>
		/// Calling Send again here starts a fresh transfer and replaces the handler's, whereas
		/// Unity throws an InvalidOperationException once a request has been sent.
		/// </summary>
		public AsyncOperation Send() { handler.transfer = new WebTransfer(url, null); return new WebRequestOperation(this); }
		public DownloadHandler downloadHandler { get { return handler; } }
		public bool isDone { get { return handler.transfer != null && handler.transfer.isDone; } }
		public string error { get { return handler.transfer == null ? null : handler.transfer.error; } }
		public ulong downloadedBytes { get { return handler.transfer == null ? 0 : handler.transfer.receivedBytes; } }
		public float downloadProgress { get { return handler.transfer == null ? 0f : handler.transfer.progress; } }
		public void Dispose() { if (handler.transfer != null) handler.transfer.Abort(); }
	}
}
