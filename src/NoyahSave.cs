using System.Collections.Generic;
using System.Text;
using Dravirel.Framework;
using UnityEngine;

/// <summary>
/// The save system, kept across scenes. Every character and world has its own ES3 file, listed
/// by persistent name in the default file; the misc cache, the achievement progress and the
/// stash are shared and live in the default file. Deleting marks a save as deleted and keeps its
/// file. The live game is read into the states only when they are saved (NoyahSave.Capture.cs).
/// </summary>
public partial class NoyahSave : MonoBehaviour
{
    public static NoyahSave Instance;

    public const string CharacterIndexKey = "characters";
    public const string WorldIndexKey = "worlds";
    public const string CharacterKey = "character";
    public const string WorldKey = "world";
    public const string MiscKey = "misc";
    public const string AchievementKey = "ameta";
    public const string StashKey = "stash";

    public CharacterState currentCharacter;
    public WorldState currentWorld;

    public List<WorldState> worlds = new List<WorldState>();
    public List<CharacterState> characters = new List<CharacterState>();

    public MiscCache miscCache = new MiscCache();
    public AchievementMetadata achievementStats = new AchievementMetadata();

    /// <summary>
    /// The shared saves are written only after they were read, so an early save never replaces
    /// them with empty ones.
    /// </summary>
    private bool _miscLoaded;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    #region Lists

    public void LoadWorld()
    {
        worlds = LoadAll<WorldState>(WorldIndexKey, WorldKey);
        worlds.RemoveAll(w => w.deleted);
    }

    public void LoadCharacters()
    {
        characters = LoadAll<CharacterState>(CharacterIndexKey, CharacterKey);
        characters.RemoveAll(c => c.deleted);
    }

    public void SetCurrentWorld(string persistentName)
    {
        currentWorld = worlds.Find(w => w.persistentName == persistentName);
    }

    /// <summary>
    /// Picks the character that goes into the world.
    /// </summary>
    public void SetCharacterWorld(string persistentName)
    {
        currentCharacter = characters.Find(c => c.persistentName == persistentName);
    }

    public void CreateWorld(string worldName)
    {
        string persistentName = NewPersistentName(worldName, WorldIndexKey);
        var world = new WorldState
        {
            name = worldName,
            persistentName = persistentName,
            path = "Worlds/" + persistentName + ".es3",
        };
        AddToIndex(WorldIndexKey, persistentName);
        Write(world.path, WorldKey, world);
        worlds.Add(world);
    }

    public void CreateCharacter(string characterName, SelectedCharacter.Characters hero)
    {
        string persistentName = NewPersistentName(characterName, CharacterIndexKey);
        var character = new CharacterState
        {
            name = characterName,
            persistentName = persistentName,
            path = "Characters/" + persistentName + ".es3",
            hero = hero,
            currentLevel = 1,
            // A new hero starts in the tutorial.
            tutorialCompleted = false,
        };
        AddToIndex(CharacterIndexKey, persistentName);
        Write(character.path, CharacterKey, character);
        characters.Add(character);
    }

    public void DeleteWorld(string persistentName)
    {
        WorldState world = worlds.Find(w => w.persistentName == persistentName);
        if (world == null)
            return;

        world.deleted = true;
        Write(world.path, WorldKey, world);
        worlds.Remove(world);
        if (currentWorld == world)
            currentWorld = null;
    }

    public void DeleteCharacter(string persistentName)
    {
        CharacterState character = characters.Find(c => c.persistentName == persistentName);
        if (character == null)
            return;

        character.deleted = true;
        Write(character.path, CharacterKey, character);
        characters.Remove(character);
        if (currentCharacter == character)
            currentCharacter = null;
    }

    #endregion

    #region Saving

    public void SaveCharacter()
    {
        if (currentCharacter == null)
            return;

        CaptureCharacter(currentCharacter);
        Write(currentCharacter.path, CharacterKey, currentCharacter);
    }

    public void SaveWorld()
    {
        if (currentWorld == null)
            return;

        CaptureWorld(currentWorld);
        Write(currentWorld.path, WorldKey, currentWorld);
    }

    public void BackupCharacter()
    {
        if (currentCharacter != null)
            Write(BackupPath(currentCharacter.path), CharacterKey, currentCharacter);
    }

    public void BackupWorld()
    {
        if (currentWorld != null)
            Write(BackupPath(currentWorld.path), WorldKey, currentWorld);
    }

    public void LoadMisc()
    {
        miscCache = ES3.Load(MiscKey, new MiscCache());
        achievementStats = ES3.Load(AchievementKey, new AchievementMetadata());
        _miscLoaded = true;
    }

    public void SaveMisc()
    {
        if (!_miscLoaded)
            return;

        ES3.Save(MiscKey, miscCache);
        ES3.Save(AchievementKey, achievementStats);

        var stash = new List<StashState>();
        CaptureStash(stash);
        if (stash.Count > 0)
            ES3.Save(StashKey, stash[0]);
    }

    public void PlayCredits()
    {
        OpenCredits();
    }

    /// <summary>Reads the live game into the character before it is written.</summary>
    partial void CaptureCharacter(CharacterState character);

    /// <summary>Reads the live world into the world state before it is written.</summary>
    partial void CaptureWorld(WorldState world);

    /// <summary>Adds the live stash, when there is one.</summary>
    partial void CaptureStash(List<StashState> into);

    partial void OpenCredits();

    #endregion

    #region Files

    private static ES3Settings Settings(string path)
    {
        return new ES3Settings { path = path };
    }

    private static void Write<T>(string path, string key, T state)
    {
        ES3.Save(key, state, Settings(path));
    }

    private static string BackupPath(string path)
    {
        return path.EndsWith(".es3") ? path.Substring(0, path.Length - 4) + ".bak.es3" : path + ".bak";
    }

    private static List<string> Index(string indexKey)
    {
        return ES3.Load(indexKey, new List<string>());
    }

    private static void AddToIndex(string indexKey, string persistentName)
    {
        List<string> index = Index(indexKey);
        index.Add(persistentName);
        ES3.Save(indexKey, index);
    }

    /// <summary>
    /// Every state listed in the index, in the order created; a listed file that is missing or
    /// unreadable is skipped.
    /// </summary>
    private static List<T> LoadAll<T>(string indexKey, string key) where T : class
    {
        var states = new List<T>();
        string folder = indexKey == WorldIndexKey ? "Worlds/" : "Characters/";
        foreach (string persistentName in Index(indexKey))
        {
            string path = folder + persistentName + ".es3";
            if (!ES3.FileExists(path))
                continue;
            try
            {
                T state = ES3.Load<T>(key, null, Settings(path));
                if (state != null)
                    states.Add(state);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
        }
        return states;
    }

    /// <summary>
    /// The name made safe for a file name, with a number when it is taken: "My World" gives
    /// "My_World", a second "My World" gives "My_World-2".
    /// </summary>
    private static string NewPersistentName(string displayName, string indexKey)
    {
        var builder = new StringBuilder();
        foreach (char c in displayName ?? "")
            builder.Append(char.IsLetterOrDigit(c) || c == '-' ? c : '_');
        string baseName = builder.Length > 0 ? builder.ToString() : "save";

        List<string> taken = Index(indexKey);
        string persistentName = baseName;
        for (int n = 2; taken.Contains(persistentName); n++)
            persistentName = baseName + "-" + n;
        return persistentName;
    }

    #endregion
}
