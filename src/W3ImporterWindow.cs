/*
 * Shows an editor window that reads an MDX model file from the project through the model reader
 * and lists facts about it. Open creates or focuses the window and calls Init with a fixed asset
 * path. Init loads the model and keeps only the texture file names, the file name and the geoset
 * count for OnGUI to draw. OnEnable must create the three fold states before OnGUI runs, because
 * each section header reads them. Each section pairs Title with End, and End also runs when the
 * section is folded.
 */
using System.Collections.Generic;
using System.IO;
using UnityEditor;
using UnityEditor.AnimatedValues;
using UnityEngine;
using Model = xgm.guru.w3_to_unity.Model;

public partial class W3ImporterWindow : EditorWindow
{
    //--------------------------- variables --------------------------//
    public List<string> textureList        = new List<string>();
    /// <summary>
    /// Fold state for the Paths section. OnEnable creates it, and Title reads it each time the
    /// window is drawn.
    /// </summary>
    public AnimBool     animWarcraft;
    public AnimBool     animTextures;
    public AnimBool     animAnimations;
    public Vector2      scrollTextureList;
    public string       pathForMdx;
    public string       modelName;
    /// <summary>
    /// Number of geosets in the model. OnGUI compares it with the texture count.
    /// </summary>
    public int          submeshCount;

    //------------------------- calculations -------------------------//
    [MenuItem("Window/W3Importer")]
    public static void Open()
    {
        // Get existing open window or if none, make a new one:
        var window =
            (W3ImporterWindow) GetWindow(typeof(W3ImporterWindow), true, "Warcraft III Importer", true);
        // The path is relative to the project folder.
        window.Init(@"Assets/PhoenixSwordsman.mdx");
    }

    public void Init(string pathForMdx)
    {
        this.pathForMdx = pathForMdx;
        // FileMode.Open throws FileNotFoundException when no file is at the path, so Init stops
        // before any field after pathForMdx is set.
        Model.CModel cmodel = GetCModel(pathForMdx);
        textureList = GetTextures(cmodel);
        modelName = Path.GetFileName(pathForMdx);
        submeshCount = cmodel.Geosets.Count;
    }

    static Model.CModel GetCModel(string path)
    {
        xgm.guru.w3_to_unity.ModelFormats.CMdx mdxreader = new xgm.guru.w3_to_unity.ModelFormats.CMdx();
        Model.CModel model = new Model.CModel();
        using (FileStream stream = new FileStream(path, FileMode.Open))
        {
            // The stream is closed when the using block ends, so Load has to read everything it
            // needs before it returns.
            mdxreader.Load("wall", stream, model);
        }

        return model;
    }

    /// <summary>
    /// The file names of the model's textures, in the model's order.
    /// </summary>
    static List<string> GetTextures(Model.CModel cmodel)
    {
        return cmodel.Textures.ConvertAll(x => x.FileName);
    }

    //---------------------------- events ----------------------------//
    void OnEnable()
    {
        animWarcraft = new AnimBool(true);
        animTextures = new AnimBool(true);
        animAnimations = new AnimBool(true);
        // Repaint is called whenever a value changes, so the window redraws through each frame of
        // the fade and not only on input events.
        animWarcraft.valueChanged.AddListener(Repaint);
        animAnimations.valueChanged.AddListener(Repaint);
        animTextures.valueChanged.AddListener(Repaint);
    }

    public void OnGUI()
    {
        GUILayout.Label(modelName, "PreButton");

#region Warcraft 3
        if (Title("Paths", animWarcraft))
        {
            var contentWarcraft = new GUIContent("Warcraft 3 path",
                "Путь до папки Warcraft 3 на случай необходимости импортировать текстуры оттуда");
            GUILayout.BeginHorizontal();
            EditorGUILayout.TextField(contentWarcraft, string.Empty);
            if (GUILayout.Button("...", "minibutton", GUILayout.ExpandWidth(false)))
            {
                EditorUtility.OpenFolderPanel("Директория Warcraft III", string.Empty, string.Empty);
            }
            GUILayout.EndHorizontal();
        }

        End();
#endregion

#region Textures
        if (Title("Textures", animTextures))
        {
            var contentTextures = new GUIContent("Список текстур", "Список текстур, используемых в модели");
            EditorGUILayout.PrefixLabel(contentTextures);

            GUILayout.BeginVertical("ProgressBarBack");
            // The returned scroll position is stored and passed back on the next draw, so the list
            // keeps its offset.
            scrollTextureList = GUILayout.BeginScrollView(scrollTextureList, "TL LogicBar parentgrey", GUILayout.Height(100));
            {
                for (var i = 0; i < textureList.Count; i++)
                {
                    GUILayout.Label(textureList[i], "HelpBox");
                }
            }
            GUILayout.EndScrollView();
            GUILayout.EndVertical();

            // Warns when geosets outnumber textures. For example, 5 geosets and 3 textures show
            // the note with 5 and the choice between unique and shared materials.
            if (submeshCount > textureList.Count)
            {
                string content = string.Format(
                     "Указанные текстуры имеют {0} ссылок в модели. Это больше, чем реальное количество текстур и может позволить вам использовать " +
                     "уникальные материалы в каждом отдельном случае, однако, создаст дополнительные файлы.",
                     submeshCount);
                var style = new GUIStyle("label");
                style.wordWrap = true;
                GUILayout.Label(content, style);
                GUILayout.SelectionGrid(0, new[] { "Использовать уникальные материалы", "Использовать общие материалы" }, 1, "Radio");
            }
        }
        End();
#endregion

#region Animations
        if (Title("Animations", animAnimations))
        {
        }

        End();
#endregion

        // Takes up the space left over, which pushes the footer to the bottom of the window.
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical("ProgressBarBack");
        EditorGUILayout.ToggleLeft("Использовать аналогичные настройки для всех следующих файлов в очереди?", false);
        GUILayout.BeginHorizontal();
        GUILayout.Button("OK");
        GUILayout.Button("Отмена");
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }

    static bool Title(string name, AnimBool ab)
    {
        // The toggle sets only the target. The fade value moves toward it over time, so the
        // section opens and closes gradually.
        ab.target = GUILayout.Toggle(ab.target, new GUIContent(name), "IN Title");
        bool vis = EditorGUILayout.BeginFadeGroup(ab.faded);
        if (vis)
        {
            // Indents only while the section is visible, and End undoes this.
            EditorGUI.indentLevel++;
        }
        return vis;
    }

    static void End()
    {
        // Sets the indent back to 0 instead of decreasing it, which resets it whether or not Title
        // raised it. EndFadeGroup must match every BeginFadeGroup, so End runs even for a folded
        // section.
        EditorGUI.indentLevel = 0;
        EditorGUILayout.EndFadeGroup();
    }
}
