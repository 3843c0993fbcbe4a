// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm. The request is a real HTTP
// request (System.Net.Http), run in the background; a coroutine may yield the WWW to wait for it.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();
		private readonly List<Tuple<string, byte[], string, string>> mFiles = new List<Tuple<string, byte[], string, string>>();

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			mFiles.Add(Tuple.Create(fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
		}

		/// <summary>Url-encoded fields, or multipart when binary data was added (as the engine sends them).</summary>
		internal HttpContent ToContent()
		{
			if (mFiles.Count == 0) return new FormUrlEncodedContent(mFields);
			var multipart = new MultipartFormDataContent();
			foreach (var field in mFields) multipart.Add(new StringContent(field.Value), field.Key);
			foreach (var file in mFiles)
			{
				var bytes = new ByteArrayContent(file.Item2);
				bytes.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(file.Item4);
				multipart.Add(bytes, file.Item1, file.Item3);
			}
			return multipart;
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient sClient = new HttpClient();
		private volatile bool mDone;
		private string mError;
		private byte[] mBytes = new byte[0];

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Task.Run(() => Fetch(form));
		}

		public string url { get; private set; }
		public bool isDone { get { return mDone; } }
		/// <summary>Null on success; else the failure (e.g. "404 Not Found").</summary>
		public string error { get { return mDone ? mError : null; } }
		public byte[] bytes { get { return mDone ? mBytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public override bool keepWaiting { get { return !mDone; } }

		private async Task Fetch(WWWForm form)
		{
			try
			{
				using (HttpResponseMessage response = form == null
					? await sClient.GetAsync(url)
					: await sClient.PostAsync(url, form.ToContent()))
				{
					mBytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						mError = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				mError = e.Message;
			}
			mDone = true;
		}

		public void Dispose() { }
	}
}
