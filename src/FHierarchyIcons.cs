using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.Callbacks;
#endif

#if UNITY_EDITOR
[InitializeOnLoad]
#endif
public partial class FHierarchyIcons
{
    static FHierarchyIcons()
    {
#if UNITY_EDITOR
        EditorApplication.hierarchyWindowItemOnGUI += EvaluateIcons;
#endif
    }

    static void EvaluateIcons(int instanceId, Rect selectionRect)
    {
#if UNITY_EDITOR
        GameObject _GO = EditorUtility.InstanceIDToObject(instanceId) as GameObject;

        if(_GO == null)
            return;

        // Matching component to draw component icon in Hierarchy
        if(_GO.GetComponent<MOTransitionTrigger>())
            DrawIcon("_monTrigger", selectionRect);
        if(_GO.GetComponent<RoomData>())
            DrawIcon("_monRoomData", selectionRect);
        if(_GO.GetComponent<InteractNPC>())
            DrawIcon("_monInteractNPC", selectionRect);
        if(_GO.GetComponent<LevelManager>())
            DrawIcon("_timeMaster", selectionRect);
        if(_GO.GetComponent<TriggerZone>())
            DrawIcon("_itemRespawn", selectionRect);
        if(_GO.GetComponent<MOTransitionPort>())
            DrawIcon("_monTransitionPort", selectionRect);
        if(_GO.GetComponent<DayNightManager>())
            DrawIcon("_dayNightManager", selectionRect);
        if(_GO.GetComponent<WeatherSystem>())
            DrawIcon("_weatherMaster", selectionRect);
        if(_GO.GetComponent<Toggler>())
            DrawIcon("_toggler", selectionRect);
        if(_GO.GetComponent<ShackPanel>())
            DrawIcon("_shackPanel", selectionRect);
        if(_GO.GetComponent<InputManager>())
            DrawIcon("_iconInputManager", selectionRect);
        if(_GO.GetComponent<RoomManager>())
            DrawIcon("_monRoomManager", selectionRect);
        if(_GO.GetComponent<DialogManager>())
            DrawIcon("_iconDialog", selectionRect);
        if(_GO.GetComponent<MOTransitionPort>())
            DrawIcon("_iconPort", selectionRect);
        if(_GO.GetComponent<CookingCollider>())
            DrawIcon("_iconCookingCollider", selectionRect);
        if(_GO.GetComponent<StoragePanel>())
            DrawIcon("_iconStoragePanel", selectionRect);
        if(_GO.GetComponent<RemovablePlantGroup>())
            DrawIcon("_removablePlantGroup", selectionRect);
        if(_GO.GetComponent<RemovablePlant>())
            DrawIcon("_removablePlant", selectionRect);
        if(_GO.GetComponent<MONHammerCollider>())
            DrawIcon("_monHammerCollider", selectionRect);
        if(_GO.GetComponent<MONHammerBuildPanel>())
            DrawIcon("_monHammerBuildPanel", selectionRect);
        if(_GO.GetComponent<SmelteriumResult>())
            DrawIcon("_smelteriumPane", selectionRect);
        if(_GO.GetComponent<BreakableEntity>())
            DrawIcon("_breakableEntity", selectionRect);
        if(_GO.GetComponent<MONBuildFramework>())
            DrawIcon("_monBuildFramework", selectionRect);
        if(_GO.GetComponent<MONBuildingManager>())
            DrawIcon("_monBuildingManager", selectionRect);
        if(_GO.GetComponent<HideTerrainTilemap>())
            DrawIcon("_hideTerrainTilemap", selectionRect);
        if(_GO.GetComponent<StackedLiftableItem>())
            DrawIcon("_stackableItem", selectionRect);
        if(_GO.GetComponent<MMCinemachineBrain>())
            DrawIcon("_monCameraBrain", selectionRect);
        if(_GO.GetComponent<MONSpy>())
            DrawIcon("_lookDirection", selectionRect);
        if(_GO.GetComponent<BehaviorTree>())
            DrawIcon("_behaviourTree", selectionRect);
        if(_GO.GetComponent<CharacterCreator>())
            DrawIcon("_monCharacterCreator", selectionRect);
        if(_GO.GetComponent<MapManager>())
            DrawIcon("_monMapManager", selectionRect);
        if(_GO.GetComponent<NetworkManager>())
            DrawIcon("_photonNetwork", selectionRect);

        EvaluateIconsMOP(instanceId, selectionRect);
#endif
    }

    static void DrawIcon(string texName, Rect rect)
    {
#if UNITY_EDITOR
        Texture2D tex = GetTex(texName);
        Rect iconRect = new Rect(rect.xMax - 16, rect.yMin, 16, 16);
        GUI.Label(iconRect, tex);
#endif
    }

    static Texture2D GetTex(string name)
    {
#if UNITY_EDITOR
        string path = "Assets/_Scripts/Tools/iconMessages/";
        string ext = ".png";

        return AssetDatabase.LoadAssetAtPath<Texture2D>(path + name + ext);
#else
        return null;
#endif
    }
}
