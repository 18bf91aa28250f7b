// The engine's part, and no more: it makes the GameManager's object, runs frames (each sets the
// frame's length and calls Update on the live behaviours), and stops. The game prints its log.
using System;
using System.Threading;
using UnityEngine;

GameObject game = new GameObject("GameManager");
GameManager gameManager = game.AddComponent<GameManager>();
for (int frame = 0; frame < 200; frame++) {
	Time.deltaTime = 0.05f;
	foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour))) {
		if (behaviour && behaviour.gameObject.activeSelf) {
			behaviour.SendMessage("Update");
		}
	}
	Thread.Sleep(10);
}
Console.WriteLine("World time " + GameClock.Instance.WorldTicks + " ticks, " + gameManager.chunkStreamer.GetDisplayedChunkGameObjectsCount() + " chunks shown");
UnityEngine.Object.Destroy(game);
