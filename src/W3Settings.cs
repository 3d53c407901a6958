/*
 * Keeps one settings asset at a fixed project path and returns it through a static cache. Get
 * loads it the first time, and LoadAsset creates the folder and a new asset when none exists.
 * Refresh reimports the asset database and loads the asset again. RegisterObject adds objects into
 * the cached asset.
 */
using System.IO;
using UnityEditor;
using UnityEngine;

public class W3Settings : ScriptableObject
{
    private const string path = @"Assets/Importers/Warcraft 3/Editor/Settings.asset";

    static W3Settings _instance;

    public static W3Settings Get()
    {
        // Unity's == on Objects is also true after the asset has been destroyed, so a destroyed
        // asset gets loaded again.
        if (_instance == null)
        {
            _instance = LoadAsset();
        }

        return _instance;
    }

    public void RegisterObject(Object obj)
    {
        // Adds to the cached asset rather than to this object, so Get must have been called first.
        AssetDatabase.AddObjectToAsset(obj, _instance);
    }

    public void Refresh()
    {
        AssetDatabase.Refresh();
        _instance = LoadAsset();
    }

    static W3Settings LoadAsset()
    {
        var asset = AssetDatabase.LoadAssetAtPath(path, typeof(W3Settings)) as W3Settings;
        if (asset == null)
        {
            var directory = Path.GetDirectoryName(path);
            if (directory != null && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            asset = CreateInstance<W3Settings>();
            AssetDatabase.CreateAsset(asset, path);
        }

        return asset;
    }
}
