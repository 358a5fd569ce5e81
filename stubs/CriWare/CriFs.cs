// Stand-in for the CRIWARE Unity plugin's File System (CRI File System; not rebuilt). A .cpk archive is a zip
// archive here: binding one (CriFsUtility.BindCpk) opens it, and loading through the binder reads the files it
// holds, the higher-priority binding first. A bound directory is searched the same way. Install downloads a file
// over HTTP into the app's storage. A missing file gives a request with an error, not an exception.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public class CriFsBinder : IDisposable
{
	// One bound archive or directory.
	internal sealed class Binding
	{
		public uint id;
		public CriFsBinder binder;
		public ZipArchive cpk;   // null for a directory
		public string directory;
		public int priority;
	}

	static uint s_lastBindId;
	static readonly Dictionary<uint, Binding> s_bindings = new Dictionary<uint, Binding>();

	internal uint Add(ZipArchive cpk, string directory)
	{
		var b = new Binding { id = ++s_lastBindId, binder = this, cpk = cpk, directory = directory };
		s_bindings.Add(b.id, b);
		return b.id;
	}

	public static void Unbind(uint bindId)
	{
		if (s_bindings.Remove(bindId, out Binding b) && b.cpk != null) b.cpk.Dispose();
	}

	public static void SetPriority(uint bindId, int priority)
	{
		if (s_bindings.TryGetValue(bindId, out Binding b)) b.priority = priority;
	}

	// Where this binder's bindings hold a file (an archive entry or a file path), the higher priority first.
	object Find(string path)
	{
		string name = path.Replace('\\', '/').TrimStart('/');
		foreach (Binding b in s_bindings.Values.Where(x => x.binder == this).OrderByDescending(x => x.priority).ThenBy(x => x.id))
		{
			if (b.cpk != null)
			{
				ZipArchiveEntry entry = b.cpk.Entries.FirstOrDefault(e => string.Equals(e.FullName.Replace('\\', '/').TrimStart('/'), name, StringComparison.OrdinalIgnoreCase));
				if (entry != null) return entry;
				continue;
			}
			string file = Path.Combine(b.directory, name);
			if (File.Exists(file)) return file;
		}
		return null;
	}

	// The content of a file in this binder's bindings, or null when none holds it.
	internal byte[] Read(string path)
	{
		object found = Find(path);
		ZipArchiveEntry entry = found as ZipArchiveEntry;
		if (entry == null) return found == null ? null : File.ReadAllBytes((string)found);
		using (Stream s = entry.Open())
		using (var ms = new MemoryStream())
		{
			s.CopyTo(ms);
			return ms.ToArray();
		}
	}

	// The size of a file in the bindings; -1 when none holds it.
	public long GetFileSize(string path)
	{
		object found = Find(path);
		if (found == null) return -1;
		return found is ZipArchiveEntry entry ? entry.Length : new FileInfo((string)found).Length;
	}

	// A file through the binder, or straight from storage when there is no binder (relative paths are taken from
	// the streaming assets, as the library does).
	internal static byte[] Read(CriFsBinder binder, string path)
	{
		if (binder != null) return binder.Read(path);
		string file = CriFsUtility.FullPath(path);
		return File.Exists(file) ? File.ReadAllBytes(file) : null;
	}

	public void Dispose()
	{
		foreach (uint id in s_bindings.Values.Where(x => x.binder == this).Select(x => x.id).ToList()) Unbind(id);
	}
}

public class CriFsRequest
{
	public bool isDone { get; protected set; }
	public string error { get; protected set; }

	public virtual void Stop() { }

	public Coroutine WaitForDone(MonoBehaviour mb)
	{
		return mb.StartCoroutine(CheckDone());
	}

	IEnumerator CheckDone()
	{
		while (!isDone) yield return null;
	}

	internal void Done(string err)
	{
		error = err;
		isDone = true;
	}
}

public class CriFsBindRequest : CriFsRequest
{
	public uint bindId { get; internal set; }
}

public class CriFsLoadFileRequest : CriFsRequest
{
	public byte[] bytes { get; internal set; }
}

public class CriFsLoadAssetBundleRequest : CriFsRequest
{
	public AssetBundle assetBundle { get; internal set; }
}

