/*
 * Registers two in-game tests with TestRunner at Start and runs each one as a coroutine. Each
 * coroutine spawns an enemy, applies Burning stacks and checks how its armor changes while the
 * static CombatExchange melting flags are set. Armor loss is compared against start armor times
 * the reduction factor times the live stack count, within a 0.5 tolerance, and the result goes
 * through the callback under the index that AddTest returned. A failed check reports and ends the
 * coroutine at once, so NetworkServer.Destroy runs only after the last check passes.
 */
using System.Collections;
using Dravirel.Helpers;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Mirror;
using UnityEngine;

namespace Dravirel.Infra
{
    public class TalentTests : MonoBehaviour
    {
        private int meltingTestIndex;
        private int meltingMagicTestIndex;
        public void  Start()
        {
            
            // AddTest returns the test's position in TestRunner's list, and the coroutine reports
            // against that index. Passing true puts both tests in the batch run.
            meltingTestIndex = TestRunner.Instance.AddTest("Melting Talent", MeltingTest, true);
            meltingMagicTestIndex =  TestRunner.Instance.AddTest("Melting maximized talent", MeltingMaximizedTest,  true);
        }

        /// <summary>
        /// Matches the TestMethod shape that TestRunner invokes. It returns at once, and the result
        /// arrives later through the callback when the coroutine finishes.
        /// </summary>
        public void MeltingTest(TestCallback callback)
        {
            StartCoroutine(MeltingRoutine(callback));
        }
        
        public void MeltingMaximizedTest(TestCallback callback)
        {
            StartCoroutine(MeltingMaximizedRoutine(callback));
        }

        public IEnumerator MeltingRoutine(TestCallback callback)
        {
            int burnTestTime = 2;
            float startArmor = 0;
            float finalArmor = 0;

            GameObject mob = GodSpawner.Instance.Spawn("milos",1, 0);

            // One frame passes between the spawn and the first component lookup.
            yield return null;

            EnemyStats stats = mob.GetComponent<EnemyStats>();

            startArmor = stats.Armor;
            
            // This is the expected armor loss per stack. With start armor 40 and a reduction of
            // 0.05 it is 2 per stack, so 5 stacks should leave about 30.
            float meltingRatio = startArmor * CombatExchange.Instance.MeltingReduction;
            
            Burning burning = mob.GetComponent<Burning>();
            burning.AddBurning(10, 1, burnTestTime);
            
            yield return null;
            
            // Melting is switched off only after the first burn was applied and a frame passed.
            // The check below then requires armor within 0.1 of its start value.
            CombatExchange.melting = false;
            
            finalArmor = stats.Armor;
            
            if ( System.Math.Abs(startArmor - finalArmor) > 0.1f)
            {
                callback.Invoke(meltingTestIndex, TestResult.Failure, "O burning alterou a armadura do mob em um cenário onde o melting estava desligado!" );
                yield break;
            }

            
            //TESTE DE BURNING COM 1 STACK
            yield return null;
            
            // With melting on, another stack is added and the test waits one second before
            // comparing.
            CombatExchange.melting = true;

            burning.AddBurning(10, 1, burnTestTime);
            
            yield return new WaitForSeconds(1f);
            
            finalArmor = stats.Armor;

            // Passes when start minus final armor is within 0.5 of meltingRatio times
            // burning.stacks. The stack count is read at check time, so it includes any stacks
            // still held from earlier calls.
            if (!(System.Math.Abs(startArmor - finalArmor - (meltingRatio * burning.stacks)) < 0.5f))
            {
                Debug.Log("Caiu aq");
                callback.Invoke(meltingTestIndex, TestResult.Failure, "A armadura não foi reduzida corretamente! - 1 stack" );
                yield break;
            }

            //TESTE DE BURNING COM 0 STACK

            yield return null;
            
            CombatExchange.melting=true;

            // After StopBurning, armor must come back to within 0.5 of its start value.
            burning.StopBurning();
            
            yield return new WaitForSeconds(1f);
            
            finalArmor = stats.Armor;
            
            if(! (System.Math.Abs(startArmor - finalArmor) < 0.5f))
            {
                callback.Invoke(meltingTestIndex, TestResult.Failure, "Armadura não calculada corretamente apos perder Stacks");
                yield break;
            }

            //TESTE DE BURNING COM MUITOS STACKS
            
            yield return null;
            
            CombatExchange.melting = true;
            
            // There are five calls, but the check uses burning.stacks rather than a fixed 5, so
            // the expected loss follows however Burning counts stacks.
            burning.AddBurning(10, 1, burnTestTime);
            burning.AddBurning(10, 1, burnTestTime);
            burning.AddBurning(10, 1, burnTestTime);
            burning.AddBurning(10, 1, burnTestTime);
            burning.AddBurning(10, 1, burnTestTime);

            yield return new WaitForSeconds(1f);
            
            finalArmor = stats.Armor;

            if (System.Math.Abs(startArmor - finalArmor - (meltingRatio * burning.stacks)) < 0.5f)
            {
                callback.Invoke(meltingTestIndex, TestResult.Success, "Ok");
            }
            else
            {
                Debug.Log("Caiu aq");
                callback.Invoke(meltingTestIndex, TestResult.Failure, "A armadura não foi reduzida corretamente! - 5 stacks" );
                yield break;
            }

            yield return null;
            
            burning.StopBurning();
            
            // The mob is despawned only on this all-pass path.
            NetworkServer.Destroy(mob);
        }

