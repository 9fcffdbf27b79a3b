// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through HttpClient, so the standard
// http_proxy setting decides where the app's addresses go.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine {

	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int value) => AddField(fieldName, value.ToString());
	}

	public class WWW {
		static readonly HttpClient client = new HttpClient();
		static int pendingCount;
		/// <summary>
		/// Unity's WWW has no such count; here it tells how many requests are still running.
		/// </summary>
		public static int pending => Volatile.Read(ref pendingCount);

		byte[] bytes;
		volatile bool done;
		public string error { get; private set; }
		public bool isDone => done;
		public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);
		public Texture2D texture => new Texture2D(bytes);

		public WWW(string url) : this(url, null) {
		}

		public WWW(string url, WWWForm form) {
			Interlocked.Increment(ref pendingCount);
			Load(url, form);
		}

		async void Load(string url, WWWForm form) {
			try {
				var response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				bytes = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				error = e.Message;
			}
			done = true;
			Interlocked.Decrement(ref pendingCount);
		}
	}
}
