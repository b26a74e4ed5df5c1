/*
 * Tracks a player's talent points and relays talent state and effects across the network with
 * Mirror. Only the owning client sets up the tree, spends or resets points and pushes its devotion
 * level every ten seconds through a Command, which the server rebroadcasts by ClientRpc to the
 * other clients. Visual effects follow the same Command-then-ClientRpc path. Many of the Rpcs
 * return early on the owner, which plays its own effects locally. The water shield is switched on
 * by Rpc on every client and switched off by a MEC coroutine when its duration runs out.
 */
using Mirror;
using MoreMountains.Feedbacks;
using Dravirel.MONNetwork.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SensorToolkit;
using MEC;
using com.ootii.Messages;
using Dravirel.ProcSystem;

namespace Dravirel.RPG.Talents
{
    public class TalentManager : NetworkBehaviour
    {
        NoyahID _noyahID;
        public TalentTree tree;
        /// <summary>
        /// Assigned only in Start on the copy with authority, so it refers to the local player's
        /// manager; remote copies never set it.
        /// </summary>
        public static TalentManager Instance;

        [Header("Talent Variables")]
        public int rhysDevotionLevel;
        /// <summary>
        /// Set on the server by CmdSetBloodShield and replicated; Update on remote copies reads it
        /// to drive the bloodShell particles.
        /// </summary>
        [SyncVar] public bool hasBloodShell;
        public RangeSensor2D waterShieldArea;
        public GameObject shieldParticle;
        public GameObject cureParticle;
        /// <summary>
        /// Not a SyncVar: each client sets it in RpcSetWaterShield and clears it at the end of
        /// OnWaterShellEnd.
        /// </summary>
        public bool hasWaterShield;
        public float cureValue;
        /// <summary>
        /// Keeps the running shield timer so a new shield can kill it, which restarts the duration
        /// instead of running two timers.
        /// </summary>
        CoroutineHandle waterShieldHandle;
        public MMFeedbacks stunFx;
        public ParticleSystem bloodShell;

        public StaticSeal staticSeal;
        public Detachment detachment;
        public WaterElemental waterElemental;
        public HydroBlast hydroBlast;
        public OceanPact oceanPact;
        public DivineStar divineStar;

        public ProcContainer procContainer;

        public static int talentVersion = 2;

        /// <summary>
        /// ResetPoints recomputes this as the current level times 3.
        /// </summary>
        public int currentPoints = 3;
        public Talent CurrentProc { get => procContainer != null ? procContainer.CurrentTalent : null; }

        public void Start()
        {
            // Remote copies stop here, so the ID lookup, tree setup, Instance and the sync timer
            // exist only on the owner.
            if (!hasAuthority)
            {
                return;
            }

            _noyahID = GetComponent<NoyahID>();
            tree.Init(_noyahID);
            Instance = this;
            // The method is found by its string name: the first call comes after 3 seconds, then
            // one every 10 seconds. Renaming SyncTalentVariables breaks this without a compile
            // error.
            InvokeRepeating("SyncTalentVariables", 3, 10);
        }

        void Update()
        {
            // Visual Effects
            if (!hasAuthority)
            {
                // Blood Shell
                if (bloodShell != null)
                {
                    // Only remote copies follow the SyncVar here. Play is guarded by isPlaying so
                    // the system is not restarted every frame.
                    if (hasBloodShell)
                    {
                        if (!bloodShell.isPlaying)
                        {
                            bloodShell.Play();
                        }
                    }
                    else
                    {
                        bloodShell.Stop();
                    }
                }
            }

            // Water Shield
            if (shieldParticle != null)
            {
                // Runs on every copy, owner included, since every client sets hasWaterShield
                // through the Rpc.
                shieldParticle.SetActive(hasWaterShield);
            }
        }

