/*
 * Drives a radial shortcut menu from a stick. Each frame it places the menu near the level's
 * position in camera space and moves a selector holder along the stick direction. On a strong tilt
 * it also selects the button nearest the selector through the EventSystem, and holding C shows the
 * menu without the selector. Save copies slot item IDs into an in-memory list, and Load builds an
 * item entity for each stored ID.
 */
using System.Collections.Generic;
using Mirror;
using Dravirel.GameInput;
using Dravirel.Item.Scriptable;
using Dravirel.Item.UI;
using Dravirel.Item;
using Dravirel.RPG;
using Dravirel.Singletons;
using Rewired;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Doozy.Engine.Layouts;
using UnityEngine.EventSystems;

public class RadialController : MonoBehaviour
{
    public RadialLayout radialLayout;
    public bool isActive;
    public GameObject shortcut;
    public GameObject selector;
    public GameObject holder;
    public float selectorPadding;
    public Camera mainCamera;

    public List<Button> buttons;
    public List<Slot> slots;
    private List<string> itemsId = new List<string>();

    private float radius;
    private float childrenSize;

    private Player player
    {
        get { return ButtonHolder.player; }
    }

    void Start()
    {
        foreach (Button b in buttons)
        {
            // These are appended after any slots already assigned, so slot indexes match button
            // indexes only when the list starts empty.
            slots.Add(b.GetComponent<Slot>());
        }

        radius = radialLayout.Radius;
        childrenSize = radialLayout.ChildHeight;

        _settings = new ES3Settings();
        _settings.directory = ES3.Directory.PersistentDataPath;
        _settings.path = "Favorite.es3";
    }


    private ES3Settings _settings;

    /// <summary>
    /// Registers this instance for other code to reach, and it does so before Start fills the
    /// lists.
    /// </summary>
    void Awake() => AccessUtility.radialController = this;

    public void Load()
    {
        foreach (string s in itemsId)
        {
            // Find returns null when no database item has this ID.
            new ItemEntity(AccessUtility.MistsOfNoyah.itemDatabase.items.Find(i => i.ID == s));
        }
    }

    public void Save()
    {
        itemsId.Clear();
        foreach (Slot s in slots)
        {
            if (s.item != null)
            {
                itemsId.Add(s.item.data.ID);
            }
        }
    }
    
    void Update()
    {
        float x = 0;
        float z = 0;

        x = player.GetAxis("ShortcutX");
        z = player.GetAxis("ShortcutY");
        
        Vector3 shortcutScreenPos = shortcut.transform.localPosition;
        // Replaces the value read above with the level's position in the camera's local space,
        // then lowers it by 70 units.
        shortcutScreenPos = mainCamera.transform.InverseTransformPoint(Level.Instance.transform.position);
        shortcutScreenPos = new Vector3(shortcutScreenPos.x, shortcutScreenPos.y - 70, shortcutScreenPos.z);
        shortcut.transform.localPosition = shortcutScreenPos;
        
        
        // While C is held, the selector is hidden and stick input is ignored for this frame.
        if (player.GetButton("C"))
        {
            shortcut.SetActive(true);
            holder.SetActive(false);
            isActive = true;
            return;
        }
        // A squared tilt above 0.8 means a stick magnitude above about 0.89.
        if((x * x + z * z > 0.8))
        {
            // Keeps the selector inside the ring; with radius 100, child height 40 and padding 10
            // the reach is 70, so a full right tilt puts it at x 70.
            holder.transform.localPosition = new Vector3(x * (radius - childrenSize / 2 - selectorPadding),
                z * (radius - childrenSize / 2 - selectorPadding));
            
            // Buttons farther than 500 units from the selector are never picked, and if none are
            // closer, button 0 is selected.
            float distance = 500;
            int closestElementIndex = 0;

            int i = 0;
            foreach (Button e in buttons)
            {
                var pos = selector.transform.InverseTransformPoint(e.transform.position);
                float calcDist = Vector3.Distance(pos, new Vector3(0, 0, 0));

                if (distance > calcDist)
                {
                    distance = calcDist;
                    closestElementIndex = i;
                }

                i++;
            }

            shortcut.SetActive(true);
            holder.SetActive(true);
            isActive = true;
            EventSystem.current.SetSelectedGameObject(buttons[closestElementIndex].gameObject);
        }
        else if((x * x + z * z > 0.1))
        {
            shortcut.SetActive(true);
            holder.SetActive(true);
            isActive = true;
            holder.transform.localPosition = new Vector3(x * (radius - childrenSize / 2 - selectorPadding),
                z * (radius - childrenSize / 2 - selectorPadding));
        }
        else
        {
            // The holder's active state is left as it was when the stick returns to rest.
            holder.transform.localPosition = new Vector3(0, 0);
            shortcut.SetActive(false);
            isActive = false;
        }
    }
}
