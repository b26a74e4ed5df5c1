/*
 * Holds one cell of the world grid: its room type and variation, grid coordinates, world position
 * and scene instance. CalculatePosition turns the grid coordinates and the biome orders into a
 * world position. Load attaches a spawned instance, spawns the networked faction object on the
 * server and loads the chunk's entities through its entity holder. Unload clears the loaded flag
 * and unloads those entities.
 */
using Noyah.World;
using Photon.Pun;
using Dravirel.Entity;
using Dravirel.Factions;
using Dravirel.Game;
using Dravirel.Network;
using Dravirel.Singletons;
using Dravirel.World.Entities;
using System;
using UnityEngine;

namespace Dravirel.World
{
    using NetworkInfo = Dravirel.DefinitiveNetwork.NetworkInfo;
    [System.Serializable]
    public class Chunk
    {
        public RoomType roomType;
        public int roomVariation;
        public int horizontalPosition;
        public int verticalLevel;
        private int biomeOrder;
        public int vBiomeOrder;

        public Vector2 position;
        public GameObject chunkObject;
        public Quadrant quadrant;
        public int quadrantId;

        public int indexOnQuadrant;
        public bool isLoaded;

        public int worldChunkIndex;

        public GameObject concreteInstance;

        public EntityHolder entityHolder;

        public GameObject FactionObject;
        public GameObject FactionObjectInstance;
        public bool FactionObjectLoaded;
        public Faction faction;
        #region Chunk constructors

        #region NEW ENTITIES

        /// <summary>
        /// This form has no entity holder, so Load and Unload skip the entity work for it.
        /// </summary>
        public Chunk()
        {
            entityHolder = null;
            _mapper = new ChunkEntityMapper();
            _entityDirector = new EntityDirector(_mapper);
        }
        
        /// <summary>
        /// Vertical levels are kept at zero or below: 3 becomes -3, -3 stays -3, and 0 leaves the
        /// field at its default 0.
        /// </summary>
        public Chunk(RoomType roomType, int roomVariation, int horizontalPosition, int verticalLevel)
        {
            this.roomType = roomType;
            this.roomVariation = roomVariation;
            this.horizontalPosition = horizontalPosition;

            if(verticalLevel > 0)
                this.verticalLevel = verticalLevel * -1;
            else if(verticalLevel < 0)
                this.verticalLevel = verticalLevel;

            entityHolder = new EntityHolder(this);
            
            _mapper = new ChunkEntityMapper();
            _entityDirector = new EntityDirector(_mapper);
        }
        #endregion
        #endregion

        private DynamicChunkEntity tempRefDE;

        /// <summary>
        /// Order of steps: record the index and instance, spawn the faction object, tag the
        /// instance with a ChunkDetails holding worldChunkIndex, mark the chunk loaded, then load
        /// its entities.
        /// </summary>
        public void Load(int index, GameObject instance)
        {
            indexOnQuadrant = index;
            concreteInstance = instance;
            LoadFaction(concreteInstance);

            instance.AddComponent<ChunkDetails>().worldIndex = this.worldChunkIndex;
            isLoaded = true;
            entityHolder?.LoadEntities(Dravirel.World.Biomes.World, new Levels());
        }

        public void Unload()
        {
            isLoaded = false;
            entityHolder?.UnloadEntities();
        }

        public void LoadFaction(GameObject instance)
        {
            // Runs only on the server, and at most once per chunk, because FactionObjectLoaded is
            // set after a successful spawn.
            if(FactionObject != null && !FactionObjectLoaded && NetworkInfo.isServer)
            {
                Transform spawn = null;
                // If several children carry the FactionEntity tag, the last one found is used.
                for (int i = 0; i < instance.transform.childCount; i++)
                {
                    Transform child = instance.transform.GetChild(i);
                    if (child.CompareTag("FactionEntity"))
                    {
                        spawn = child;
                    }
                }
                if (spawn != null)
                {
                    // Photon instantiates by prefab name in group 0, so FactionObject's name must
                    // match a prefab that Photon can find.
                    FactionObjectInstance = PhotonNetwork.Instantiate(FactionObject.name, spawn.position, spawn.rotation, 0);
                    FactionObjectInstance.GetComponent<FactionDespawner>().factionInstance = faction;
                    FactionObjectInstance.GetComponent<FactionDespawner>().chunkInstance = this;
                    FactionObjectLoaded = true;
                }
            }
        }

        public void SetBiomeOrder(int biomeOrder)
        {
            this.biomeOrder = biomeOrder;
        }

        public int GetBiomeOrder()
        {
            return this.biomeOrder;
        }

        /// <summary>
        /// x = 102·horizontalPosition + biomeOrder·102·12 and y = 102·verticalLevel −
        /// vBiomeOrder·102·9. Example: biomeOrder 1, column 2, level -1 and vBiomeOrder 0 give
        /// (1428, -102). SetBiomeOrder must be called before this.
        /// </summary>
        public void CalculatePosition()
        {
            float biomeSpace = biomeOrder * BiomeFactory.CHUNKSIZE * Biome.BIOME_WIDTH;
            float vbiomeSpace = -1 * vBiomeOrder * BiomeFactory.CHUNKSIZE * Biome.BIOME_HEIGHT;
            float x = (BiomeFactory.CHUNKSIZE * horizontalPosition) + biomeSpace;
            float y = (BiomeFactory.CHUNKSIZE * verticalLevel) + vbiomeSpace;
            position.x = x;
            position.y = y;
        }

        public void LoadChunk(GameObject obj)
        {
            this.chunkObject = obj;
        }

        public GameObject GetChunkObject()
        {
            return chunkObject;
        }

        #region NEW ENTITIES
        private ChunkEntityMapper _mapper;
        public EntityDirector _entityDirector;
        #endregion
    }
}
