/*
 * Streams chunks in and out around the player each frame once it is set up. LoadNeededComponents
 * must be called first: it gathers sibling components and picks master or client strategies for
 * deciding, loading and unloading. After that, Update loads and then unloads chunks whenever the
 * decision maker allows it. In debug mode it instead instantiates all quadrants once.
 */
using Dravirel.Network;
using Dravirel.Singletons;
using UnityEngine;

namespace Dravirel.World
{
    public class ChunkChargeDirector : MonoBehaviour
    {
        private QuadrantManager _quadrantManager;
        private IChunkChargeDecisionMaker _load;
        private Transform _player;
        private ChunkInstantiator _chunkInstantiator;
        private ChunkDestroyer _chunkDestroyer;
        private IChunkLoader _chunkLoader;
        private IChunkUnloader _chunkUnloader;

        private ClientTransformSync _clientTransformSync;

        [Header("Status")]
        public bool componentsLoaded;
        public bool debugMode;
        /// <summary>
        /// Makes sure the debug instantiation of all quadrants starts only once.
        /// </summary>
        bool loadedAll;

        private void Start()
        {

        }

        private void Update()
        {
            if (componentsLoaded)
            {
                if (debugMode)
                {
                    DebugMode();
                    return;
                }
                else
                {
                    LoadChunks();
                }
            }
        }

        /// <summary>
        /// Here loading runs before unloading; the spawn variant below runs them in the opposite
        /// order.
        /// </summary>
        private void LoadChunks()
        {
            if (_load.CanDo())
            {
                _chunkLoader.LoadChunks();
                _chunkUnloader.UnloadChunks();
            }
        }

        private void LoadCunksAtSpawn()
        {
            _chunkUnloader.UnloadChunks();
            _chunkLoader.LoadChunks();
        }

        /// <summary>
        /// A second call returns at once, so the first call fixes the player transform and the
        /// role-specific strategies. Needs QuadrantManager, ChunkInstantiator and ChunkDestroyer on
        /// this GameObject, and a ClientTransformSync on the object tagged NetworkManager.
        /// </summary>
        public void LoadNeededComponents(Transform playerTransform, bool isMasterClient)
        {
            if (componentsLoaded)
                return;

            _player = playerTransform;

            _quadrantManager = GetComponent<QuadrantManager>();
            _chunkInstantiator = GetComponent<ChunkInstantiator>();
            _chunkDestroyer = GetComponent<ChunkDestroyer>();
            _clientTransformSync = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<ClientTransformSync>();
            

            // The master client's strategies use the quadrant manager and the synced client
            // transforms; a client's unloader uses the local player transform.
            if (isMasterClient)
            {
                _load = new MasterSpatialChunkLoadDecisionMaker(_quadrantManager, _clientTransformSync);
                _chunkLoader = new MasterChunkLoader(_quadrantManager, _chunkInstantiator, _clientTransformSync);
                _chunkUnloader = new MasterChunkUnloader(_chunkDestroyer);
            }
            else
            {
                _load = new ClientSpatialChunkDecisionMaker();
                _chunkLoader = new ClientSpatialChunkLoader(_chunkInstantiator);
                _chunkUnloader = new ClientChunkUnloader(_quadrantManager, _player, _chunkDestroyer);
            }

            componentsLoaded = true;
        }

        #region DEBUG METHODS

        /// <summary>
        /// <see cref="LoadAll"/>
        /// </summary>
        private void DebugMode()
        {
            if (debugMode)
            {
                LoadAll();
            }
        }

        /// <summary>
        /// <see cref="DebugMode"/>
        /// </summary>
        private void LoadAll()
        {
            // Starts the coroutine only once; later frames in debug mode still return before
            // normal loading.
            if (debugMode && !loadedAll)
            {
                StartCoroutine(_chunkInstantiator.DEBUG_InstantiateAllQuadrants());
                loadedAll = true;
            }
        }

        #endregion
    }
}
