using System;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using Math = System.Math;
using Random = UnityEngine.Random;


namespace Noyah.Old.World
{
    /// <summary>
    /// Lays out chunkAmount rooms in a row, each placed right after the previous one's measured
    /// size, then instantiates only the rooms near the player.
    /// </summary>
    public class WorldBuilder : MonoBehaviour
    {
        public int chunkAmount = 5;

        #region Private

        public GameObject[] ROOMS = new GameObject[3];
        public GameObject[] ROOMSInstanced = new GameObject[3];
        public Dictionary<int, Vector2> ROOMSBounds = new Dictionary<int, Vector2>();
        public Dictionary<Vector2, Chunk> chunks = new Dictionary<Vector2, Chunk>();
        

        public List<Chunk> chunkList = new List<Chunk>();
        public Dictionary<Vector2, GameObject> activeChunks = new Dictionary<Vector2, GameObject>();

        public List<Chunk> chunksToDelete = new List<Chunk>();

        public GameObject gameBuilderHelper;
        
        public Transform player;

        public Vector2 playerPositionOnLoadChunk;
        
        public float walkDistanceToLoadChunk = 100;
        public float distanceToLoadChunk = 10;
        private float tempDistance;

        private GameObject tempChunkGameObject;

        private Chunk TEMPCHUNK;

        

        #endregion
        
        

        void Start()
        {
            gameBuilderHelper = new GameObject();
            gameBuilderHelper.transform.position = Vector2.zero;
            
            // Instancia quantos rooms eu tenho e pega o tamanho EXATO de cada um deles
            for (int i = 0; i < ROOMS.Length; i++)
            {
                // pega o exato tamanho pelo bound do CompositeCollider do room e destroi a instancia temporaria
                ROOMSInstanced[i] = Instantiate(ROOMS[i],
                    new Vector2(22000, 22000),
                    transform.localRotation);
                
                               

                // Full size (extents * 2) plus the collider offset, stored per room index;
                // CalculatePositionBasedOnBounds uses this as the step to the next room.
                ROOMSBounds.Add(i, (Vector2)(ROOMSInstanced[i].GetComponentInChildren<CompositeCollider2D>().bounds.extents * 2) + ROOMSInstanced[i].GetComponentInChildren<CompositeCollider2D>().offset);
                // Destroy is deferred to the end of the frame, but the bounds have already been
                // read.
                Destroy(ROOMSInstanced[i]);
                // Depois de setar o tamanho vou ter que destuir as instancias criadas, pois elas estavam em posição aleatória
                
            }

            // DEBUG Log dos bounds
            for (int i = 0; i < ROOMSBounds.Count; i++)
            {
                Vector2 bound;
                ROOMSBounds.TryGetValue(i, out bound);

                Debug.Log(bound);
            }
            
            Vector2 roomNeededPosition = Vector2.zero;
            
            for (int i = 0; i < chunkAmount; i++)
            {
                Chunk chunkAuxiliar;
                if (i == 0)
                {
                    // instancia o primeiro room no zero
                    chunkAuxiliar.roomID = (Random.Range(0, ROOMS.Length));
                    chunkAuxiliar.position = gameBuilderHelper.transform.position;
                }
                else
                {
                    // Atualiza o transform do helper pra instanciar envarando pelo sistema de coordenadas local dele
                    gameBuilderHelper.transform.position = roomNeededPosition;
                    
                    chunkAuxiliar.roomID =(Random.Range(0, ROOMS.Length));

                    // Só no segundo que atualiza a posição, pq se atualizar no primeiro não vai instanciar no zero x zero
                    chunkAuxiliar.position = gameBuilderHelper.transform.position;
                }
                
                // Dictionary.Add throws if two chunks end up at the same position, which happens
                // if a room's stored size is zero.
                chunks.Add(chunkAuxiliar.position, chunkAuxiliar);
                chunkList.Add(chunkAuxiliar);

                // The step is taken in the helper's local space from its current position, then y
                // is forced to 0 so every room stays on one row. Example: a room 40 wide placed at
                // x=0 puts the next room at x=40.
                roomNeededPosition =
                    gameBuilderHelper.transform.TransformPoint(CalculatePositionBasedOnBounds(chunkAuxiliar));
                roomNeededPosition.y = 0;

            }

            StartCoroutine(LoadChunks());
        }

        Vector2 CalculatePositionBasedOnBounds(Chunk room)
        {
            Vector2 pos;
            ROOMSBounds.TryGetValue(room.roomID, out pos);

            return pos;
        }


        private void Update()
        {
            
        }

        private void LateUpdate()
        {
            // Reloads only after the player has moved walkDistanceToLoadChunk (100) from the last
            // load point. Each reload starts a new coroutine, so overlapping loads are possible.
            if (Vector2.Distance(player.position, playerPositionOnLoadChunk) >= walkDistanceToLoadChunk)
            {
                Debug.Log("BORA CARREGAR!");
                StartCoroutine(LoadChunks());
            }
        }

        IEnumerator LoadChunks()
        {
            playerPositionOnLoadChunk = player.position;
            
            // carrega SO OS CHUNKS QUE TÃO NA DISTANCIA
            for (int i = 0; i < chunkList.Count; i++)
            {
                TEMPCHUNK = chunkList[i];
                tempDistance = Vector2.Distance(player.position, TEMPCHUNK.position);

                if (tempDistance <= distanceToLoadChunk)
                {
                    // The key check stops a room from being instantiated twice at a position.
                    // Rooms that go out of range are never removed here.
                    if (!activeChunks.ContainsKey(TEMPCHUNK.position))
                        activeChunks.Add(TEMPCHUNK.position,
                            Instantiate(ROOMS[TEMPCHUNK.roomID], TEMPCHUNK.position, transform.rotation));
                }

                // Checks one chunk per frame to spread the cost, so a long list takes as many
                // frames as it has chunks.
                yield return null;
            }

            StopCoroutine(LoadChunks());
        }
    }

    
}
