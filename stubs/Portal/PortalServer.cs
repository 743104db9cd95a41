// Stand-in for the game's web backend (sign-in and player data server): serves the portal's *.php
// pages over HTTP on the loopback address, from the accounts in accounts.csv.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

/// <summary>
/// Answers POSTed form fields for five page paths, matched without regard to case, from an
/// in-memory copy of a CSV account table, on one background thread. Writes through datasend.php
/// change only that copy and never the file, and any other path gets a 404 with the message as its
/// body.
/// </summary>
public class PortalServer
{
	readonly HttpListener m_listener = new HttpListener();
	readonly List<Dictionary<string, string>> m_accounts = new List<Dictionary<string, string>>();
	readonly string[] m_columns;
	readonly string m_version;

	/// <summary>The version the check accepts: PORTAL_VERSION, else the game's current net version.</summary>
	public PortalServer(int port, string dataFile)
	{
		m_version = Environment.GetEnvironmentVariable("PORTAL_VERSION") ?? "2.0";
		string[] lines = File.ReadAllLines(dataFile);
		m_columns = lines[0].Split(',');
		for (int i = 1; i < lines.Length; i++)
		{
			if (lines[i].Trim().Length == 0) continue;
			string[] values = lines[i].Split(',');
			Dictionary<string, string> account = new Dictionary<string, string>();
			for (int c = 0; c < m_columns.Length; c++) account[m_columns[c]] = values[c];
			m_accounts.Add(account);
		}
		m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
	}

	public void Start()
	{
		m_listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		while (m_listener.IsListening)
		{
			HttpListenerContext context;
			try { context = m_listener.GetContext(); }
			catch (Exception) { return; }
			string reply;
			int status = 200;
			try { reply = Answer(context.Request.Url.AbsolutePath, ReadForm(context.Request)); }
			catch (KeyNotFoundException e) { status = 404; reply = e.Message; }
			byte[] body = Encoding.UTF8.GetBytes(reply);
			context.Response.StatusCode = status;
			context.Response.ContentType = "text/plain";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	static Dictionary<string, string> ReadForm(HttpListenerRequest request)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
		foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split('=', 2);
			form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
		}
		return form;
	}

	Dictionary<string, string> Account(string column, string value)
	{
		lock (m_accounts)
			foreach (Dictionary<string, string> a in m_accounts) if (a[column] == value) return a;
		return null;
	}

	static string Field(Dictionary<string, string> form, string name)
	{
		string value;
		return form.TryGetValue(name, out value) ? value : string.Empty;
	}

	string Answer(string path, Dictionary<string, string> form)
	{
		Dictionary<string, string> account;
		switch (path.ToLowerInvariant())
		{
			case "/versioncheck.php":
				return Field(form, "version") == m_version ? "1" : "0";
			case "/webplayer/login.php":
				account = Account("name", Field(form, "name"));
				if (account == null) return "Username not found";
				return account["password"] == Field(form, "password") ? "Success" : "Password incorrect";
			case "/webplayer/getid.php":
				account = Account("name", Field(form, "name"));
				return account == null ? string.Empty : account["id"];
			case "/webplayer/datarequest.php":
				account = Account("id", Field(form, "playerID"));
				string column = Field(form, "columnName");
				if (account == null || !account.ContainsKey(column)) return string.Empty;
				lock (m_accounts) return account[column];
			case "/webplayer/datasend.php":
				account = Account("id", Field(form, "playerID"));
				column = Field(form, "columnName");
				if (account == null || !account.ContainsKey(column) || column == "id" || column == "name") return "Failed";
				lock (m_accounts) account[column] = Field(form, "value");
				return "Success";
		}
		throw new KeyNotFoundException("No page " + path);
	}

	/// <summary>Serves on 127.0.0.1 at the port given (default 8087) until stopped.</summary>
	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8087;
		PortalServer server = new PortalServer(port, Path.Combine(AppContext.BaseDirectory, "accounts.csv"));
		server.Start();
		Console.WriteLine("Portal stand-in serving on http://127.0.0.1:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}
}
