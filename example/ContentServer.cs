/*
 * Serves a folder's files over HTTP on the loopback address. Folder climbs from the working
 * directory to the nearest directory holding an Assets folder and returns its Assets/Content path,
 * or ./Assets/Content when there is none. Start takes a free port and runs a background thread
 * that answers each request with the file's bytes or a 404. It then publishes the address, without
 * its trailing slash, in the environment variable. Stop closes the listener, so GetContext throws
 * and the thread ends.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

// Serves a folder over HTTP on 127.0.0.1, as the content server would.
public static class ContentServer
{
	public const string UrlVariable = "CONTENT_SERVER_URL";
	static HttpListener listener;

	public static string Folder()
	{
		var dir = new DirectoryInfo(Directory.GetCurrentDirectory());
		while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "Assets"))) dir = dir.Parent;
		return Path.Combine(dir == null ? "." : dir.FullName, "Assets", "Content");
	}

	// Starts serving the folder and sets the address variable the game reads; returns the address.
	public static string Start(string folder)
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string url = "http://127.0.0.1:" + port + "/";
		listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		var l = listener;
		new Thread(() =>
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = l.GetContext(); } catch { return; }
				string file = Path.Combine(folder, Uri.UnescapeDataString(c.Request.Url.AbsolutePath.TrimStart('/')));
				if (File.Exists(file))
				{
					byte[] b = File.ReadAllBytes(file);
					c.Response.ContentLength64 = b.Length;
					c.Response.OutputStream.Write(b, 0, b.Length);
				}
				else c.Response.StatusCode = 404;
				c.Response.Close();
			}
		}) { IsBackground = true }.Start();
		Environment.SetEnvironmentVariable(UrlVariable, url.TrimEnd('/'));
		return url;
	}

	public static void Stop()
	{
		if (listener != null) listener.Close();
		listener = null;
	}
}
