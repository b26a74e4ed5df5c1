/*
 * Scatters a Loot's contents as local physics objects. For each unit of each stack, it spawns the
 * item's loot prefab, links the stack to its SimpleLootMagnet and pushes it with a random force,
 * one object per frame.
 */
using System.Collections;
using System.Collections.Generic;
using Dravirel.Items;
using UnityEngine;

namespace Dravirel.Loot
{
    public class LootThrower : MonoBehaviour
    {
        public Loot loot;
        public LootDispatcher dispatcher;
        public Transform position;

        private void Awake()
        {
            dispatcher = GameObject.FindGameObjectWithTag("LootDispatcher").GetComponent<LootDispatcher>();
        }

        public void Throw(Vector3 position)
        {
            // The coroutine runs on the dispatcher, so it keeps going even if this object is
            // disabled or destroyed.
            dispatcher.StartCoroutine(SpawnRoutine(loot.items, position));
        }

        public void ThrowInPosition()
        {
            // This uses the position field's Transform; in Throw, the parameter of the same name
            // shadows that field.
            Throw(position.position);
        }

        public IEnumerator SpawnRoutine(List<ItemCollection> items, Vector3 position)
        {
            for (int i = 0; i < items.Count; i++)
            {

                var item = items[i];
                for (int j = 0; j < item.amount; j++)
                {
                    var lootOnGround = Instantiate(item.item.lootPrefab, position, Quaternion.identity);
                    var rb2d = lootOnGround.GetComponent<Rigidbody2D>();
                    var simpleLootMagnet = lootOnGround.GetComponent<SimpleLootMagnet>();

                    simpleLootMagnet.item = item;
                    simpleLootMagnet.Init();
                
                    // The x and y force components are drawn independently from the item's min–max
                    // ranges.
                    rb2d.AddForce(new Vector2(Random.Range(item.item.lootThrowValues.x.min, item.item.lootThrowValues.x.max), Random.Range(item.item.lootThrowValues.y.min, item.item.lootThrowValues.y.max)));
                    yield return null;
                }
            }
        }
    }
}
