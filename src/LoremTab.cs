/*
 * Turns the TabController on the same object back on in any frame where it has been disabled.
 */
using Dravirel.Navigation;
using UnityEngine;

public class LoremTab : MonoBehaviour
{
    TabController _tabController;

    void Start()
    {
        _tabController = GetComponent<TabController>();
    }

    void Update()
    {
        if (_tabController != null)
        {
            if (!_tabController.enabled)
            {
                _tabController.enabled = true;
            }
        }
    }
}
