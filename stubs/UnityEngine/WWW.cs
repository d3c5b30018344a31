// Stand-in for the Unity engine's WWW: a real HTTP GET; a coroutine that yields it waits until it is done.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
	/// <summary>Downloads the address in the background from construction; text, bytes, error and texture when done; Dispose stops it.</summary>
	public sealed class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		byte[] data;
		string failure;

		public WWW(string url) {
			task = Task.Run(async () => {
				try {
					HttpResponseMessage r = await client.GetAsync(url, cancel.Token);
					data = await r.Content.ReadAsByteArrayAsync(cancel.Token);
					if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
				} catch (Exception e) {
					failure = e.Message;
				}
			});
		}

		internal void WaitDone() { task.Wait(); }

		/// <summary>Stops a download still running.</summary>
		public void Dispose() { cancel.Cancel(); }

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { WaitDone(); return failure; } }
		public byte[] bytes { get { WaitDone(); return data ?? new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		/// <summary>An image of the size given in the PNG or JPEG header of the bytes (8x8 when neither, as the engine's error image).</summary>
		public Texture2D texture {
			get {
				byte[] b = bytes;
				int w = 8, h = 8;
				if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G') {
					w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
					h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				} else if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8) {
					for (int i = 2; i + 9 < b.Length;) {
						if (b[i] != 0xFF) { i++; continue; }
						byte m = b[i + 1];
						if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) {
							h = (b[i + 5] << 8) | b[i + 6];
							w = (b[i + 7] << 8) | b[i + 8];
							break;
						}
						if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { i += 2; continue; }
						i += 2 + ((b[i + 2] << 8) | b[i + 3]);
					}
				}
				return new Texture2D(w, h);
			}
		}
	}
}
