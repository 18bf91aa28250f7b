using System;
using System.Diagnostics;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, runs its frames and stops it.
/// </summary>
public class Game : IDisposable {
	public readonly GameObject gameObject;

	public readonly GameManager gm;

	public Game(bool _isServer = true) {
		Network.isServer = _isServer;
		gameObject = new GameObject("GameManager");
		gm = gameObject.AddComponent<GameManager>();
		Frames(1);
	}

	public World World {
		get { return gm.World; }
	}

	public static BlockValue Block(string _name, int _meta = 0) {
		return new BlockValue { type = ItemBase.GetItem(_name).type, meta = (byte)_meta };
	}

	public static InventoryField Stack(string _name, int _count) {
		return new InventoryField(ItemBase.GetItem(_name), _count);
	}

	/// <summary>Runs frames of the host's loop: each is one world tick.</summary>
	public static void Frames(int _count, float _seconds = 0.05f) {
		for (int i = 0; i < _count; i++) {
			Time.deltaTime = _seconds;
			foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour))) {
				if (behaviour && behaviour.gameObject.activeSelf) {
					behaviour.SendMessage("Update");
				}
			}
		}
	}

	/// <summary>Runs frames until the condition holds, for at most ten seconds.</summary>
	public static bool FramesUntil(Func<bool> _condition) {
		Stopwatch watch = Stopwatch.StartNew();
		while (!_condition()) {
			if (watch.ElapsedMilliseconds > 10000) {
				return false;
			}
			Frames(1, 0f);
			System.Threading.Thread.Sleep(5);
		}
		return true;
	}

	/// <summary>Runs frames of one world tick each until the condition holds, for at most 2000; returns how many ran, or -1.</summary>
	public static int TicksUntil(Func<bool> _condition) {
		for (int ticks = 0; ticks <= 2000; ticks++) {
			if (_condition()) {
				return ticks;
			}
			Frames(1);
		}
		return -1;
	}

	public void Dispose() {
		UnityEngine.Object.Destroy(gameObject);
	}
}