        public bool AddPoint(Talent talent)
        {
            // A level costs ceil((currentLevel + 1) / 3) points: levels 1 to 3 cost 1 each, and
            // level 4 costs ceil(4/3) = 2. A maximized or unavailable talent, or too few points,
            // returns false.
            if (talent.isAvailable && !talent.Maximized && currentPoints >= Mathf.CeilToInt((talent.currentLevel + 1) / 3f))
            {
                // A skill whose next mana cost is above the current maximum mana is refused, and
                // no points are spent.
                if (talent as ISkill is ISkill iSkill && iSkill.nextManaCost > Mana.Instance.Max)
                {
                    return false;
                }

                // The cost is computed from the level before the increment on the next line, so
                // that order keeps it equal to the check above.
                currentPoints -= Mathf.CeilToInt((talent.currentLevel + 1) / 3f);
                talent.currentLevel += 1;
                return true;
            }

            return false;
        }

        public void ResetPoints()
        {
            // Walks TalentTree.Instance rather than the tree field; null entries are skipped.
            foreach (Talent talent in TalentTree.Instance.talents)
            {
                if (talent != null)
                {
                    talent.currentLevel = 0;
                }
            }

            // Grants 3 points per level no matter how many were spent, e.g. level 5 gives 15.
            currentPoints = Level.Instance.current * 3;
            MessageDispatcher.SendMessage(gameObject, "ResetTalents", true, 0);
        }

        public void SyncTalentVariables()
        {
            CmdTalentVariables(rhysDevotionLevel);
        }

        [Command]
        public void CmdSetBloodShield(bool hasBloodShell)
        {
            this.hasBloodShell = hasBloodShell;
        }

        [Command]
        public void CmdOceanPact(float hp)
        {
            oceanPact.Buff(hp);
        }

        [Command]
        public void CmdTalentVariables(int rhysDevotionLevel)
        {
            RpcTalentVariables(rhysDevotionLevel);
        }
        [ClientRpc]
        public void RpcTalentVariables(int rhysDevotionLevel)
        {
            // The owner keeps its own value, which is the source of what was sent.
            if (hasAuthority) { return; }
            this.rhysDevotionLevel = rhysDevotionLevel;
        }




        /// <summary>
        /// Public wrappers for talent code. The third variant has no default for facingRight.
        /// </summary>
        public void ShowTalentFXOnNetwork(string talentName, bool isMaximized, bool facingRight = true)
        {
            CmdShowTalentFXOnNetwork(talentName, isMaximized, facingRight);
        }

        public void ShowTalentSecondaryFXOnNetwork(string talentName, bool isMaximized, bool facingRight = true)
        {
            CmdShowTalentSecondaryFXOnNetwork(talentName, isMaximized, facingRight);
        }

        public void ShowTalentThirdyFXOnNetwork(string talentName, bool isMaximized, bool facingRight)
        {
            CmdShowTalentThirdyFXOnNetwork(talentName, isMaximized, facingRight);
        }

        [Command]
        public void CmdShowTalentFXOnNetwork(string talentName, bool isMaximized, bool facingRight)
        {
            RpcShowTalentFXOnNetwork(talentName, isMaximized, facingRight);
        }

        [ClientRpc]
        public void RpcShowTalentFXOnNetwork(string talentName, bool isMaximized, bool facingRight)
        {
            if (hasAuthority) { return; }
            // The first talent whose name matches is used. An unknown name does nothing.
            Talent talent = tree.talents.FirstOrDefault(t => t.name.Equals(talentName));
            if (talent != null)
            {
                Debug.Log("MAMATEX!");
                talent.SyncFXOnNetwork(isMaximized, facingRight);
            }
        }

        [Command]
        public void CmdShowTalentSecondaryFXOnNetwork(string talentName, bool isMaximized, bool facingRight)
        {
            RpcShowTalentSecondaryFXOnNetwork(talentName, isMaximized, facingRight);
        }

        [ClientRpc]
        public void RpcShowTalentSecondaryFXOnNetwork(string talentName, bool isMaximized, bool facingRight)
        {
            if (hasAuthority) { return; }
            Talent talent = tree.talents.FirstOrDefault(t => t.name.Equals(talentName));
            if (talent != null)
            {
                talent.SyncSecondaryFXOnNetwork(isMaximized, facingRight);
            }
        }

        [Command]
        public void CmdShowTalentThirdyFXOnNetwork(string talentName, bool isMaximized, bool facingRight)
        {
            RpcShowTalentThirdyFXOnNetwork(talentName, isMaximized, facingRight);
        }

