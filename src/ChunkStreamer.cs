/*
 * Keeps the chunks around a set of observers loaded, lit, meshed and shown in the scene, and
 * streams them to remote clients. UpdateObservedChunks turns each observer's chunk position into
 * square rings of chunk keys, splits them into a visual set and a separate collider-only set, and
 * on the server queues missing chunks for the provider and unloads chunks no observer covers.
 * Three low-priority background threads work on snapshots of those sets: one lights chunks, one
 * regenerates meshes, and one picks chunks ready to copy into Unity and collider objects that can
 * go. CopyChunksToUnity drains that pick one chunk at a time, using game objects from a pool that
 * removals refill. The key sets are guarded by isPosCalcRunningLock, the copy and removal queues
 * by locks on themselves, and per-chunk flags by locks on the chunk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class ChunkStreamer : IChunkProviderIndicator {
    private Logger log = new Logger("cm", false);

    private IChunkProvider cp;
    private World worldData;
    /// <summary>
    /// Number of precomputed rings. Ring i is the border of a (2i+1) by (2i+1) square, so indices 0
    /// to 16 reach out to a 33 by 33 chunk area.
    /// </summary>
    private const int MAX_VIEW_RANGE_DIM = 17;
    /// <summary>
    /// ringPosList[i] holds the offsets on ring i only: 1 offset for i = 0 and 8*i offsets
    /// otherwise. Walking the rings in index order visits chunks from the centre outward.
    /// </summary>
    private List<Vector2i>[] ringPosList;
    /// <summary>
    /// Loop condition for all three background threads. Clearing it makes each thread leave after
    /// its current iteration.
    /// </summary>
    private volatile bool bConstantlyRecreating = false;
    /// <summary>
    /// Guards chunkKeysAround, chunkKeysVisual, chunkKeysColliders and the observer recalculation.
    /// The threads only take it long enough to copy a list.
    /// </summary>
    private object isPosCalcRunningLock = new object();
    /// <summary>
    /// Keys of chunks ready to be copied into Unity objects. The position thread replaces the whole
    /// contents, and the main thread dequeues them in StartDisplayingNextChunk.
    /// </summary>
    private Queue<long> chunksToLight = new Queue<long>();
    /// <summary>
    /// Cluster-0 keys whose collider-only game objects can be taken down. The position thread fills
    /// it and RemoveChunkFromDisplay empties it on the main thread.
    /// </summary>
    private List<long> chunkKeysRemoveVisual = new List<long>();
    /// <summary>
    /// Union of every observer's rings, including the extra lighting ring. The lighting thread
    /// reads it.
    /// </summary>
    private HashSetList<long> chunkKeysAround = new HashSetList<long>();
    /// <summary>
    /// Keys that need a visual mesh. Because of the checks in UpdateObservedChunks, no key is ever
    /// in both this set and chunkKeysColliders.
    /// </summary>
    private HashSetList<long> chunkKeysVisual = new HashSetList<long>();
    private HashSetList<long> chunkKeysColliders = new HashSetList<long>();
    /// <summary>
    /// Union of the observers' chunksAround sets. It is rebuilt only on the server, and chunks
    /// outside it are unloaded when InfiniteTerrain is set.
    /// </summary>
    private HashSet<long> chunkKeysObserverAround = new HashSet<long>();
    /// <summary>
    /// Pool of inactive chunk game objects. It is used as a stack: the last entry is handed out
    /// first.
    /// </summary>
    private List<ChunkGameObject> chunkGameObjectsUnused = new List<ChunkGameObject>();
    private List<ChunkObserver> chunkObservers = new List<ChunkObserver>();
    /// <summary>
    /// Set when an observer is added or removed, so that the next UpdateObservedChunks rebuilds the
    /// key sets even if no observer moved.
    /// </summary>
    private bool bChunkObserverAddedOrRemoved;
    /// <summary>
    /// Chunks already taken out of cluster 0 whose unload had to wait because they were locked.
    /// UpdateObservedChunks retries them on each call.
    /// </summary>
    private List<Chunk> chunksToUnloadPop = new List<Chunk>();
    /// <summary>
    /// Keys of chunks missing on the server, in ring order (nearest first). GetNextChunkToProvide
    /// hands them out one at a time.
    /// </summary>
    private Queue<long> chunksToProvidePush = new Queue<long>();
    private AutoResetEvent isPosCalcRunningAutoResetEvent = new AutoResetEvent(false);
    /// <summary>
    /// The list and the hash set are rebuilt together: the hash set rejects duplicates from
    /// overlapping observers, and the list keeps the order in which keys were found.
    /// </summary>
    private List<long> data_chunkKeysProvideList = new List<long>();
    private HashSet<long> data_chunkKeysProvideHashSet = new HashSet<long>();
    private List<long> chunkKeysLightingQueue = new List<long>();
    /// <summary>
    /// Set by UpdateObservedChunks to ask the position thread and the regeneration thread to take
    /// fresh snapshots of the key sets. Each thread clears its own flag when it copies.
    /// </summary>
    private volatile bool bCalcPositionsCheck = true;
    private volatile bool bRegenerateCheck = true;
    /// <summary>
    /// Reused buffer returned by GetDisplayedChunkGameObjects. Each call replaces its contents.
    /// </summary>
    private List<ChunkGameObject> chunkGameObjectArrayCopy = new List<ChunkGameObject>();

    /// <summary>
    /// When true, cluster-0 chunks that only need a collision mesh are taken off display once they
    /// and their eight neighbours hold no entities.
    /// </summary>
    public static bool GenerateCollidersOnlyAroundEntites = true;

    public bool InfiniteTerrain { get; set; }
    public IChunkProvider ChunkProvider { get { return cp; } }



    /// <summary>
    /// Precomputes the ring offsets. For i = 1 the loops visit the 3 by 3 square and keep only the
    /// 8 cells with a coordinate equal to -1 or 1. The rings are symmetric, so storing (z, x) and
    /// later reading them as x then y visits the same cells.
    /// </summary>
    public ChunkStreamer() {
        ringPosList = new List<Vector2i>[MAX_VIEW_RANGE_DIM];
        for (int i = 0; i < MAX_VIEW_RANGE_DIM; i++) {
            ringPosList[i] = new List<Vector2i>();
            for (int z = -i; z <= i; z++) {
                for (int x = -i; x <= i; x++) {
                    if (z == -i || z == i || x == -i || x == i) {
                        ringPosList[i].Add(new Vector2i(z, x));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stops the threads, gives them a short time to leave their loops, and then destroys the game
    /// objects that are in the pool.
    /// </summary>
    public void Shutdown() {
        StopThreads();
        System.Threading.Thread.Sleep(100);
        foreach (ChunkGameObject chunk3D in chunkGameObjectsUnused) {
            chunk3D.Cleanup();
            UnityEngine.Object.Destroy(chunk3D.gameObject);
        }
    }

    public void Initialize(World _WorldData, IChunkProvider _cp, bool _bInfiniteWorld) {
        worldData = _WorldData;
        cp = _cp;
        InfiniteTerrain = _bInfiniteWorld;
    }

    /// <summary>
    /// Only cluster 0 is checked, whatever cluster the chunk belongs to.
    /// </summary>
    public bool IsChunkDisplayed(Chunk _chunk) {
        return worldData.ChunkClusters[0].DisplayedChunkGameObjects.ContainsKey(_chunk.Key);
    }




    /// <summary>
    /// The new observer gets chunk keys on the next UpdateObservedChunks, because the added flag
    /// forces a rebuild there.
    /// </summary>
    public ChunkObserver AddChunkObserver(UnityEngine.Vector3 _initialPosition, bool _bBuildVisualMeshAround, int _viewDim, int _entityIdToSendChunksTo) {
        ChunkObserver newObs = new ChunkObserver(_initialPosition, _bBuildVisualMeshAround, _viewDim, _entityIdToSendChunksTo);
        Log.Out(string.Format("Adding observed entity: {0}, {1}, {2}", newObs.id, _initialPosition, _viewDim));
        chunkObservers.Add(newObs);
        bChunkObserverAddedOrRemoved = true;
        return newObs;
    }

    /// <summary>
    /// Matches by id rather than by reference and removes only the first match.
    /// </summary>
    public void RemoveChunkObserver(ChunkObserver _chunkObserver) {
        Log.Out("Removing observed entity " + _chunkObserver.id);
        for (int i = 0; i < chunkObservers.Count; i++) {
            if (chunkObservers[i].id == _chunkObserver.id) {
                chunkObservers.RemoveAt(i);
                bChunkObserverAddedOrRemoved = true;
                break;
            }
        }
    }

    List<NetPackage> chunksToSend = new List<NetPackage>();
    List<long> chunkKeysRemoveAfter = new List<long>();
    /// <summary>
    /// For each observer linked to an entity, this first tells the client to drop chunks that left
    /// its range and forgets them, then sends at most one new chunk per call. The new chunk is the
    /// first in ring order that exists locally and needs no light calculation. Missing or unlit
    /// chunks stay unsent and are tried again on a later call.
    /// </summary>
    public void SendChunksToClients(bool _bCalculated, NetServer _netServer) {
        chunkKeysRemoveAfter.Clear();

        for (int i = 0; i < chunkObservers.Count; i++) {
            if (chunkObservers[i].entityIdToSendChunksTo == EntityAlive.InvalidEntityId) {
                continue;
            }


            ChunkObserver oldObs = chunkObservers[i];

            //remove into list
            chunksToSend.Clear();
            chunkKeysRemoveAfter.Clear();
            foreach (long chunkKey in oldObs.chunksLoaded) {
                // chunksLoaded records what the client already has, while chunksAround is what it
                // should have after the last UpdateObservedChunks.
                if (!oldObs.chunksAround.hashSet.Contains(chunkKey)) {
                    chunksToSend.Add(new RemoveChunkPacket(chunkKey));
                    chunkKeysRemoveAfter.Add(chunkKey);
                }
            }
            if (chunksToSend.Count > 0) {
                SingletonMonoBehaviour<ConnectionManager>.Instance.SendToConnectedClients(chunkObservers[i].entityIdToSendChunksTo, NetPackage.NetPackageManager.PackageType.ChunkData, chunksToSend);
            }
            // Removal happens after the loop because chunksLoaded cannot be changed while the
            // foreach is enumerating it.
            for (int j = 0; j < chunkKeysRemoveAfter.Count; j++) {
                oldObs.chunksLoaded.Remove(chunkKeysRemoveAfter[j]);
            }

            //add into list
            chunksToSend.Clear();
            for (int j = 0; j < oldObs.chunksAround.list.Count; j++) {
                long chunkKey = oldObs.chunksAround.list[j];
                if (!oldObs.chunksLoaded.Contains(chunkKey)) {
                    Chunk chunk = worldData.ChunkClusters[0].GetChunkSync(chunkKey);
                    if (chunk != null && !chunk.NeedsLightCalculation) {
                        chunksToSend.Add(new ChunkSend(chunk));
                        oldObs.chunksLoaded.Add(chunkKey);
                    }
                    // Ends the scan after the first chunk sent, which limits each observer to one
                    // chunk per call.
                    if (chunksToSend.Count >= 1) {
                        break;
                    }
                }
            }
            if (chunksToSend.Count > 0) {
                SingletonMonoBehaviour<ConnectionManager>.Instance.SendToConnectedClients(chunkObservers[i].entityIdToSendChunksTo, NetPackage.NetPackageManager.PackageType.ChunkData, chunksToSend);
            }
        }

    }

    /// <summary>
    /// Starts the three worker threads at lowest priority. Clearing bConstantlyRecreating in
    /// StopThreads ends all of them.
    /// </summary>
    public void StartThreads() {
        bConstantlyRecreating = true;
        System.Threading.Thread thread_Regenerating = ThreadMaster.Create("thread_Regenerating", threadIdle_Regenerating);
        thread_Regenerating.Priority = System.Threading.ThreadPriority.Lowest;
        thread_Regenerating.Start();

        System.Threading.Thread thread_Lighting = ThreadMaster.Create("thread_Lighting", threadIdle_Lighting);
        thread_Lighting.Priority = System.Threading.ThreadPriority.Lowest;
        thread_Lighting.Start();

        System.Threading.Thread thread_CalcChunkPositions = ThreadMaster.Create("thread_CalcChunkPositions", threadIdle_CalcChunkPositions);
        thread_CalcChunkPositions.Priority = System.Threading.ThreadPriority.Lowest;
        thread_CalcChunkPositions.Start();
    }

    public void StopThreads() {
        bConstantlyRecreating = false;
        // Wakes anything waiting on the event, so that it sees the cleared flag. The short sleep
        // lets the threads get to their exit checks.
        isPosCalcRunningAutoResetEvent.Set();
        System.Threading.Thread.Sleep(20);
    }

    /// <summary>
    /// State of the copy in progress, kept across CopyChunksToUnity calls: the chunk being copied,
    /// its target object, whether the copy is done in one step, and the index returned by
    /// CreateFromChunkStart.
    /// </summary>
    Chunk chunkToDisplay = null;
    ChunkGameObject chunkGoToDisplayTo;
    bool bDisplayingAll;
    int indexNextToDisplay;

    /// <summary>
    /// Takes the next ready key and binds that chunk to a game object. A chunk not yet displayed
    /// gets a pooled object and is copied step by step. A chunk already displayed reuses its object
    /// and is copied completely in one call. If the chunk is missing or locked, nothing is started.
    /// </summary>
    private void StartDisplayingNextChunk() {
        int clrIdx = 0;
        Chunk chunk = null;
        lock (chunksToLight) {
            if (chunksToLight.Count == 0) {
                return;
            }
            long chunkKey = chunksToLight.Dequeue();
            // The cluster index is taken from the key itself, so queued keys from any cluster
            // resolve to their own cluster.
            clrIdx = WorldChunkCache.extractClrIdx(chunkKey);
            chunk = worldData.ChunkClusters[clrIdx].GetChunkSync(chunkKey);
            if (chunk == null) {
                return;
            }
        }
        lock (chunk) {
            if (!chunk.IsLocked) {
                // CopyingInProgress is set under the chunk lock, so that the IsLocked check and
                // the claim happen together.
                chunk.CopyingInProgress = true;
                chunkToDisplay = chunk;
            }
        }
        if (chunkToDisplay== null) {
            return;
        }

        if (!worldData.ChunkClusters[clrIdx].DisplayedChunkGameObjects.ContainsKey(chunkToDisplay.Key)) {
            chunkGoToDisplayTo = GetUnusedChunk3DObject(worldData.ChunkClusters[clrIdx].ParentTransform, clrIdx == 0);
            chunkGoToDisplayTo.SetChunk(chunkToDisplay, worldData.ChunkClusters[clrIdx]);
            chunkGoToDisplayTo.gameObject.SetActive(true);

            bDisplayingAll = false;
            worldData.ChunkClusters[clrIdx].DisplayedChunkGameObjects[chunkToDisplay.Key] = chunkGoToDisplayTo;
        } else {
            chunkGoToDisplayTo = worldData.ChunkClusters[clrIdx].DisplayedChunkGameObjects[chunkToDisplay.Key];
            bDisplayingAll = true;
        }
        chunkToDisplay.OnDisplay(worldData, chunkGoToDisplayTo.m_EntityBlock.transform, worldData.ChunkClusters[clrIdx]);

        // A result of -1 from CreateFromChunkStart means there is nothing to copy, so the chunk is
        // released right away and the next call starts another one.
        if ((indexNextToDisplay = chunkGoToDisplayTo.CreateFromChunkStart(log)) == -1) {
            chunkToDisplay.CopyingInProgress = false;
            chunkToDisplay = null;
        }
    }
    /// <summary>
    /// Takes down the collider-only objects the position thread chose. Only chunks that are still
    /// loaded, have no builder failure and are still displayed are handled. Resetting
    /// IsCollisionMeshGenerated and setting NeedsRegeneration means the chunk is rebuilt if it
    /// comes back into range. The keys all come from cluster 0, which matches
    /// RemoveChunkFromDisplayImpl.
    /// </summary>
    private void RemoveChunkFromDisplay() {
        lock (chunkKeysRemoveVisual) {
            for (int i = 0; i < chunkKeysRemoveVisual.Count; i++) {
                ChunkCluster cc = worldData.ChunkClusters[WorldChunkCache.extractClrIdx(chunkKeysRemoveVisual[i])];
                long chunkKey = chunkKeysRemoveVisual[i];
                Chunk chunk = cc.GetChunkSync(chunkKey);
                if (chunk != null && !chunk.bBuilderFailed && cc.DisplayedChunkGameObjects.ContainsKey(chunkKey)) {
                    chunk.OnHide();
                    RemoveChunkFromDisplayImpl(chunkKey);
                    chunk.IsCollisionMeshGenerated = false;
                    chunk.NeedsRegeneration = true;
                }
            }
            chunkKeysRemoveVisual.Clear();
        }
    }

    /// <summary>
    /// Main-thread step that advances the copy by one part per call. It returns false only when
    /// nothing is being copied and no chunk is waiting, so the caller can stop calling for this
    /// frame.
    /// </summary>
    public bool CopyChunksToUnity() {
        if (chunkKeysRemoveVisual.Count > 0) {
            RemoveChunkFromDisplay();
        }

        if (chunkToDisplay == null) {
            StartDisplayingNextChunk();
        }
        if (chunkToDisplay == null) {
            return chunksToLight.Count > 0;
        }

        int mnLayerIdx = 0;
        int mnLayerIdxTo = MeshDescription.meshes.Length - 1;
        int mnQuadIdxTo = 0;
        int mnUvIdxTo = 0;
        bool bResult = false;
        // In the one-step path bResult stays false, so a full copy always finishes in the same
        // call. In the stepwise path CreateFromChunkNext returns true while more parts remain.
        if (bDisplayingAll) {
            chunkGoToDisplayTo.CreateFromChunkAll(out mnQuadIdxTo, out mnUvIdxTo);
        } else {
            bResult = chunkGoToDisplayTo.CreateFromChunkNext(out mnLayerIdx, out mnLayerIdxTo, out mnQuadIdxTo, out mnUvIdxTo);
        }
        if (!bResult) {
            chunkGoToDisplayTo.CreateFromChunkEnd();

            //end
            chunkToDisplay.CopyingInProgress = false;
            // Marks the collision mesh as present. The position thread uses this to decide when a
            // collider-only object may be removed again.
            chunkToDisplay.IsCollisionMeshGenerated = true;
            chunkToDisplay = null;
        }

        return true;
    }


    /// <summary>
    /// Lighting worker. On every pass it copies the current around-keys under the lock and lets
    /// each non-null cluster light its next chunk from that list. It sleeps 5 ms after doing work
    /// and 10 ms when idle.
    /// </summary>
    private void threadIdle_Lighting() {
        try {
            while (bConstantlyRecreating) {
                bool somethingHappened = false;

                for (int i = 0; i < worldData.ChunkClusters.Count; i++) {
                    if (worldData.ChunkClusters[i] == null) {
                        continue;
                    }
                    chunkKeysLightingQueue.Clear();
                    lock (isPosCalcRunningLock) {
                        chunkKeysLightingQueue.AddRange(chunkKeysAround.list);
                    }
                    if (worldData.ChunkClusters[i].LightNextChunk(chunkKeysLightingQueue, log)) {
                        somethingHappened = true;
                    }
                }
                if (somethingHappened) {
                    System.Threading.Thread.Sleep(5);
                } else {
                    System.Threading.Thread.Sleep(10);
                }
            }
        } catch (System.Exception e) {
            log.Error("ERROR: "+ e);
            Log.Exception(e);
        }
        log.Out("Exited thread_Lighting");
        ThreadMaster.Remove(System.Threading.Thread.CurrentThread.Name);
    }

    //determines what chunk to display next, runs in background
    private void threadIdle_CalcChunkPositions()
    {
        List<long> chunkKeysVisualTemp = new List<long>();
        List<long> chunkKeysCollidersTemp = new List<long>();
        List<long> chunkKeysLightFilling = new List<long>();
        List<long> chunkKeysToRemove = new List<long>();
        int clrIdx = 0;
        Chunk[] cachedNeighbors = new Chunk[8];
        try {
            while (bConstantlyRecreating) {
                // The snapshots are retaken only after UpdateObservedChunks has changed the sets.
                // Between updates the thread keeps reusing the old copies.
                if (bCalcPositionsCheck) {
                    bCalcPositionsCheck = false;
                    chunkKeysVisualTemp.Clear();
                    lock (isPosCalcRunningLock) {
                        chunkKeysVisualTemp.AddRange(chunkKeysVisual.list);
                    }
                    chunkKeysCollidersTemp.Clear();
                    lock (isPosCalcRunningLock) {
                        chunkKeysCollidersTemp.AddRange(chunkKeysColliders.list);
                    }
                }
                if (clrIdx == 0) {
                    chunkKeysLightFilling.Clear();
                    chunkKeysToRemove.Clear();
                }

                clrIdx++;
                clrIdx %= worldData.ChunkClusters.Count;
                ChunkCluster cluster = worldData.ChunkClusters[clrIdx];
                if (cluster == null) {
                    continue;
                }

                // Visual and collider keys are walked in lockstep, so the ready list mixes nearby
                // visual and collider chunks instead of finishing one set first. At most 100 ready
                // keys are gathered per pass.
                int maxCount = BlockHelper.FastMax(chunkKeysVisualTemp.Count, chunkKeysCollidersTemp.Count);
                int indexInvisible = 0;
                int indexVisible = 0;
                int indexRemove = 0;
                for (int i = 0; i < maxCount; i++) {
                    if (indexInvisible < chunkKeysVisualTemp.Count) {
                        long key = cluster.ToLocalKey(chunkKeysVisualTemp[indexInvisible]);
                        if (chunkKeysLightFilling.Count < 100 && GetChunkToFill(key, clrIdx) != null) {
                            chunkKeysLightFilling.Add(WorldChunkCache.MakeChunkKey(key, clrIdx));
                        }
                        indexInvisible++;
                    }
                    if (chunkKeysLightFilling.Count < 100 && indexVisible < chunkKeysCollidersTemp.Count) {
                        long key = cluster.ToLocalKey(chunkKeysCollidersTemp[indexVisible]);
                        if (GetChunkToFill(key, clrIdx) != null) {
                            chunkKeysLightFilling.Add(WorldChunkCache.MakeChunkKey(key, clrIdx));
                        }
                        indexVisible++;
                    }
                    // Removal candidates come only from cluster 0: collider-only chunks whose
                    // collision mesh exists, whose eight neighbours are all loaded, and none of
                    // which hold entities.
                    if (GenerateCollidersOnlyAroundEntites && clrIdx == 0 && indexRemove < chunkKeysCollidersTemp.Count) {
                        long key = cluster.ToLocalKey(chunkKeysCollidersTemp[indexRemove]);
                        Chunk chunk = cluster.GetChunkSync(key);
                        if (chunk != null && chunk.IsCollisionMeshGenerated && chunk.NeedsOnlyCollisionMesh && !chunk.bBuilderFailed) {
                            if (cluster.GetNeighborChunks(chunk, cachedNeighbors) && !cluster.HasAnyChunkEntities(cachedNeighbors)) {
                                chunkKeysToRemove.Add(chunk.Key);
                            }
                        }
                        indexRemove++;
                    }
                }

                // If a new update arrived during this pass, the results are stale and are not
                // published. The loop then runs again without sleeping and takes fresh snapshots.
                if (!bCalcPositionsCheck) {
                    lock (chunksToLight) {
                        chunksToLight.Clear();
                        for (int i = 0; i < chunkKeysLightFilling.Count; i++) {
                            chunksToLight.Enqueue(chunkKeysLightFilling[i]);
                        }
                    }
                    lock (chunkKeysRemoveVisual) {
                        chunkKeysRemoveVisual.Clear();
                        chunkKeysRemoveVisual.AddRange(chunkKeysToRemove);
                    }

                    System.Threading.Thread.Sleep(20);
                }
            }
        } catch (System.Exception e) {
            log.Error("ERROR: " + e);
            Log.Exception(e);
        }
        log.Out("Exited thread_CalcChunkPositions");
        ThreadMaster.Remove(System.Threading.Thread.CurrentThread.Name);
    }

    /// <summary>
    /// Regeneration worker. It rebuilds meshes for visual keys first and then for collider keys,
    /// passing true for the collider list. It backs off while at least 1000 mesh layers exist and
    /// fewer than 30 are pooled.
    /// </summary>
    private void threadIdle_Regenerating() {
        List<long> chunkKeysVisualTemp = new List<long>();
        List<long> chunkKeysColliderTemp = new List<long>();
        try {
            while (bConstantlyRecreating) {
                if (VoxelMeshLayer.InstanceCount >= 1000 && ChunkMemoryPools.poolVML.GetPoolSize() < 30) {
                    System.Threading.Thread.Sleep(15);
                    continue;
                }
                if (bRegenerateCheck) {
                    bRegenerateCheck = false;
                    chunkKeysVisualTemp.Clear();
                    lock (isPosCalcRunningLock) {
                        chunkKeysVisualTemp.AddRange(chunkKeysVisual.list);
                    }
                    chunkKeysColliderTemp.Clear();
                    lock (isPosCalcRunningLock) {
                        chunkKeysColliderTemp.AddRange(chunkKeysColliders.list);
                    }
                }

                bool somethingHappened = false;

                for (int i = 0; i < worldData.ChunkClusters.Count; i++) {
                    if (worldData.ChunkClusters[i] == null) {
                        continue;
                    }
                    Chunk chunk = worldData.ChunkClusters[i].RegenerateNextChunk(chunkKeysVisualTemp, false, log);
                    if (chunk != null) {
                        somethingHappened = true;
                    }
                }
                // The sleep length depends on whether the visual pass found work: 8 ms if it did,
                // 16 ms if it did not. The collider pass adds 8 ms only when it found nothing.
                if (somethingHappened) {
                    System.Threading.Thread.Sleep(8);
                } else {
                    System.Threading.Thread.Sleep(16);
                }

                somethingHappened = false;
                for (int i = 0; i < worldData.ChunkClusters.Count; i++) {
                    if (worldData.ChunkClusters[i] == null) {
                        continue;
                    }
                    Chunk chunk = worldData.ChunkClusters[i].RegenerateNextChunk(chunkKeysColliderTemp, true, log);
                    if (chunk != null) {
                        somethingHappened = true;
                    }
                }
                if (!somethingHappened) {
                    System.Threading.Thread.Sleep(8);
                }
            }
        } catch (System.Exception e) {
            log.Error("ERROR: "+ e);
            Log.Exception(e);
        }
        log.Out("Exited thread_Regenerating");
        ThreadMaster.Remove(System.Threading.Thread.CurrentThread.Name);
    }


    /// <summary>
    /// With all three sets empty, RemoveOutOfRangeChunks takes every displayed cluster-0 object off
    /// screen. The observer positions are then set to a y of -1, which never matches a computed
    /// position (y is always 0), so the next UpdateObservedChunks rebuilds everything.
    /// </summary>
    public void ResetChunks() {
        lock (isPosCalcRunningLock) {
            chunkKeysVisual.Clear();
            chunkKeysAround.Clear();
            chunkKeysColliders.Clear();
        }
        RemoveOutOfRangeChunks();

        lock (worldData.ChunkClusters[0].GetSyncRoot()) {
            worldData.ChunkClusters[0].Clear();
        }
        for (int i = chunkObservers.Count - 1; i >= 0; i--) {
            chunkObservers[i].curChunkPos = new Vector3i(0, -1, 0);
        }
        cp.ReloadAllChunks();
    }

    /// <summary>
    /// Returns the live set, not a copy. Its contents change on the next server-side update.
    /// </summary>
    public HashSet<long> GetChunksAroundAll() {
        return chunkKeysObserverAround;
    }

    /// <summary>
    /// Rebuilds all key sets when an observer changed chunk, an observer was added or removed, or
    /// the caller forces it. It returns false when nothing needed rebuilding. Deferred unloads are
    /// retried first on every call, whether or not a rebuild follows.
    /// </summary>
    public bool UpdateObservedChunks(bool _bForceUpdate) {
        lock (isPosCalcRunningLock) {
            for(int i = chunksToUnloadPop.Count - 1; i >= 0; i--) {
                Chunk chunk = chunksToUnloadPop[i];
                bool bUnload = false;
                lock (chunk) {
                    // A chunk still locked by something other than its own unloading stays in the
                    // list for a later call.
                    if (!chunk.IsLockedExceptUnloading) {
                        bUnload = true;
                    }
                }
                if (bUnload) {
                    chunksToUnloadPop.RemoveAt(i);
                    chunk.NeedsRegeneration = true;
                    cp.OnUnloadChunk(chunk);
                }
            }
            
            _bForceUpdate = _bForceUpdate || bChunkObserverAddedOrRemoved;
            bChunkObserverAddedOrRemoved = false;
            // Every observer's curChunkPos is updated, also after one of them forced the update.
            for (int i = 0; i < chunkObservers.Count; i++) {
                UnityEngine.Vector3 v = chunkObservers[i].position;
                // Observer position in chunk coordinates. Floor is applied before the conversion,
                // so negative fractional positions map to the chunk below, not toward zero.
                Vector3i pos = new Vector3i(World.toChunkXZ(BlockHelper.Fastfloor(v.x)), 0, World.toChunkXZ(BlockHelper.Fastfloor(v.z)));
                if (!pos.Equals(chunkObservers[i].curChunkPos)) {
                    _bForceUpdate = true;
                }
                chunkObservers[i].curChunkPos = pos;
            }
            if (!_bForceUpdate) {
                return false;
            }
            int total = worldData.ChunkClusters[0].Count() + chunksToProvidePush.Count;
            log.Begin("DETERMINE", " observed=" + chunkObservers.Count + " cache=" + worldData.ChunkClusters[0].Count() + " toload=" + chunksToProvidePush.Count + " displayed=" + worldData.ChunkClusters[0].DisplayedChunkGameObjects.Count + " sum=" + total);

            chunkKeysVisual.Clear();
            chunkKeysColliders.Clear();
            chunkKeysAround.Clear();
            data_chunkKeysProvideHashSet.Clear();
            data_chunkKeysProvideList.Clear();
            for (int i = 0; i < chunkObservers.Count; i++) {
                chunkObservers[i].chunksAround.Clear();
            }

            // Rings are the outer loop and observers the inner one. This puts nearer chunks of all
            // observers ahead of farther ones in the provide, visual and collider lists. With
            // viewDim 5 an observer covers rings 0 to 6, a 13 by 13 area of 169 chunks.
            for (int dim = 0; dim < MAX_VIEW_RANGE_DIM; dim++) {
                for (int obsIdx = 0; obsIdx < chunkObservers.Count; obsIdx++) {
                    ChunkObserver obs = chunkObservers[obsIdx];
                    if (dim > obs.viewDim + 1) {
                        //only visibleDim+1 chunks need lighting
                        continue;
                    }
                    for (int xzi = 0; xzi < ringPosList[dim].Count; xzi++) {
                        int chunkX = obs.curChunkPos.x + ringPosList[dim][xzi].x;
                        int chunkZ = obs.curChunkPos.z + ringPosList[dim][xzi].y;
                        long chunkKeyPos = WorldChunkCache.MakeChunkKey(chunkX, chunkZ);
                        //check if chunk needs provide
                        if (UnityEngine.Network.isServer) {
                            bool bChunkExists = worldData.ChunkClusters[0].ContainsChunkSync(chunkKeyPos);
                            if (!bChunkExists && !data_chunkKeysProvideHashSet.Contains(chunkKeyPos)) {
                                data_chunkKeysProvideList.Add(chunkKeyPos);
                                data_chunkKeysProvideHashSet.Add(chunkKeyPos);
                            }
                        }
                        //add visible
                        if (chunkObservers[obsIdx].bBuildVisualMeshAround  && !chunkKeysVisual.hashSet.Contains(chunkKeyPos)) {
                            chunkKeysVisual.Add(chunkKeyPos);
                            if (chunkKeysColliders.hashSet.Contains(chunkKeyPos)) {
                                //visible chunks no longer get collider mesh, and this prevents them from beeing removed
                                chunkKeysColliders.Remove(chunkKeyPos);
                            }
                        }
                        //add for physics
                        if (UnityEngine.Network.isServer && !chunkKeysVisual.hashSet.Contains(chunkKeyPos) && !chunkKeysColliders.hashSet.Contains(chunkKeyPos)) {
                            chunkKeysColliders.Add(chunkKeyPos);
                        }

                        if (!obs.chunksAround.hashSet.Contains(chunkKeyPos)) {
                            obs.chunksAround.Add(chunkKeyPos);
                        }
                        if (!chunkKeysAround.hashSet.Contains(chunkKeyPos)) {
                            chunkKeysAround.Add(chunkKeyPos);
                        }
                    }
                }
            }

            //provide
            if (UnityEngine.Network.isServer) {
                chunkKeysObserverAround.Clear();
                for (int i = 0; i < chunkObservers.Count; i++) {
                    chunkKeysObserverAround.UnionWith(chunkObservers[i].chunksAround.hashSet);
                }

                lock (chunksToProvidePush) {
                    chunksToProvidePush.Clear();
                    for (int i = 0; i < data_chunkKeysProvideList.Count; i++) {
                        chunksToProvidePush.Enqueue(data_chunkKeysProvideList[i]);
                    }
                    // With infinite terrain, every loaded chunk outside all observers' areas is
                    // unloaded. Chunks still locked are taken out of the cluster now, but their
                    // provider unload waits in chunksToUnloadPop.
                    if (InfiniteTerrain) {
                        List<Chunk> curSyncChunks = worldData.ChunkClusters[0].GetChunkArrayCopySync();
                        for (int i = 0; i < curSyncChunks.Count; i++) {
                            Chunk chunk = curSyncChunks[i];
                            long key = chunk.Key;
                            if (chunkKeysObserverAround.Contains(key)) {
                                continue;
                            }
                            //unload chunk
                            chunk.OnUnload(worldData);
                            worldData.ChunkClusters[0].RemoveChunkSync(chunk.Key);
                            if (chunk.IsLockedExceptUnloading) {
                                chunksToUnloadPop.Add(chunk);
                            } else {
                                chunk.NeedsRegeneration = true;
                                cp.OnUnloadChunk(chunk);
                            }
                        }
                    }
                }
            }
        }

        // This runs outside the lock, and takes down displayed cluster-0 objects whose keys are
        // now in neither the visual set nor the collider set.
        RemoveOutOfRangeChunks();

        int total2 = worldData.ChunkClusters[0].Count() + chunksToProvidePush.Count;
        log.End("DETERMINE", "cache=" + worldData.ChunkClusters[0].Count() + " toload=" + chunksToProvidePush.Count + " displayed=" + worldData.ChunkClusters[0].DisplayedChunkGameObjects.Count + " sum=" + total2);

        // Tells both worker threads to take new snapshots of the rebuilt sets.
        bCalcPositionsCheck = true;
        bRegenerateCheck = true;
        return true;
    }


    /// <summary>
    /// Returns long.MaxValue when the queue is empty. Callers must treat that value as "nothing to
    /// provide".
    /// </summary>
    public long GetNextChunkToProvide() {
        lock (chunksToProvidePush) {
            if (chunksToProvidePush.Count > 0) {
                long val = chunksToProvidePush.Dequeue();
                return val;
            }
        }
        return long.MaxValue;
    }


    /// <summary>
    /// Returns the chunk if it is ready to be copied into Unity, otherwise null. In cluster 0 that
    /// is either a chunk not yet displayed with no decoration, lighting or regeneration pending, or
    /// a displayed chunk flagged NeedsCopying. Other clusters qualify only when NeedsCopying is
    /// set. IsLocked is checked again under the chunk lock before returning.
    /// </summary>
    private Chunk GetChunkToFill(long _key, int _clrIdx) {
        Chunk chunk = worldData.ChunkClusters[_clrIdx].GetChunkSync(_key);
        if (chunk == null || chunk.IsLocked) {
            return null;
        }
        bool bIsOld = chunk.NeedsCopying;
        if (_clrIdx != 0 && !bIsOld) {
            return null;
        }

        bool bIsVisual = worldData.ChunkClusters[_clrIdx].DisplayedChunkGameObjects.ContainsKey(chunk.Key);
        bool bIsFilled = !chunk.NeedsDecoration && !chunk.NeedsLightCalculation && !chunk.NeedsRegeneration;

        lock (chunk) {
            if ((!bIsVisual && bIsFilled && !chunk.IsLocked) || (bIsVisual && bIsOld && !chunk.IsLocked)) {
                return chunk;
            }
        }
        return null;
    }


    //copying methods

    public ICollection GetDisplayedChunkGameObjects() {
        chunkGameObjectArrayCopy.Clear();
        for (int i = 0; i < worldData.ChunkClusters.Count; i++) {
            if (worldData.ChunkClusters[i] == null) {
                continue;
            }
            chunkGameObjectArrayCopy.AddRange(worldData.ChunkClusters[i].DisplayedChunkGameObjects.Values);
        }
        return chunkGameObjectArrayCopy;
    }

    public int GetDisplayedChunkGameObjectsCount() {
        int count = 0;
        for (int i = 0; i < worldData.ChunkClusters.Count; i++) {
            if (worldData.ChunkClusters[i] == null) {
                continue;
            }
            count += worldData.ChunkClusters[i].DisplayedChunkGameObjects.Count;
        }
        return count;
    }

    public ICollection GetPooledGameObjects() {
        return chunkGameObjectsUnused;
    }

    /// <summary>
    /// Unloads a cluster-0 chunk at once. If the chunk is locked it is still removed from the
    /// cluster, but the provider's unload is deferred to UpdateObservedChunks through
    /// chunksToUnloadPop. The game object is always released right away.
    /// </summary>
    public void RemoveChunk(long _chunkKey) {
        Chunk chunk = worldData.ChunkClusters[0].GetChunkSync(_chunkKey);
        if (chunk == null) {
            Debug.LogWarning("RemoveChunk: chunk not found " + WorldChunkCache.extractX(_chunkKey) + "/" + WorldChunkCache.extractZ(_chunkKey));
            return;
        }

        long chunkKeyClusterIdx0 = chunk.Key;

        bool bImmediateRemove = true;
        lock (chunk) {
            //if chunk is locked, it may being saved as well, like a save thread, in that case
            //handle the final unload in a later function
            if (chunk.IsLocked) {
                bImmediateRemove = false;
                chunksToUnloadPop.Add(chunk);
            }
            chunk.UnloadingInProgress = true;
        }
        worldData.ChunkClusters[0].RemoveChunkSync(chunk.Key);
        chunk.OnUnload(worldData);

        if (bImmediateRemove) {
            chunk.NeedsRegeneration = true;
            cp.OnUnloadChunk(chunk);
        }

        //remove game object immediatly so it gets no longer displayed
        if (chunkKeyClusterIdx0 != long.MaxValue && worldData.ChunkClusters[0].DisplayedChunkGameObjects.ContainsKey(chunkKeyClusterIdx0)) {
            RemoveChunkFromDisplayImpl(chunkKeyClusterIdx0);
        }
    }


    /// <summary>
    /// Marks first and removes afterwards, so the key collection is not changed while it is being
    /// enumerated. Each removed key goes through RemoveChunkFromDisplayImpl and its object returns
    /// to the pool.
    /// </summary>
    private void RemoveOutOfRangeChunks() {
        foreach (long key in worldData.ChunkClusters[0].DisplayedChunkGameObjects.Keys) {
            if (chunkKeysVisual.hashSet.Contains(key)) {
                //chunk is still observed visually, dont remove
                continue;
            }
            if (chunkKeysColliders.hashSet.Contains(key)) {
                continue;
            }
            worldData.ChunkClusters[0].DisplayedChunkGameObjects.MarkToRemove(key);
        }

        worldData.ChunkClusters[0].DisplayedChunkGameObjects.RemoveAllMarked(delegate (long _key) {
            RemoveChunkFromDisplayImpl(_key);
        });
    }

    /// <summary>
    /// Works only on cluster 0. It deactivates and unbinds the object, drops it from the displayed
    /// map and returns it to the pool for reuse.
    /// </summary>
    private void RemoveChunkFromDisplayImpl(long key) {
        ChunkGameObject chunk3d = worldData.ChunkClusters[0].DisplayedChunkGameObjects[key];
        chunk3d.gameObject.SetActive(false);
        chunk3d.SetChunk(null, null);
        // If the object being removed is the current copy target, the copy is abandoned so
        // CopyChunksToUnity does not write into a pooled object, and the chunk is released.
        if (chunkGoToDisplayTo == chunk3d && chunkToDisplay != null) {
            chunkToDisplay.CopyingInProgress = false;
            chunkToDisplay = null;
        }

        worldData.ChunkClusters[0].DisplayedChunkGameObjects.Remove(key);
        chunkGameObjectsUnused.Add(chunk3d);
    }


    /// <summary>
    /// Takes the last pooled object, creating one when the pool is empty. The object is parented
    /// and reset to the origin. StartDisplayingNextChunk passes true for static only for cluster 0.
    /// </summary>
    private ChunkGameObject GetUnusedChunk3DObject(Transform _parent, bool _bStatic) {
        if (chunkGameObjectsUnused.Count == 0) {
            GameObject go = new GameObject("Chunk (new)");
            chunkGameObjectsUnused.Add(go.AddComponent<ChunkGameObject>());
        }
        if (chunkGameObjectsUnused.Count == 0) {
            return null;
        }
        ChunkGameObject chunk3d = chunkGameObjectsUnused[chunkGameObjectsUnused.Count - 1];
        chunk3d.transform.parent = _parent;
        chunk3d.transform.position = Vector3.zero;
        chunkGameObjectsUnused.RemoveAt(chunkGameObjectsUnused.Count - 1);
        chunk3d.SetStatic(_bStatic);
        return chunk3d;
    }

    /// <summary>
    /// One point that needs chunks around it. chunksAround is rebuilt on every update, while
    /// chunksLoaded keeps the keys already sent to its client.
    /// </summary>
    public class ChunkObserver {
        static int nextId;
        public int id;
        public UnityEngine.Vector3 position;
        public Vector3i curChunkPos;
        public bool bBuildVisualMeshAround;
        public int viewDim;
        public HashSet<long> chunksLoaded;
        public HashSetList<long> chunksAround;
        public int entityIdToSendChunksTo;

        public ChunkObserver(UnityEngine.Vector3 _initialPosition, bool _bBuildVisualMeshAround, int _viewDim, int _entityIdToSendChunksTo) {
            // The ids come from a shared counter starting at 1. RemoveChunkObserver matches
            // observers by this id.
            id = ++nextId;
            entityIdToSendChunksTo = _entityIdToSendChunksTo;
            position = _initialPosition;
            curChunkPos = new Vector3i(World.toChunkXZ(BlockHelper.Fastfloor(_initialPosition.x)), 0, World.toChunkXZ(BlockHelper.Fastfloor(_initialPosition.z)));
            bBuildVisualMeshAround = _bBuildVisualMeshAround;
            viewDim = _viewDim;
            chunksLoaded = new HashSet<long>();
            chunksAround = new HashSetList<long>();
        }
        /// <summary>
        /// Only stores the position. The chunk position and the key sets change on the next
        /// UpdateObservedChunks.
        /// </summary>
        public void SetPosition(UnityEngine.Vector3 _position) {
            this.position = _position;
        }
    }

    /// <summary>
    /// Draws each observer as a small square at its chunk offset from the centre. Z is subtracted
    /// because screen y grows downward. With size 8, chunk (2, -1) is drawn at (middleX + 12,
    /// middleY + 4) with a side of 4. Cyan marks observers that only send chunks to an entity and
    /// build no visual meshes.
    /// </summary>
    public void DebugOnGUI(float middleX, float middleY, int size) {
        for (int i = 0; i < chunkObservers.Count; i++) {
            Color col = Color.white;
            if (!chunkObservers[i].bBuildVisualMeshAround && chunkObservers[i].entityIdToSendChunksTo != EntityAlive.InvalidEntityId) {
                col = Color.cyan;
            }
            Vector3i v = World.worldToBlockPos(chunkObservers[i].position);
            GUIUtils.DrawRect(new Rect(middleX + World.toChunkXZ(v.x) * size - size / 2, middleY - World.toChunkXZ(v.z) * size - size / 2, size / 2, size / 2), col);
        }
    }

}
