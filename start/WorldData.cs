using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Dravirel.Buff.Scriptable;
using Dravirel.Data;
using Dravirel.DefinitiveCombat.Scriptable;
using Dravirel.Entity;
using Dravirel.Item.Scriptable;
using Dravirel.Rooms;
using Mirror;
using UnityEngine;

/// <summary>The data assets of the world scene (items, buffs, skills, mobs), read from the plain tables in
/// Assets/Data: a header row names the asset's fields, each further row is one asset.</summary>
public sealed class WorldData
{
    public GlobalItemDatabase items;
    public GlobalBuffDatabase buffs;
    public GlobalSkillDatabase skills;
    List<Dictionary<string, string>> mobs;
    List<Dictionary<string, string>> rooms;

    static readonly Sprite Blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

    public static WorldData Load()
    {
        var data = new WorldData
        {
            items = ScriptableObject.CreateInstance<GlobalItemDatabase>(),
            buffs = ScriptableObject.CreateInstance<GlobalBuffDatabase>(),
            skills = ScriptableObject.CreateInstance<GlobalSkillDatabase>(),
            mobs = Rows("mobs.tsv"),
            rooms = Rows("rooms.tsv"),
        };
        var heals = Assets<BHeal>("heals.tsv", b => b.icon = Blank);
        data.items.items = Assets<Item>("items.tsv", i => i.sprite = Blank, heals);
        data.buffs.buffs = Assets<Buff>("buffs.tsv", b => b.icon = Blank);
        data.skills.skills = Assets<Skill>("skills.tsv", s => s.buffs = new List<Buff>());
        return data;
    }

    /// <summary>The mobs: one prefab each (kept under the prefab root) with its spawn numbers.</summary>
    public GlobalEntityDatabase Entities(Transform prefabs)
    {
        var db = ScriptableObject.CreateInstance<GlobalEntityDatabase>();
        db.GlobalEntitiesList = mobs.Select(row =>
        {
            var prefab = new GameObject(row["name"], typeof(NetworkIdentity));
            prefab.transform.SetParent(prefabs, false);
            var entity = new GlobalEntity { prefab = prefab };
            Set(entity, row, "name");
            return entity;
        }).ToList();
        return db;
    }

    /// <summary>The rooms: one prefab each (its content below the first child, a spawn point) in the room list.</summary>
    public RoomList Rooms(Transform prefabs)
    {
        var list = ScriptableObject.CreateInstance<RoomList>();
        list.rooms = rooms.Select(row =>
        {
            var prefab = new GameObject("Room " + row["id"]);
            prefab.transform.SetParent(prefabs, false);
            new GameObject("Content").transform.SetParent(prefab.transform, false);
            var spawn = new GameObject("SpawnPoint", typeof(SpawnPoint));
            spawn.transform.SetParent(prefab.transform, false);
            var room = prefab.AddComponent<RoomData>();
            Set(room, row, "id", "name");
            room.spawnPoints.Add(spawn.GetComponent<SpawnPoint>());
            return new Room { id = row["id"], name = row["name"], prefab = prefab };
        }).ToList();
        return list;
    }

    /// <summary>One asset per row; a list of assets is named by their ids, comma-separated, among <paramref name="known"/>.</summary>
    static List<T> Assets<T>(string file, Action<T> art, IEnumerable<UnityEngine.Object> known = null) where T : ScriptableObject
        => Rows(file).Select(row =>
        {
            var asset = ScriptableObject.CreateInstance<T>();
            Set(asset, row, known);
            asset.name = row.Values.First();
            art(asset);
            return asset;
        }).ToList();

    static List<Dictionary<string, string>> Rows(string file)
    {
        var lines = File.ReadAllLines(Path.Combine(Application.dataPath, "Data", file)).Where(l => l.Trim().Length > 0).ToArray();
        var header = lines[0].Split('\t');
        return lines.Skip(1).Select(l =>
        {
            var cells = l.Split('\t');
            return header.Select((h, i) => (h, v: i < cells.Length ? cells[i] : "")).ToDictionary(p => p.h, p => p.v);
        }).ToList();
    }

    static void Set(object target, Dictionary<string, string> row, params string[] skip) => Set(target, row, null, skip);

    static void Set(object target, Dictionary<string, string> row, IEnumerable<UnityEngine.Object> known, params string[] skip)
    {
        foreach (var pair in row)
        {
            if (skip.Contains(pair.Key)) continue;
            var field = target.GetType().GetField(pair.Key, BindingFlags.Instance | BindingFlags.Public)
                ?? throw new InvalidDataException(target.GetType().Name + " has no field " + pair.Key);
            field.SetValue(target, Parse(pair.Value, field.FieldType, known));
        }
    }

    static object Parse(string text, Type type, IEnumerable<UnityEngine.Object> known = null)
    {
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (System.Collections.IList)Activator.CreateInstance(type);
            foreach (var id in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                list.Add(known.First(a => a.name == id.Trim()));
            return list;
        }
        if (type == typeof(string)) return text;
        if (type.IsEnum) return Enum.Parse(type, text, true);
        if (type == typeof(bool)) return bool.Parse(text);
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
