// Stand-in for Steamworks.NET's SteamManager script: it tries SteamAPI.Init, which fails with no Steam client, so Initialized stays false.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager s_instance;
    bool m_bInitialized;

    public static bool Initialized => s_instance != null && s_instance.m_bInitialized;

    void Awake()
    {
        if (s_instance != null) { Destroy(gameObject); return; }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamAPI.Init();
        if (!m_bInitialized)
            Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);
    }

    void OnDestroy()
    {
        if (s_instance != this) return;
        s_instance = null;
        m_bInitialized = false;
    }
}
