/*
 * Keeps a single GameManager alive across scene loads, reachable through the static Instance, and
 * holds a master client object and five hero class slots.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class GameManager : MonoBehaviour
{
    [Header("General")]
    public GameObject masterClient;
    
    public enum HeroClasses
    {
       Warrior, Knight, Mage, Archer, Summoner 
    }

    [Header("Hero Classes")] 
    public HeroClass[] heroClasses = new HeroClass[5];
    
    
    public static GameManager Instance { get; private set; }
    
    void Awake()
    {
        // The first instance to wake claims Instance; any later copy destroys its whole
        // GameObject.
        if (Instance == null)
        {
            Instance = this;   
            DontDestroyOnLoad(gameObject);
        }
        else 
            Destroy(gameObject);
    }
    
}
