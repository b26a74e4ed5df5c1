using System.Linq;
using TMPro;
using UnityEngine;

public class UIDPSShower : MonoBehaviour
{
    private TextMeshProUGUI _text;
    // Start is called before the first frame update
    void Start()
    {
        _text = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        // Shows the "damage" entry's value, or nothing if it is missing, followed by the total
        // damage.
        _text.text = NumberPerSecond.Instance.valuesList?.FirstOrDefault(n=>n.id=="damage")?.value.ToString() +" ||  "+ NumberPerSecond.Instance.totalDamage;
    }
}
