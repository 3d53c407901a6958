/*
 * Loads a fixed set of editor icon textures once, from the folder of the first project asset whose
 * path contains /cssGUI/Icons/, and exposes them as static fields.
 */
using System;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;

internal static class cssGUIIcons
{
    private static string path;

    public static Texture2D save;
    public static Texture2D copy;
    public static Texture2D cut;
    public static Texture2D paste;
    public static Texture2D file;
    public static Texture2D file_add;
    public static Texture2D file_edit;
    public static Texture2D file_remove;
    public static Texture2D search;
    public static Texture2D tools;
    public static Texture2D folder;
    static cssGUIIcons()
    {
        string[] files = AssetDatabase.GetAllAssetPaths();
        // path must be set before any GetPng call; with no matching asset it becomes "/", and
        // every icon then loads as null.
        path = Path.GetDirectoryName(files.FirstOrDefault(x => x.Contains("/cssGUI/Icons/"))) + "/";

        save = GetPng("Save");
        copy = GetPng("Copy");
        cut = GetPng("Cut");
        paste = GetPng("Paste");
        file = GetPng("File");
        file_add = GetPng("File_add");
        file_edit = GetPng("File_edit");
        file_remove = GetPng("File_delete");
        folder = GetPng("Folder");
        search = GetPng("Search");
        tools = GetPng("Tools");
    }

    private static Texture2D GetPng(string iconName)
    {
        // The "as" cast yields null for a missing file or a non-texture asset.
        return AssetDatabase.LoadAssetAtPath(path + iconName + ".png", typeof(Texture2D)) as Texture2D;
    }
}