public class CriFsInstallRequest : CriFsRequest
{
	internal readonly CancellationTokenSource cancel = new CancellationTokenSource();

	public float progress { get; internal set; }

	public override void Stop()
	{
		cancel.Cancel();
	}

	internal void Complete(string err)
	{
		if (err == null) progress = 1f;
		Done(err);
	}
}

public static class CriFsUtility
{
	static readonly HttpClient s_http = new HttpClient();

	internal static string FullPath(string path)
	{
		return Path.IsPathRooted(path) ? path : Path.Combine(CriWare.streamingAssetsPath, path);
	}

	public static CriFsBindRequest BindCpk(CriFsBinder binder, string path)
	{
		var request = new CriFsBindRequest();
		string file = FullPath(path);
		ZipArchive cpk = null;
		try
		{
			cpk = ZipFile.OpenRead(file);
		}
		catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException)
		{
			request.Done("Failed to bind " + path + ": " + e.Message);
			return request;
		}
		request.bindId = binder.Add(cpk, null);
		request.Done(null);
		return request;
	}

	public static CriFsBindRequest BindDirectory(CriFsBinder binder, CriFsBinder srcBinder, string path)
	{
		var request = new CriFsBindRequest();
		string dir = FullPath(path);
		if (!Directory.Exists(dir))
		{
			request.Done("Failed to bind " + path + ": no such directory");
			return request;
		}
		request.bindId = binder.Add(null, dir);
		request.Done(null);
		return request;
	}

	public static CriFsLoadFileRequest LoadFile(CriFsBinder binder, string path, int readUnitSize)
	{
		var request = new CriFsLoadFileRequest();
		request.bytes = CriFsBinder.Read(binder, path);
		request.Done(request.bytes == null ? "Failed to load " + path + ": not found" : null);
		return request;
	}

	public static CriFsLoadAssetBundleRequest LoadAssetBundle(CriFsBinder binder, string path, int readUnitSize)
	{
		var request = new CriFsLoadAssetBundleRequest();
		byte[] bytes = CriFsBinder.Read(binder, path);
		if (bytes != null)
		{
			request.assetBundle = AssetBundle.CreateFromMemoryImmediate(bytes);
			request.assetBundle.name = Path.GetFileNameWithoutExtension(path);
		}
		request.Done(bytes == null ? "Failed to load " + path + ": not found" : null);
		return request;
	}

	// Downloads srcPath (a URL) to dstPath; progress and completion are seen on the main loop.
	public static CriFsInstallRequest Install(CriFsBinder srcBinder, string srcPath, string dstPath)
	{
		var request = new CriFsInstallRequest();
		Task.Run(() => Download(request, srcPath, dstPath));
		return request;
	}

	static async Task Download(CriFsInstallRequest request, string url, string dstPath)
	{
		string err = null;
		string part = dstPath + ".part";
		try
		{
			using (HttpResponseMessage res = await s_http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, request.cancel.Token))
			{
				if (!res.IsSuccessStatusCode)
				{
					err = "Failed to download " + url + ": HTTP " + (int)res.StatusCode;
				}
				else
				{
					long total = res.Content.Headers.ContentLength ?? -1;
					Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dstPath)));
					using (Stream src = await res.Content.ReadAsStreamAsync(request.cancel.Token))
					using (FileStream dst = File.Create(part))
					{
						var buf = new byte[81920];
						long got = 0;
						int n;
						while ((n = await src.ReadAsync(buf, 0, buf.Length, request.cancel.Token)) > 0)
						{
							await dst.WriteAsync(buf, 0, n, request.cancel.Token);
							got += n;
							if (total > 0) request.progress = Math.Min(1f, (float)got / total);
						}
					}
					File.Move(part, dstPath, true);
				}
			}
		}
		catch (OperationCanceledException) when (request.cancel.IsCancellationRequested)
		{
			err = "Install of " + url + " was stopped";
		}
		catch (Exception e)
		{
			err = "Failed to download " + url + ": " + e.Message;
		}
		if (err != null) try { File.Delete(part); } catch (IOException) { }
		Host.Post(() => request.Complete(err));
	}
}
