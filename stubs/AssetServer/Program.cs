// Stands in for the game's download servers (the catalogue and content bundle host, the download counter and
// the game-details service), on 127.0.0.1 only. Usage: AssetServer PORT [DATA_FOLDER].
// - any path not below: the file files/<path> of this folder (a bundle at the path of a catalogue's server_link);
// - …/DownloadConter.php (field id): "id,count" — the asset's download count;
// - …/DownloadConterFeed.php (fields id, Count): adds Count to it and answers "id,count"; the counts are kept
//   in DATA_FOLDER/DownloadCounts.txt ("id count" a line; default folder: data/ beside files/), so they last;
// - …/GameDetailFetch.php?id=N: the records of GameDetails.txt (separated by ';') whose ID: is N, joined by ';'.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

static class Program
{
	static string root, countsFile;

	// The folder is found from the program's own place: the first folder above it holding stubs/AssetServer.
	static void Main(string[] args)
	{
		root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "stubs", "AssetServer", "AssetServer.csproj")))
			root = Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(root));
		root = Path.Combine(root, "stubs", "AssetServer");
		string data = args.Length > 1 ? args[1] : Path.Combine(root, "data");
		Directory.CreateDirectory(data);
		countsFile = Path.Combine(data, "DownloadCounts.txt");
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
		listener.Start();
		Console.WriteLine("listening on 127.0.0.1:" + args[0] + ", files in " + Path.Combine(root, "files"));
		while (true) {
			HttpListenerContext context = listener.GetContext();
			try {
				Answer(context.Request, context.Response);
				Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + context.Response.StatusCode);
				context.Response.Close();
			} catch (Exception e) {
				Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " failed: " + e.Message);
				context.Response.Abort();
			}
		}
	}

	static void Answer(HttpListenerRequest request, HttpListenerResponse response)
	{
		NameValueCollection fields = new NameValueCollection(request.QueryString);
		if (request.HasEntityBody)
			using (StreamReader reader = new StreamReader(request.InputStream))
				fields.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
		string path = request.Url.AbsolutePath, file = Path.GetFullPath(Path.Combine(root, "files", path.TrimStart('/')));
		byte[] body;
		if (path.EndsWith("/DownloadConter.php") || path.EndsWith("/DownloadConterFeed.php")) {
			Dictionary<string, long> counts = File.Exists(countsFile) ? File.ReadAllLines(countsFile).Select(l => l.Split(' ')).ToDictionary(p => p[0], p => long.Parse(p[1])) : new Dictionary<string, long>();
			string id = fields["id"];
			counts.TryGetValue(id, out long count);
			if (path.EndsWith("Feed.php")) {
				counts[id] = count += long.Parse(fields["Count"]);
				File.WriteAllLines(countsFile, counts.Select(p => p.Key + " " + p.Value));
			}
			body = Encoding.UTF8.GetBytes(id + "," + count);
		} else if (path.EndsWith("/GameDetailFetch.php")) {
			IEnumerable<string> records = File.ReadAllText(Path.Combine(root, "GameDetails.txt")).Split(';').Select(r => r.Trim());
			body = Encoding.UTF8.GetBytes(string.Join(";", records.Where(r => r.StartsWith("ID:" + fields["id"] + "|"))));
		} else if (File.Exists(file)) {
			body = File.ReadAllBytes(file);
		} else {
			response.StatusCode = 404;
			body = Encoding.UTF8.GetBytes("Not Found");
		}
		response.ContentLength64 = body.Length;
		response.OutputStream.Write(body, 0, body.Length);
	}
}
