/*
 * At Start, shows the portrait object whose name matches PlayerManager.heroName. Portraits that
 * don't match are left untouched.
 */
using UnityEngine;
using Dravirel.Singletons;

public class HeroPortrait : MonoBehaviour
{
    public GameObject Allure;
    public GameObject Ninn;
    public GameObject Rhys;
    public GameObject Lance;
    public GameObject Vylat;
    
    // Start is called before the first frame update
    void Start()
    {
        // The match is an exact, case-sensitive string comparison, and any other name activates
        // nothing.
        switch (PlayerManager.heroName) {
            case "Allure":
                Allure.SetActive(true);
                break;
            case "Ninn":
                Ninn.SetActive(true);
                break;
            case "Rhys":
                Rhys.SetActive(true);
                break;
            case "Lance":
                Lance.SetActive(true);
                break;
            case "Vylat":
                Vylat.SetActive(true);
                break;
            default: break;
        }
    }
}
