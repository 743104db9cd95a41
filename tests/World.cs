/*
 * Base class for the tests. The constructor starts the portal server once per process and resets
 * engine and room state before each test, and Dispose resets them after. The static helpers wrap
 * Host commands, lookups and frame stepping. Parallel runs are disabled because all tests share
 * this static state.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine for each test; one portal stand-in on a free loopback port for them all.</summary>
public abstract class World : IDisposable
{
	static PortalServer s_portal;
	protected static string s_portalUrl;

	protected World()
	{
		if (s_portal == null)
		{
			// Binding port 0 makes the OS pick a free port, which is released again so the portal
			// server can use it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			s_portal = new PortalServer(port, Path.Combine(AppContext.BaseDirectory, "accounts.csv"));
			s_portal.Start();
			s_portalUrl = "http://127.0.0.1:" + port;
		}
		Environment.SetEnvironmentVariable("PORTAL_URL", s_portalUrl);
		EngineHost.Reset();
		// This state is static, so a test that reached IN_MATCH would otherwise leak it into the
		// next test.
		RoomManager.state = RoomState.NORMAL;
		Scenes.Register();
	}

	public void Dispose() { EngineHost.Reset(); }

	protected static void Run(params string[] lines) { foreach (string line in lines) Host.Execute(line); }
	protected static GameObject Find(string name) { return Host.Find(name); }
	protected static string Text(string name) { return Find(name).GetComponent<UILabel>().text; }
	/// <summary>
	/// GameObject.Find sees only active objects, so this is false for objects that are inactive or
	/// missing.
	/// </summary>
	protected static bool Active(string name) { return GameObject.Find(name) != null; }
	protected static T Make<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }
	protected static void Frames(int count) { EngineHost.RunFrames(count); }
	protected static void NameEntry(string name) { Host.Start(); Run("type \"Name Input\" " + name, "click \"Connect Button\""); }

	/// <summary>Into the match scene the start's way: name entry, the lines given, then quick match.</summary>
	protected static PaintBallManager Match(params string[] before)
	{
		NameEntry("Ann");
		Run(before);
		Run("gui \"Quick Match\"", "frames 2");
		return Find("PaintBallManager").GetComponent<PaintBallManager>();
	}
}