        /// <summary>
        /// Runs the same phases as MeltingRoutine but reads MagicArmor and uses
        /// MeltingMagicReduction. Both melting flags are set before the spawn, and the static flags
        /// are not reset afterwards.
        /// </summary>
        public IEnumerator MeltingMaximizedRoutine(TestCallback callback)
        {
            CombatExchange.meltingMagic = true;
            CombatExchange.melting = true;
            int burnTestTime = 2;
            float startArmor = 0;
            float finalArmor = 0;

            GameObject mob = GodSpawner.Instance.Spawn("milos",1, 0);

            yield return null;
            
            CombatExchange.meltingMagic = true;

            EnemyStats stats = mob.GetComponent<EnemyStats>();

            startArmor = stats.MagicArmor;
            
            // Computed once from the starting MagicArmor, so every later phase measures loss
            // against this same per-stack amount.
            float meltingRatio = startArmor * CombatExchange.Instance.MeltingMagicReduction;
            
            Burning burning = mob.GetComponent<Burning>();
            burning.AddBurning(10, 1, burnTestTime);

            yield return new WaitForSeconds(1f);
            
            finalArmor = stats.MagicArmor;

            if (!(System.Math.Abs(startArmor - finalArmor - (meltingRatio * burning.stacks)) < 0.5f))
            {
                Debug.Log("Caiu aq");
                callback.Invoke(meltingMagicTestIndex, TestResult.Failure, "A armadura não foi reduzida corretamente! - 1 stack" );
                yield break;
            }

            //TESTE DE BURNING COM 0 STACK

            yield return null;
            
            CombatExchange.meltingMagic = true;

            burning.StopBurning();
            
            yield return new WaitForSeconds(1f);
            
            finalArmor = stats.MagicArmor;
            
            if(! (System.Math.Abs(startArmor - finalArmor) < 0.5f))
            {
                callback.Invoke(meltingMagicTestIndex, TestResult.Failure, "Armadura não calculada corretamente apos perder Stacks");
                yield break;
            }

            //TESTE DE BURNING COM MUITOS STACKS
            
            yield return null;
            
            burning.AddBurning(10, 1, burnTestTime);
            burning.AddBurning(10, 1, burnTestTime);
            burning.AddBurning(10, 1, burnTestTime);
            burning.AddBurning(10, 1, burnTestTime);
            burning.AddBurning(10, 1, burnTestTime);

            yield return new WaitForSeconds(1f);
            
            CombatExchange.meltingMagic = true;
            
            finalArmor = stats.MagicArmor;

            if (System.Math.Abs(startArmor - finalArmor - (meltingRatio * burning.stacks)) < 0.5f)
            {
                callback.Invoke(meltingMagicTestIndex, TestResult.Success, "Ok");
            }
            else
            {
                Debug.Log("Caiu aq");
                callback.Invoke(meltingMagicTestIndex, TestResult.Failure, "A armadura não foi reduzida corretamente! - 5 stacks" );
                yield break;
            }

            yield return null;
            
            burning.StopBurning();
            NetworkServer.Destroy(mob);
        }
    }
}
