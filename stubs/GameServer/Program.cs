// Stand-in for the game's server (not rebuilt): the start of the program and its HTTP side. It listens on
// 127.0.0.1 only and takes requests in normal form ("POST /symfony/web/app.php/…") and in proxy form
// ("GET http://game.example/symfony/web/app.php/… HTTP/1.1", as the game's first call arrives through the
// http_proxy setting). Settings: --port N (or GAMESERVER_PORT, default 8080), --data DIR (or GAMESERVER_DATA,
// default ./data: the player store), --master FILE (or GAMESERVER_MASTER, default master.json beside the
// program), --contents DIR (or GAMESERVER_CONTENTS, default the contents folder beside the program: the static
// files under /contents/; a folder named X.cpk there is served as the CPK X.cpk, zipped as the CriWare stand-in
// reads a CPK), --maintenance on (or GAMESERVER_MAINTENANCE: every call answered 503, the contents still served),
// --min-version V (or GAMESERVER_MIN_VERSION: a call of an older game version refused with 1004, version-up),
// --date-change HH:mm[:ss] (or GAMESERVER_DATE_CHANGE: the server's day changes at that time of its clock; the first
// call of a session begun before is refused with 1102, date change), --asset-version N (or GAMESERVER_ASSET_VERSION,
// default 0: the asset bundles' version the player's basic data names), --days-ahead N (or GAMESERVER_DAYS_AHEAD,
// default 0: how many days, a fraction too, the server's clock runs ahead of the machine's; the master file's dates
// written as days from the day it starts, "+7d", stay put, so that its events begin and end as the clock passes
// them). The terms page (/sp/rule/), Home's news (news_info/index) and the help's credit page (simple_web/credit) are
// plain pages of the contents folder. The development front controller (app_dev.php) is the same as app.php; the
// legacy loaders' page /index.html (their connection check) and POST /GUI/rpc/DirectTable.jsp (a master table by its
// name) are answered too.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
	static class Program
	{
		static int Main(string[] args)
		{
			string port = Setting(args, "--port", "GAMESERVER_PORT", "8080");
			string data = Path.GetFullPath(Setting(args, "--data", "GAMESERVER_DATA", "data"));
			string master = Path.GetFullPath(Setting(args, "--master", "GAMESERVER_MASTER", Path.Combine(AppContext.BaseDirectory, "master.json")));
			string contents = Path.GetFullPath(Setting(args, "--contents", "GAMESERVER_CONTENTS", Path.Combine(AppContext.BaseDirectory, "contents")));
			maintenance = Setting(args, "--maintenance", "GAMESERVER_MAINTENANCE", "off") == "on";
			string minVersion = Setting(args, "--min-version", "GAMESERVER_MIN_VERSION", null);
			string dateChange = Setting(args, "--date-change", "GAMESERVER_DATE_CHANGE", null);
			string assetVersion = Setting(args, "--asset-version", "GAMESERVER_ASSET_VERSION", "0");

			Api.DaysAhead = double.Parse(Setting(args, "--days-ahead", "GAMESERVER_DAYS_AHEAD", "0"), System.Globalization.CultureInfo.InvariantCulture);

			var listener = new TcpListener(IPAddress.Loopback, int.Parse(port));
			listener.Start();
			int bound = ((IPEndPoint)listener.LocalEndpoint).Port;
			var api = new Api(Master.Load(master), Store.Open(Path.Combine(data, "players.json")), "127.0.0.1:" + bound)
			{
				minVersion = minVersion != null ? Version.Parse(minVersion) : null,
				dateChange = dateChange != null ? TimeSpan.Parse(dateChange) : (TimeSpan?)null,
				assetVersion = int.Parse(assetVersion),
			};
			Console.WriteLine($"GameServer listening on http://127.0.0.1:{bound}/ (master {master}, data {data}){(maintenance ? ", in maintenance" : "")}");

			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				Task.Run(() => Serve(client, api, contents));
			}
		}

		static bool maintenance;

		// The web pages the game opens in its web view, by the start of their path, and their files in the contents
		// folder: the terms, Home's news, the help's transaction-law page and credits (a path ends with the session,
		// "news_info/index/a?sid=…").
		static readonly (string path, string file)[] pages = { ("/sp/rule/", "web/rule.html"), ("/symfony/web/app.php/news_info/index/", "web/news.html"),
			("/sp/transaction/", "web/transaction.html"), ("/symfony/web/app.php/simple_web/credit/", "web/credit.html") };

		static string Setting(string[] args, string flag, string env, string fallback)
		{
			int i = Array.IndexOf(args, flag);
			if (i >= 0 && i + 1 < args.Length) return args[i + 1];
			return Environment.GetEnvironmentVariable(env) ?? fallback;
		}

		// One request per connection: the request line and headers are read, the body (the game sends an
		// empty form) is read past, the answer is written and the connection closed.
		static void Serve(TcpClient client, Api api, string contents)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				try
				{
					string requestLine = ReadLine(stream);
					if (string.IsNullOrEmpty(requestLine)) return;
					int length = 0;
					for (string h = ReadLine(stream); !string.IsNullOrEmpty(h); h = ReadLine(stream))
					{
						if (h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(h.Substring(15).Trim());
					}
					var form = new MemoryStream();
					for (var skip = new byte[4096]; length > 0;)
					{
						int n = stream.Read(skip, 0, Math.Min(skip.Length, length));
						if (n <= 0) break;
						form.Write(skip, 0, n);
						length -= n;
					}

					string[] parts = requestLine.Split(' ');
					string path = parts.Length > 1 ? parts[1] : "/";
					int scheme = path.IndexOf("://", StringComparison.Ordinal);
					if (scheme >= 0)
					{
						int slash = path.IndexOf('/', scheme + 3);
						path = slash >= 0 ? path.Substring(slash) : "/";
					}
					int query = path.IndexOf('?');
					if (query >= 0) path = path.Substring(0, query);
					path = Uri.UnescapeDataString(path);

					string app = path.Contains("/symfony/web/app_dev.php/") ? "/symfony/web/app_dev.php/" : "/symfony/web/app.php/";   // the development front controller serves the same
					int at = path.IndexOf(app, StringComparison.Ordinal);
					string page = pages.FirstOrDefault(p => path.StartsWith(p.path, StringComparison.Ordinal)).file;
					if (at >= 0 && maintenance)
					{
						Console.WriteLine($"{DateTime.Now:HH:mm:ss} {parts[0]} {string.Join("/", path.Substring(at + app.Length).Split('/').Take(2))} in maintenance (503)");
						Write(stream, 503, "Service Unavailable", new byte[0]);
					}
					else if (page != null)
					{
						Console.WriteLine($"{DateTime.Now:HH:mm:ss} {parts[0]} {path} page {page}");
						Write(stream, 200, "OK", File.ReadAllBytes(Path.Combine(contents, page)));
					}
					else if (at >= 0)
					{
						string body = api.Handle(parts[0], path.Substring(at + app.Length));
						Write(stream, 200, "OK", Encoding.ASCII.GetBytes(body));
					}
					else if (path.StartsWith("/contents/", StringComparison.Ordinal))
					{
						string file = Path.GetFullPath(Path.Combine(contents, path.Substring("/contents/".Length)));
						bool inside = file.StartsWith(contents + Path.DirectorySeparatorChar, StringComparison.Ordinal);
						bool found = inside && (File.Exists(file) || file.EndsWith(".cpk", StringComparison.Ordinal) && Directory.Exists(file));
						// An asset bundle it has no file for is the art it doesn't have: a blank bundle (no bytes), which the
						// engine reads as a blank placeholder.
						bool blank = !found && path.EndsWith(".unity3d", StringComparison.Ordinal);
						Console.WriteLine($"{DateTime.Now:HH:mm:ss} {parts[0]} {path} {(found ? "file" : blank ? "blank bundle" : "no such file (404)")}");
						if (found || blank) Write(stream, 200, "OK", !found ? new byte[0] : File.Exists(file) ? File.ReadAllBytes(file) : Zip(file));
						else Write(stream, 404, "Not Found", new byte[0]);
					}
					else if (path.TrimStart('/') == "index.html")   // the legacy loaders' connection check (DataBase.Base)
					{
						Console.WriteLine($"{DateTime.Now:HH:mm:ss} {parts[0]} {path} page");
						Write(stream, 200, "OK", Encoding.UTF8.GetBytes("<html><body>GameServer stand-in</body></html>"));
					}
					else if (path.TrimStart('/') == "GUI/rpc/DirectTable.jsp")
						Write(stream, 200, "OK", Encoding.UTF8.GetBytes(api.DirectTable(Encoding.UTF8.GetString(form.ToArray()))));
					else
					{
						Console.WriteLine($"{DateTime.Now:HH:mm:ss} {parts[0]} {path} unknown route (404)");
						Write(stream, 404, "Not Found", new byte[0]);
					}
				}
				catch (Exception e) when (!(e is IOException))
				{
					Console.WriteLine($"{DateTime.Now:HH:mm:ss} bad request: {e.Message}");
				}
				catch (IOException)
				{
				}
			}
		}

		// A folder's files as a zip archive, by their paths under it.
		static byte[] Zip(string folder)
		{
			var bytes = new MemoryStream();
			using (var zip = new ZipArchive(bytes, ZipArchiveMode.Create, true))
			{
				foreach (string f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
					zip.CreateEntryFromFile(f, Path.GetRelativePath(folder, f).Replace(Path.DirectorySeparatorChar, '/'));
			}
			return bytes.ToArray();
		}

		static string ReadLine(Stream stream)
		{
			var line = new StringBuilder();
			for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
			{
				if (b != '\r') line.Append((char)b);
			}
			return line.ToString();
		}

		static void Write(Stream stream, int status, string reason, byte[] body)
		{
			string head = $"HTTP/1.1 {status} {reason}\r\nContent-Type: text/plain\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n";
			byte[] h = Encoding.ASCII.GetBytes(head);
			stream.Write(h, 0, h.Length);
			stream.Write(body, 0, body.Length);
			stream.Flush();
		}
	}
}
