using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The player's save: named values of any type, written with their type names as JSON to a file
/// under the persistent data folder, so numbers, lists and level records load back as the types
/// they were saved as. The save is read when first used.
/// </summary>
public class SaveManager
{
    private const string TagsKey = "unlockedFolderTags";

    private static readonly string[] StoryKeys =
    {
        "highestfinishedLevel", "lastPlayedLevel", "storyFinished", "WasPlayedBefore", "hotswitchReady",
        "displayBetaEnding", "ZenrorenChurchSkipLevel"
    };

    private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
    });

    private static SaveManager instance;

    public Dictionary<string, object> SaveData = new Dictionary<string, object>();

    private readonly string saveFile = Path.Combine(Application.persistentDataPath, "SaveData.json");

    private class SavedValue
    {
        public string Type;
        public JToken Value;
    }

    public static SaveManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SaveManager();
                instance.Load();
            }
            return instance;
        }
    }

    public object GetValue(string key, object defaultValue = null)
    {
        object value;
        return SaveData.TryGetValue(key, out value) ? value : defaultValue;
    }

    public void SetValue(string key, object value)
    {
        SaveData[key] = value;
        Save();
    }

    public void Save()
    {
        var file = new Dictionary<string, SavedValue>();
        foreach (KeyValuePair<string, object> pair in SaveData)
        {
            file[pair.Key] = pair.Value == null ? new SavedValue() : new SavedValue
            {
                Type = TypeName(pair.Value.GetType()),
                Value = JToken.FromObject(pair.Value, Serializer)
            };
        }
        File.WriteAllText(saveFile, JsonConvert.SerializeObject(file, Formatting.Indented));
    }

    // The type's name with its assembly's short name, as Type.GetType reads it back.
    private static string TypeName(Type type)
    {
        string name = type.IsGenericType ? type.GetGenericTypeDefinition().FullName : type.FullName;
        if (type.IsGenericType)
        {
            var arguments = new List<string>();
            foreach (Type argument in type.GetGenericArguments())
                arguments.Add("[" + TypeName(argument) + "]");
            name += "[" + string.Join(",", arguments) + "]";
        }
        return name + ", " + type.Assembly.GetName().Name;
    }

    public void Load()
    {
        SaveData = new Dictionary<string, object>();
        if (!File.Exists(saveFile))
            return;
        try
        {
            var file = JsonConvert.DeserializeObject<Dictionary<string, SavedValue>>(File.ReadAllText(saveFile));
            foreach (KeyValuePair<string, SavedValue> pair in file)
            {
                if (pair.Value.Type == null)
                {
                    SaveData[pair.Key] = null;
                    continue;
                }
                Type type = Type.GetType(pair.Value.Type);
                if (type != null)
                    SaveData[pair.Key] = pair.Value.Value.ToObject(type, Serializer);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("The save could not be read: " + e.Message);
        }
    }

    /// <summary>
    /// The folder tags unlocked so far, as a new list the caller may change.
    /// </summary>
    public List<int> GetTags()
    {
        return new List<int>((List<int>)GetValue(TagsKey, new List<int>()));
    }

    public void AddUnlockedFolderTag(int tag)
    {
        List<int> tags = GetTags();
        if (!tags.Contains(tag))
            tags.Add(tag);
        SetValue(TagsKey, tags);
    }

    /// <summary>
    /// Forgets the story progress; kills, endless scores, modifiers, challenges and unlocked
    /// folders stay.
    /// </summary>
    public void ResetStory()
    {
        foreach (string key in StoryKeys)
            SaveData.Remove(key);
        Save();
    }
}
