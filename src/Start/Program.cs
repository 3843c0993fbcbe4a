using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: registers the scenes and prefabs, loads Boot and plays, reading one command a line.
/// Arguments: the folder for saved data and the seed for Random.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string dataPath = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameData");
		int seed = 1;
		if(args.Length > 1 && !int.TryParse(args[1], out seed))
		{
			Console.Error.WriteLine("usage: Game [saved-data folder] [random seed]");
			return 2;
		}

		Directory.CreateDirectory(dataPath);
		EngineHost.PersistentDataPath = dataPath;
		UnityEngine.Random.InitState(seed);

		GameScenes.Register();
		EngineHost.LoadScene("Boot");

		new Host(!Console.IsInputRedirected).Run(Console.In);
		return 0;
	}
}

/// <summary>
/// Runs frames of 1/30 s and plays the commands. Paced to the clock for a person at a terminal;
/// unpaced for piped input, where the game waits between commands so a script plays the same
/// every time.
/// </summary>
public class Host
{
	const int kFramesPerSecond = 30;
	const float kSettleSeconds = 1.2f;
	const float kBootLimitSeconds = 30f;

	const string Usage = "commands: look | click <button> (or Menu/Button) | hold <seconds> | down | up | back | popup <button text> | swipe left|right | wait <seconds> | quit";

	readonly bool mPaced;
	readonly Stopwatch mClock = Stopwatch.StartNew();
	long mFrames;
	bool mDone;

	public Host(bool paced)
	{
		mPaced = paced;
	}

	public void Run(TextReader input)
	{
		Console.WriteLine(Usage);
		// The boot (splash, saved data, store, ads) plays out before the first command is read.
		for(int i = 0; i < kBootLimitSeconds * kFramesPerSecond && !mDone && !Look.MainMenuOpen(); i++)
			Frame();
		Settle();

		if(mPaced)
			RunLive(input);
		else
		{
			string line;
			while(!mDone && (line = input.ReadLine()) != null)
				Execute(line);
		}

		// The engine writes PlayerPrefs when the application ends.
		PlayerPrefs.Save();
		if(EngineHost.QuitRequested)
			Console.WriteLine("The game quit.");
	}

	/// <summary>
	/// At a terminal the game keeps running while the person types.
	/// </summary>
	void RunLive(TextReader input)
	{
		var lines = new BlockingCollection<string>();
		var reader = new Thread(() =>
		{
			string line;
			while((line = input.ReadLine()) != null)
				lines.Add(line);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		while(!mDone)
		{
			if(lines.TryTake(out string line))
				Execute(line);
			else if(lines.IsCompleted)
				break;
			else
				Frame();
		}
	}

	void Execute(string line)
	{
		string[] words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		string command = words.Length > 0 ? words[0].ToLowerInvariant() : string.Empty;
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		Console.WriteLine("> " + line.Trim());

		switch(command)
		{
			case "look":
				Console.Write(Look.Describe());
				return;
			case "click":
				if(arg.Length == 0)
					break;
				Console.WriteLine(Look.Click(arg));
				Settle();
				return;
			case "hold":
				if(!TrySeconds(arg, out float held))
					break;
				EngineHost.SetMouseButton(0, true);
				RunSeconds(held);
				EngineHost.SetMouseButton(0, false);
				Settle();
				return;
			case "down":
			case "up":
				EngineHost.SetMouseButton(0, command == "down");
				Settle();
				return;
			case "back":
				EngineHost.PressKey(KeyCode.Escape);
				Settle();
				return;
			case "popup":
				if(arg.Length == 0)
					break;
				if(!NativeDialogHost.Pick(arg))
					Console.WriteLine("No open dialog has a button \"" + arg + "\".");
				Settle();
				return;
			case "swipe":
				// The store's list scrolls by swiping; a swipe left brings the next tile.
				if(arg != "left" && arg != "right")
					break;
				Swipe(arg == "left" ? 1 : -1);
				Settle();
				return;
			case "wait":
				if(!TrySeconds(arg, out float waited))
					break;
				RunSeconds(waited);
				return;
			case "quit":
				mDone = true;
				return;
		}
		Console.WriteLine(Usage);
	}

	/// <summary>
	/// A finger on the open scroll list: it drags the list by one tile and lets go, and the list
	/// snaps to the tile nearest its middle.
	/// </summary>
	void Swipe(int tiles)
	{
		PagedScrollArea list = Look.OpenScrollList();
		if(list == null || list.Items.Count < 2)
		{
			Console.WriteLine("No open list to swipe.");
			return;
		}
		tk2dUIScrollableArea area = list.ScrollArea;
		float step = 1f / (list.Items.Count - 1);
		float target = Mathf.Clamp01(Mathf.Round(area.Value / step + tiles) * step);
		area.IsBackgroundButtonDown = true;
		area.SwipeCurrVelocity = tiles;
		for(int i = 1; i <= 3; i++)
		{
			Frame();
			area.Value = Mathf.Lerp(area.Value, target, i / 3f);
		}
		area.IsBackgroundButtonDown = false;
		area.SwipeCurrVelocity = 0f;
	}

	static bool TrySeconds(string arg, out float seconds)
	{
		return float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds) && seconds >= 0 && seconds <= 600;
	}

	void Settle()
	{
		RunSeconds(kSettleSeconds);
	}

	void RunSeconds(float seconds)
	{
		int frames = (int)Math.Round(seconds * kFramesPerSecond);
		for(int i = 0; i < frames && !mDone; i++)
			Frame();
	}

	void Frame()
	{
		EngineHost.Step();
		mFrames++;
		if(EngineHost.QuitRequested)
			mDone = true;

		if(mPaced)
		{
			long due = mFrames * 1000 / kFramesPerSecond;
			long now = mClock.ElapsedMilliseconds;
			if(due > now)
				Thread.Sleep((int)(due - now));
			else if(now - due > 1000)
				// Behind by more than a second (a long command): pace from here on.
				mFrames = now * kFramesPerSecond / 1000;
		}
	}
}
