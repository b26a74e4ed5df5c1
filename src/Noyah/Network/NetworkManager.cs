/*
 * Starts a game session. On Start it finds the time, event and chunk managers by tag, then chooses
 * a world-generation path by network authority. The object with authority picks a seed (random for
 * a new world, otherwise the saved one), seeds SeedManager, builds the world, sends the seed out
 * through WorldSync and starts the time ticker. Other peers poll in ClientWorldRoutine until seed
 * differs from its initial -1300, then build from it and ask the master for event state. Both
 * paths log the first and last five generated numbers and the total count, which can be compared
 * between peers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using ExitGames.Client.Photon;
using Dravirel.Events;
using Dravirel.Framework;
using Dravirel.Game;
using Dravirel.Inventory.Network;
using Dravirel.Network;
using Dravirel.Time;
using Dravirel.World;
using Mirror;
using MoreMountains.Tools;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace Noyah.Network
{
	public class NetworkManager : MonoBehaviour
	{
		#region Public Serializable Fields

		public bool worldGenerated;
		[Header("Hero")]
		public GameObject heroPrefab;
		public GameObject cinemachinePrefab;
		public GameObject biomeConfiner;
		public Transform playerSpawnPoint;
		[Header("Online")]
		public GameObject masterClient;
		[Header("Temp")]
		public WorldMaker worldMaker;
		public WorldSync worldSync;
		public TimeSync timeSync;
		public TimeCounter timeCounter;
		public EventSync eventSync;
		public ClientTransformSync clientTransformSync;
		private ChunkChargeDirector _chunkChargeDirector;
		public GameManager gameManager;
		public ItemReceiver itemReceiver;

		/// <summary>
		/// ClientWorldRoutine keeps waiting while seed equals this initial -1300. The authority
		/// path overwrites it with the chosen seed.
		/// </summary>
		public int seed = -1300;

		public bool offlineMode;

		#endregion
		

		#region Private Serializable Fields
		private string gameVersion = "0.1pa";
		
		[Tooltip("The maximum number of players per room. When a room is full, it can't be joined by new players, and so new room will be created")]
		[SerializeField]
		private byte maxPlayersPerRoom = 5;

		#endregion
		
		
		private string debugString = "";
		public string region = "sa";
		public bool dontUseCharacterSelection = true;
		
		private NetworkIdentity _networkIdentity;
		
		private void Start()
		{
			_networkIdentity = GetComponent<NetworkIdentity>();
			
			// Requires scene objects tagged TimeManager, EventManager and ChunkManager. If a tag
			// is missing, FindGameObjectWithTag returns null and the GetComponent call throws.
			timeSync = GameObject.FindGameObjectWithTag("TimeManager").GetComponent<TimeSync>();
			timeCounter = GameObject.FindGameObjectWithTag("TimeManager").GetComponent<TimeCounter>();
			eventSync = GameObject.FindGameObjectWithTag("EventManager").GetComponent<EventSync>();
			_chunkChargeDirector = GameObject.FindGameObjectWithTag("ChunkManager")
				.GetComponent<ChunkChargeDirector>();
			clientTransformSync = GetComponent<ClientTransformSync>();

			// With character selection enabled, the hero prefab comes from the static
			// SelectedCharacter instead of the inspector field.
			if (!dontUseCharacterSelection)
			{
				heroPrefab = SelectedCharacter.heroPrefab;
			}

			// Called directly rather than from a room callback, so world setup runs as soon as
			// this object starts.
			OnJoinedRoom();
		}

		public void RequestWorldCreationToMaster()
		{
		}

		[PunRPC]
		public void RequestWorldCreationToMasterRPC()
		{
		}

		public void OnJoinedRoom()
		{
            // Mirror authority decides the role: the owner generates and publishes the seed, and
            // every other peer waits for it.
            if(_networkIdentity.hasAuthority)
            {

				int _seed = 0;

				if (Dravirel.Game.World.worldNew)
				{
					// The integer Random.Range excludes its max, so a new seed falls between 0 and
					// 999999998.
					_seed = UnityEngine.Random.Range(0, 999999999);
				}
				else
				{
					_seed = Dravirel.Game.World.seed;
				}
				
				Debug.Log(_seed);
				// The randomizer is replaced before worldMaker.Init, so generation draws from the
				// newly seeded sequence.
				SeedManager.randomizer = new Randomizer(_seed);
				SeedManager.seed = _seed;
				// A new world id is created on every authority start, including when a saved seed
				// is reused.
				Dravirel.Game.World.id = Guid.NewGuid().ToString();

				this.seed = _seed;
				
				worldMaker.Init();
                
				
				
				Debug.Log("===============================================================");
			
				// Indexing assumes Init drew at least five numbers; fewer would throw here.
				for (int i = 0; i < 5; i++)
				{
					Debug.Log(SeedManager.randomizer.generatedNumbers[i]);
				}
			
				Debug.Log("===============================================================");
			
				for (int i = SeedManager.randomizer.generatedNumbers.Count - 5; i < SeedManager.randomizer.generatedNumbers.Count; i++)
				{
					Debug.Log(SeedManager.randomizer.generatedNumbers[i]);
				}
			
				Debug.Log("===============================================================");
				Debug.Log(SeedManager.randomizer.generatedNumbers.Count);


				// Called after the local build. WorldSync sends only when this peer is also the
				// Photon master client.
				worldSync.Sync(_seed);
				
				timeCounter.StartTicker();

			}
			else
			{
				StartCoroutine("ClientWorldRoutine");
			}
			
			biomeConfiner.GetComponent<CompositeCollider2D>();

			clientTransformSync.UpdateClientTransformList();
		}

		public void Connect()
		{
			// Does nothing in Photon offline mode. Otherwise it sets the game version and the
			// fixed region ("sa" by default) before connecting with the project settings.
			if (PhotonNetwork.OfflineMode)
			{
				return;
			}

			PhotonNetwork.GameVersion = gameVersion;
			
			PhotonNetwork.PhotonServerSettings.AppSettings.FixedRegion = region;
			
			
			PhotonNetwork.ConnectUsingSettings();

		}
		
		public IEnumerator ClientWorldRoutine()
		{
			// Polls once per frame and has no timeout.
			while (seed == -1300)
			{
				yield return null;
			}
			
			Debug.Log(seed);
			SeedManager.randomizer = new Randomizer(seed);
			SeedManager.seed = seed;
            
			worldMaker.Init();
			
			
			Debug.Log("===============================================================");
			
			for (int i = 0; i < 5; i++)
			{
				Debug.Log(SeedManager.randomizer.generatedNumbers[i]);
			}
			
			Debug.Log("===============================================================");
			
			for (int i = SeedManager.randomizer.generatedNumbers.Count - 5; i < SeedManager.randomizer.generatedNumbers.Count; i++)
			{
				Debug.Log(SeedManager.randomizer.generatedNumbers[i]);
			}
			
			Debug.Log("===============================================================");
			Debug.Log(SeedManager.randomizer.generatedNumbers.Count);

			// Event state is requested only after the local world has been built.
			eventSync.RequestToMasterEventState();
			
		}
	}
}
