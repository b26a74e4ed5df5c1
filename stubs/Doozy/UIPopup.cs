// Stand-in for Doozy's popups: GetPopup copies the popup prefab registered under a name; Show and Hide turn it on and off.
using System.Collections.Generic;
using UnityEngine;

namespace Doozy.Engine.UI
{
    /// <summary>The popup prefabs by name, as Doozy's popup database holds them (the host registers them).</summary>
    public static class UIPopupDatabase
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        public static void Add(string popupName, GameObject prefab) => prefabs[popupName] = prefab;
        public static GameObject GetPrefab(string popupName) => prefabs.TryGetValue(popupName, out var p) ? p : null;
    }

    /// <summary>The objects of a popup that code fills in: its labels (texts, input fields) and images.</summary>
    [System.Serializable]
    public class UIPopupContentReferences
    {
        public List<GameObject> Labels = new List<GameObject>();
    }

    public class UIPopup : MonoBehaviour
    {
        static readonly List<UIPopup> visible = new List<UIPopup>();

        public string PopupName;
        public UIPopupContentReferences Data = new UIPopupContentReferences();
        public bool DestroyAfterHide = true;

        public bool IsVisible => visible.Contains(this);
        public static IReadOnlyList<UIPopup> VisiblePopups => visible;

        /// <summary>A hidden copy of the prefab registered under that name, or null (with an error) when there is none.</summary>
        public static UIPopup GetPopup(string popupName)
        {
            var prefab = UIPopupDatabase.GetPrefab(popupName);
            if (prefab == null)
            {
                Debug.LogWarning("UIPopup: no popup named '" + popupName + "' is in the database.");
                return null;
            }
            var go = Instantiate(prefab);
            go.SetActive(false);
            var popup = go.GetComponent<UIPopup>() ?? go.AddComponent<UIPopup>();
            popup.PopupName = popupName;
            var source = prefab.GetComponent<UIPopup>();
            if (source != null)
            {
                // The copy's references point at its own objects, found by their place under the root.
                popup.Data = new UIPopupContentReferences();
                foreach (var l in source.Data.Labels) popup.Data.Labels.Add(Counterpart(prefab, go, l));
            }
            return popup;
        }

        static GameObject Counterpart(GameObject root, GameObject copy, GameObject target)
        {
            if (target == null) return null;
            var path = new List<int>();
            var t = target.transform;
            for (; t != null && t != root.transform; t = t.parent) path.Insert(0, t.GetSiblingIndex());
            if (t == null) return target;
            var c = copy.transform;
            foreach (var index in path) c = c.GetChild(index);
            return c.gameObject;
        }

        public void Show(bool instantAction = false)
        {
            if (!visible.Contains(this)) visible.Add(this);
            gameObject.SetActive(true);
        }

        public void Hide(bool instantAction = false)
        {
            visible.Remove(this);
            gameObject.SetActive(false);
            if (DestroyAfterHide) Destroy(gameObject);
        }

        void OnDestroy() => visible.Remove(this);

        internal override void Cloned() { base.Cloned(); Data = new UIPopupContentReferences { Labels = new List<GameObject>(Data.Labels) }; }
    }
}
