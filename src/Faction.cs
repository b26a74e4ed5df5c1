/*
 * Grows one faction's buildings over a biome. Initialize takes the biome's row 0 of chunks as both
 * surfaceChunks and unusedChunks. On the Photon master client, Update then checks each frame
 * whether timeToAnotherBuilding seconds have passed since lastBuildingSpawn, and if so calls
 * SpawnBuilding. A spawn takes a random unused chunk, assigns this faction and the default
 * building prefab marked as not loaded, and adds the chunk to usedChunks. RemoveBuilding clears
 * those fields and returns the chunk to unusedChunks.
 */
using System.Collections.Generic;
using UnityEngine;
using Dravirel.World;
using Random = UnityEngine.Random;
public class Faction : MonoBehaviour
{
        public Biome biome;

        private Chat _chat;
        private Notification _notification;
        
        public List<Chunk> surfaceChunks = new List<Chunk>();
        public List<Chunk> unusedChunks = new List<Chunk>();
        public List<Chunk> usedChunks = new List<Chunk>();

        public GameObject defaultBuildingPrefab;

        private float lastBuildingSpawn;

        private float timeToAnotherBuilding = 0;


        private void Start()
        {
                // A missing Chat object throws here, unlike the Notification lookup below.
                _chat = GameObject.FindGameObjectWithTag("Chat").GetComponent<Chat>();

                // The notification is optional; if the lookup fails, the exception is swallowed
                // and the field stays null.
                try
                {
                        _notification = GameObject.FindGameObjectWithTag("Notification").GetComponent<Notification>();
                }
                catch (System.Exception)
                {
                }
        }

        private void Update()
        {
                // Only the master client spawns buildings, so other clients do not run this
                // routine.
                if (Photon.Pun.PhotonNetwork.IsMasterClient)
                {
                        FactionSpawnRoutine();
                }
        }


        public void Initialize(Biome biome)
        {
                this.biome = biome;
                
                // GetLength(1) is the column count, so the loop walks every column of row 0.
                for (int i = 0; i < biome.chunks.GetLength(1); i++)
                {
                        surfaceChunks.Add(biome.chunks[0,i]);
                        unusedChunks.Add(biome.chunks[0,i]);
                        
                        // Random.Range with ints excludes the upper bound, giving 10 to 19. The
                        // value is set on each pass, so the last draw is kept.
                        timeToAnotherBuilding = Random.Range(10, 20);
                }
        }


        public void FactionSpawnRoutine()
        {
                // Example: with an interval of 14 and a last spawn at time 30, the next attempt
                // happens once Time.time passes 44. lastBuildingSpawn starts at 0.
                if (Time.time > timeToAnotherBuilding + lastBuildingSpawn)
                {
                        SpawnBuilding();
                }
        }


        public void SpawnBuilding()
        {
                Chunk chunk = FindUnusedChunk();

                if (chunk != null)
                {
                        chunk.faction = this;
                        chunk.FactionObject = defaultBuildingPrefab;
                        chunk.FactionObjectLoaded = false;
                    
                        usedChunks.Add(chunk);
                        
                        lastBuildingSpawn = Time.time;
                }
                else
                {
                        // The timer restarts even when no chunk was found, so the next try waits a
                        // full interval.
                        lastBuildingSpawn = Time.time;
                }
        }

        
        public Chunk FindUnusedChunk()
        {
                int numOfChunks = unusedChunks.Count;

                if (numOfChunks > 0)
                {
                        // The integer overload excludes numOfChunks, so any valid index can be
                        // picked.
                        int selectedIndex = Random.Range(0, numOfChunks);
                        Chunk c = unusedChunks[selectedIndex];

                        if (c != null)
                        {
                                // A City or Transition pick returns null but stays in
                                // unusedChunks, so it can be drawn again later.
                                if (c.roomType == Noyah.World.RoomType.City
                                || c.roomType == Noyah.World.RoomType.Transition)
                                        return null;
                
                                // Removes the first occurrence of that chunk.
                                unusedChunks.RemoveAt(unusedChunks.IndexOf(c));
                
                                return c;
                        }
                }

                return null;
        }


        public void RemoveBuilding(Chunk chunk)
        {
                usedChunks.Remove(chunk);
                
                chunk.FactionObject = null;
                chunk.FactionObjectInstance = null;
                chunk.FactionObjectLoaded = false;
                // No duplicate check is made, so calling this twice for the same chunk adds it to
                // unusedChunks twice.
                unusedChunks.Add(chunk);
        }
}
