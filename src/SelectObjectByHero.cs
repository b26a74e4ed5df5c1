/*
 * Shows the one object matching the current hero once a Hero instance exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dravirel.RPG;

public class SelectObjectByHero : MonoBehaviour
{
    public GameObject Allure;
    public GameObject Lance;
    public GameObject Vylat;
    public GameObject Rhys;
    public GameObject Ninn;


    /// <summary>
    /// Start runs as a coroutine: it hides all five objects first, then polls every frame until
    /// Hero.Instance is set. If heroes holds a value without a case, all five stay hidden.
    /// </summary>
    public IEnumerator Start() {
        Allure.SetActive(false);
        Lance.SetActive(false);
        Vylat.SetActive(false);
        Rhys.SetActive(false);
        Ninn.SetActive(false);

        yield return new WaitUntil(() => {return Hero.Instance != null;});

        switch(Hero.Instance.heroes) {
            case Heroes.Allure: Allure.SetActive(true); break;
            case Heroes.Lance: Lance.SetActive(true); break;
            case Heroes.Vylat: Vylat.SetActive(true); break;
            case Heroes.Rhys: Rhys.SetActive(true); break;
            case Heroes.Ninn: Ninn.SetActive(true); break;
        }
    }
}
