/*
 * Place spawns prefab at the world position of the position transform, with no rotation and no
 * parent.
 */
using UnityEngine;

namespace TordeVel.GameObjectHandlers {
    public class Placer : MonoBehaviour{

        public Transform position;
        public GameObject prefab;

        public void Place(){

            Instantiate(prefab, position.position, Quaternion.identity);
        }


    }   
}