        [ClientRpc]
        public void RpcShowTalentThirdyFXOnNetwork(string talentName, bool isMaximized, bool facingRight)
        {
            if (hasAuthority) { return; }
            Talent talent = tree.talents.FirstOrDefault(t => t.name.Equals(talentName));
            if (talent != null)
            {
                talent.SyncThirdyFXOnNetwork(isMaximized, facingRight);
            }
        }

        [Command]
        public void CmdSpawnNinnSummon(int level, int talentLevel, string ownerId, float spellPower, float attackPower)
        {
            // The summon is spawned on the server with the owner's stats passed along.
            waterElemental.SpawnSummon(true, level, talentLevel, ownerId, spellPower, attackPower);
        }

        [Command]
        public void CmdSpawnAOE(Vector3 pos)
        {
            RpcSpawnAOE(pos);
        }

        [ClientRpc]
        public void RpcSpawnAOE(Vector3 pos)
        {
            // No authority check, so every client spawns the AOE, owner included.
            hydroBlast.SpawnAOE(pos);
        }

        [Command]
        public void CmdSpawnMiniSummons(int level, float currentSpellPower)
        {
            hydroBlast.SpawnMiniSummons(level, currentSpellPower);
        }

        /// <summary>
        /// requiresAuthority = false lets any client call this on this player, so the shield can be
        /// applied by someone other than the owner.
        /// </summary>
        [Command(requiresAuthority = false)]
        public void CmdSetWaterShield(float value, float duration, bool isMaximized)
        {
            RpcSetWaterShield(value, duration, isMaximized);
        }

        [ClientRpc]
        public void RpcSetWaterShield(float value, float duration, bool isMaximized)
        {
            hasWaterShield = true;
            cureValue = value;
            // Killing the previous handle makes the latest shield's duration the one that ends it.
            Timing.KillCoroutines(waterShieldHandle);
            waterShieldHandle = Timing.RunCoroutine(OnWaterShellEnd(isMaximized, duration));
        }

        IEnumerator<float> OnWaterShellEnd(bool isMaximized, float duration)
        {
            yield return Timing.WaitForSeconds(duration);
            // After the wait, only a maximized shield heals, and only objects the sensor detects
            // at that moment.
            if (isMaximized && waterShieldArea != null)
            {
                foreach (GameObject target in waterShieldArea.DetectedObjects)
                {
                    Health health = target.GetComponent<Health>();

                    if (health != null)
                    {
                        health.CmdAddHp(cureValue);
                    }
                }

                // The cure effect spawns at this player's position, and its AudioSource is played
                // if it has one.
                AudioSource source = Instantiate(cureParticle, transform.position, Quaternion.identity).GetComponent<AudioSource>();
                if (source != null)
                {
                    source.Play();
                }
            }

            // Cleared whether or not the shield was maximized.
            hasWaterShield = false;
        }

        [Command]
        public void CmdShowDesilusionStun()
        {
            RpcShowDesilusionStun();
        }

        [ClientRpc]
        public void RpcShowDesilusionStun()
        {
            // Plays on every client, owner included.
            stunFx.PlayFeedbacks(true);
        }

        [Command]
        public void CmdShowStaticSealArea(Vector3 position)
        {
            RpcShowStaticSealArea(position);
        }

        [ClientRpc]
        public void RpcShowStaticSealArea(Vector3 position)
        {
            if (staticSeal != null)
            {
                // The area is spawned at the position the owner sent, on every client that has a
                // staticSeal.
                staticSeal.SpawnArea(position, false);
            }
        }

        [Command]
        public void CmdShowDetachmentStun()
        {
            RpcShowDetachmentStun();
        }

        [ClientRpc]
        public void RpcShowDetachmentStun()
        {
            if (detachment != null)
            {
                detachment.ShowStunFx();
            }
        }

        [Command]
        public void CmdSpawnDivineStarReplicaBullets(bool right, Vector3 position)
        {
            RpcSpawnDivineStarReplicaBullets(right, position);
        }

        [ClientRpc]
        public void RpcSpawnDivineStarReplicaBullets(bool right, Vector3 position)
        {
            // hasAuthority is passed so DivineStar can tell the owner's copy from remote copies.
            divineStar.SpawnDivineStarBullet(hasAuthority, right, position);
        }
    }
}
