/*
 * Builds the world from a 7 by 5 grid of biome definitions set in the inspector. Awake publishes
 * the grid to GPS and Start finds the chunk quadrant repository, so Init must be called after
 * Start. Init closes the room on the master, turns each filled grid cell into a concrete biome
 * with its own faction, then runs GenerateWorld. GenerateWorld places every chunk by loading the
 * room prefab chosen by room type and variation, and adds it to the repository. Finally the master
 * loads or saves the world, and chunks are grouped into quadrants.
 */
using System.Collections.Generic;
using Noyah.World;
using Dravirel.Game;
using Photon.Pun;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Dravirel.World
{
    public class WorldMaker : SerializedMonoBehaviour
    {
        /// <summary>
        /// GenerateBiome reads this grid back using each biome's order and vOrder, so those values
        /// must stay within 7 by 5.
        /// </summary>
        public Scriptable.Biome[,] biomes = new Scriptable.Biome[7, 5];
        /// <summary>
        /// Init adds to this list without clearing it, so a second Init call would add every biome
        /// again.
        /// </summary>
        public List<Biome> concreteBiomes = new List<Biome>();

        private ChunkQuadrantRepository _worldChunksRepository;

        public GameObject factionPrefab;

        void Awake()
        {
            // Awake runs before any Start, so other components can read GPS.biomes from their own
            // Start.
            GPS.biomes = biomes;
        }

        // Start is called before the first frame update
        void Start()
        {
            // This needs an object tagged WorldChunksRepository carrying a
            // ChunkQuadrantRepository; otherwise GetComponent on null throws.
            _worldChunksRepository = GameObject.FindGameObjectWithTag("WorldChunksRepository").GetComponent<ChunkQuadrantRepository>();
        }

        public void Init()
        {
            if (PhotonNetwork.IsMasterClient)
            {
                // A closed Photon room accepts no new players; GenerateBiome opens it again.
                PhotonNetwork.CurrentRoom.IsOpen = false;
            }
            
            // Every cell of the grid is visited; null cells produce no biome and no faction, and
            // concreteBiomes is filled row by row.
            for(int i = 0; i < biomes.GetLength(0); i++)
            {
                for(int j = 0; j < biomes.GetLength(1); j++)
                {
                    if(biomes[i, j] != null)
                    {
                        // Each biome receives its grid coordinates and its definition.
                        Biome biome = new BiomeFactory().Create(i, j, biomes[i, j]);
                        concreteBiomes.Add(biome);

                        // One faction object is created per biome, at this object's position and
                        // with no parent.
                        GameObject factionInstance = Instantiate(factionPrefab, this.transform.position, Quaternion.identity);
                        factionInstance.GetComponent<Faction>().Initialize(biome);
                    }
                }
            }

            // GenerateWorld runs directly from here, so the whole world is built in the same frame
            // as Init.
            GenerateWorld();
        }

        public void GenerateWorld()
        {
            // Biomes are generated in the order Init added them.
            foreach(Biome biome in concreteBiomes)
            {
                GenerateBiome(biome);
            }

            if(PhotonNetwork.IsMasterClient)
            {
                // Only the master handles persistence: an existing world has its saved entities
                // loaded, and a new world goes to PersistenceManager.SaveNoyah instead.
                if(Game.World.worldNew == false)
                {
                    _worldChunksRepository.LoadWorldEntities();
                } else
                {
                    PersistenceManager.SaveNoyah();
                }
            }

            // This runs on every client, after GenerateBiome has added all chunks.
            _worldChunksRepository.ConfineAllChunksInQuadrants();
        }

        private void GenerateBiome(Biome biome)
        {
            // The biome's chunk grid is walked row by row; null slots are skipped and never reach
            // the repository.
            int sizeX = biome.chunks.GetLength(0), sizeY = biome.chunks.GetLength(1);
            for (int i = 0; i < sizeX; i++)
            {
                for (int j = 0; j < sizeY; j++)
                {
                    if(biome.chunks[i, j] != null)
                    {
                        Chunk chunk = biome.chunks[i, j];
                        // Every case repeats the same steps and differs only in which room list of
                        // the biome definition it reads. A room type with no case loads no prefab,
                        // but the chunk is still added below.
                        switch (chunk.roomType)
                        {
                            // In each case, the biome's order and vertical order are stored on the
                            // chunk before its position is calculated and its prefab is loaded.
                            case RoomType.SurfacePassage:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                // roomVariation indexes the room list. For example, variation 2
                                // needs at least three SurfacePassage entries, or the indexer
                                // throws.
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].SurfacePassage[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.SurfaceUndergroundPassage:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].SurfaceUndergroundPassage[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.Pipe:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].Pipe[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.Passage:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].Passage[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.LRightTop:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].LRightTop[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.LRightBottom:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].LRightBottom[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.LLeftBottom:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].LLeftBottom[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.LLeftTop:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].LLeftTop[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.T:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].T[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.InverseT:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].InverseT[chunk.roomVariation].roomPrefab);
                                break;
                            // The three boss room types each read their own list, so each list
                            // must cover the variations its chunks use.
                            case RoomType.BossRoomLeft:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].BossRoomLeft[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.BossRoomCenter:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].BossRoomCenter[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.BossRoomRight:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].BossRoomRight[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.Cross:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].Cross[chunk.roomVariation].roomPrefab);
                                break;
                            // End rooms come in four directions, each with its own list in the
                            // definition.
                            case RoomType.EndRoomRight:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].EndRoomRight[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.EndRoomLeft:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].EndRoomLeft[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.EndRoomTop:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].EndRoomTop[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.EndRoomBottom:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].EndRoomBottom[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.HalfHLeft:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].HalfHLeft[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.HalfHRight:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].HalfHRight[chunk.roomVariation].roomPrefab);
                                break;
                            // Transition rooms read their own list, indexed by variation in the
                            // same way as the others.
                            case RoomType.Transition:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].Transition[chunk.roomVariation].roomPrefab);
                                break;
                            case RoomType.City:
                                chunk.SetBiomeOrder(biome.order);
                                chunk.vBiomeOrder = biome.vOrder;
                                chunk.CalculatePosition();
                                chunk.LoadChunk(biomes[biome.order, biome.vOrder].City[chunk.roomVariation].roomPrefab);
                                break;
                        }
                        
                        // The chunk is added to the repository whatever its room type, after any
                        // prefab has been loaded.
                        _worldChunksRepository.Add(chunk);

                        if (Game.World.worldNew == true)
                        {
                            // On a new world, PersistenceManager.GetWorld is called once for each
                            // chunk added, with the world index and the multiplayer flag.
                            PersistenceManager.GetWorld(Game.World.index, PersistenceManager.isMultiplayer);
                        }
                    }
                }
            }

            // This reopens the room that Init closed; it runs at the end of every GenerateBiome
            // call.
            if(PhotonNetwork.IsMasterClient)
            {
                PhotonNetwork.CurrentRoom.IsOpen = true;
            }
        }
    }
}
