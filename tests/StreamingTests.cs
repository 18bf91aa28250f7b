/*
 * Tests that the chunk streamer loads, lights, builds and shows the 5 by 5 chunks around the
 * player, swaps chunks when the player moves, rebuilds everything on reset and stops its threads
 * on dispose, and that a client fills its cluster one chunk per frame. Each test steps frames with
 * Game.FramesUntil until the first chunk cluster's displayed objects match an expected key set. It
 * then checks the cluster, the object pool, the threads or the debug GUI colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class StreamingTests {
	private static ChunkCluster cluster(Game _game) {
		return _game.World.ChunkClusters[0];
	}

	/// <summary>The keys of the chunks within the given distance of a chunk.</summary>
	private static HashSet<long> around(int _chunkX, int _chunkZ, int _dim) {
		// With _dim 2 the loops run x and z from -2 to 2, giving 25 keys; around(3, 0, 2) spans
		// chunk x 1 to 5.
		HashSet<long> keys = new HashSet<long>();
		for (int x = -_dim; x <= _dim; x++) {
			for (int z = -_dim; z <= _dim; z++) {
				keys.Add(WorldChunkCache.MakeChunkKey(_chunkX + x, _chunkZ + z));
			}
		}
		return keys;
	}

	private static bool shows(Game _game, HashSet<long> _keys) {
		// Set equality fails on extra displayed chunks as well as on missing ones.
		return cluster(_game).DisplayedChunkGameObjects.Keys.ToHashSet().SetEquals(_keys);
	}

	[Fact]
	public void ChunksAroundThePlayerAreProvidedLitBuiltAndShownNearestFirst() {
		using Game game = new Game();
		List<long> shownOrder = new List<long>();
		Assert.True(Game.FramesUntil(() => {
			// Appends keys in the frame they first appear, so shownOrder keeps the display order.
			shownOrder.AddRange(cluster(game).DisplayedChunkGameObjects.Keys.Where(k => !shownOrder.Contains(k)));
			return shows(game, around(0, 0, 2));
		}));
		// Each key becomes its square ring around chunk 0,0; for example chunk (-2, 1) gives 2.
		List<int> distances = shownOrder.ConvertAll(k => Math.Max(Math.Abs(WorldChunkCache.extractX(k)), Math.Abs(WorldChunkCache.extractZ(k))));
		// Equality with the sorted copy means the ring never decreased from one shown chunk to the
		// next.
		Assert.Equal(distances.OrderBy(d => d), distances);
		Assert.Equal(25, cluster(game).Count());
		foreach (ChunkGameObject shown in cluster(game).DisplayedChunkGameObjects.Values) {
			Assert.False(shown.chunk.NeedsLightCalculation || shown.chunk.NeedsRegeneration);
			// A positive quads[0] means a mesh was built for the chunk.
			Assert.True(shown.quads[0] > 0 && shown.gameObject.activeSelf);
		}
	}

	[Fact]
	public void MovingHidesAndUnloadsWhatFellOutOfRangeAndShowsWhatCameIn() {
		using Game game = new Game();
		Assert.True(Game.FramesUntil(() => shows(game, around(0, 0, 2))));
		// With 16-wide chunks, x -20 lies in chunk column -2, which leaves range after the move.
		game.World.SetBlockRPC(new Vector3i(-20, 4, 8), Game.Block("door"));
		// x 56 is in chunk 3, so the range becomes columns 1 to 5 and columns -2, -1 and 0 drop
		// out.
		game.World.GetLocalPlayer().SetPosition(new Vector3(8f + 16f * 3, 4f, 8f));
		Game.Frames(1);
		// Fifteen chunks left; one new chunk at most may have taken its object from the pool.
		Assert.True(game.gm.chunkStreamer.GetPooledGameObjects().Count >= 14);
		Assert.Subset(around(3, 0, 2), cluster(game).DisplayedChunkGameObjects.Keys.ToHashSet());
		Assert.False(cluster(game).ContainsChunkSync(WorldChunkCache.MakeChunkKey(-2, 0)));
		Assert.True(Game.FramesUntil(() => shows(game, around(3, 0, 2))));

		// The chunk that was changed comes back as it was, also when it is removed while it is
		// being copied.
		game.World.GetLocalPlayer().SetPosition(new Vector3(8f, 4f, 8f));
		long changed = WorldChunkCache.MakeChunkKey(-2, 0);
		// Waits for the copy to start, so the removal below lands while the chunk is being copied.
		Assert.True(Game.FramesUntil(() => cluster(game).GetChunkSync(changed)?.CopyingInProgress == true));
		game.gm.chunkStreamer.RemoveChunk(changed);
		// Chunk (0, 1) has a range of x -2 to 2 and z -1 to 3, which brings chunk (-2, 0) back.
		game.World.GetLocalPlayer().SetPosition(new Vector3(8f, 4f, 8f + 16f));
		Assert.True(Game.FramesUntil(() => shows(game, around(0, 1, 2))));
		Assert.Equal(Game.Block("door"), game.World.GetBlock(-20, 4, 8));
	}

	[Fact]
	public void ResettingBringsEveryChunkBackAndShutdownEndsTheThreads() {
		Game game = new Game();
		Assert.True(Game.FramesUntil(() => shows(game, around(0, 0, 2))));
		game.gm.chunkStreamer.DebugOnGUI(100f, 100f, 10);
		// A local game draws its last debug entry in white, while a server with a client draws
		// cyan.
		Assert.Equal(Color.white, GUIUtils.drawn.Last().color);
		game.gm.chunkStreamer.ResetChunks();
		Assert.Equal(0, cluster(game).Count());
		Assert.Empty(cluster(game).DisplayedChunkGameObjects);
		Assert.True(Game.FramesUntil(() => shows(game, around(0, 0, 2))));
		List<Thread> threads;
		lock (ThreadMaster.Threads) {
			threads = ThreadMaster.Threads.Values.ToList();
		}
		// The running game is expected to register three threads with ThreadMaster.
		Assert.Equal(3, threads.Count);
		game.Dispose();
		// Each thread must finish within five seconds of disposal.
		Assert.All(threads, t => Assert.True(t.Join(5000)));
	}

	[Fact]
	public void AClientGetsAChunkAFrameAndDropsTheChunksThatLeaveItsRange() {
		using Ends ends = new Ends();
		int most = 0;
		int count = cluster(ends.client).Count();
		Assert.True(Game.FramesUntil(() => {
			// most keeps the largest growth in one frame, so the final check of 1 rules out frames
			// that added two chunks.
			most = Math.Max(most, cluster(ends.client).Count() - count);
			count = cluster(ends.client).Count();
			return count == 25;
		}));
		Assert.Equal(1, most);
		// Chunks that arrive whole are no change of the client's, so its provider keeps none it drops.
		Assert.DoesNotContain(cluster(ends.client).GetChunkArrayCopySync(), c => c.isModified);
		ends.ClientPlayer.SetPosition(new Vector3(8f + 16f * 3, 4f, 8f));
		Assert.True(Game.FramesUntil(() => cluster(ends.client).GetChunkArrayCopySync().ConvertAll(c => c.Key).ToHashSet().SetEquals(around(3, 0, 2))));
		Assert.DoesNotContain(WorldChunkCache.MakeChunkKey(-2, 0), cluster(ends.client).DisplayedChunkGameObjects.Keys);
		ends.server.gm.chunkStreamer.DebugOnGUI(100f, 100f, 10);
		Assert.Equal(Color.cyan, GUIUtils.drawn.Last().color);
	}
}
