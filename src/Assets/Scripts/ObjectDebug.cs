using System.Collections.Generic;
using UnityEngine;

public class ObjectDebug : MonoBehaviour
{
    // This script prints out statistics in the top corner of the game.
    // The object counts can be useful to find memory leaks,
    // since the numbers will keep increasing every time you restart the game
    public List<Mesh> objs = new List<Mesh>();

    /// <summary>
    /// Keeps one instance across scene loads. A later duplicate destroys its own object.
    /// </summary>
    private void Awake()
    {
        // This is just to print out info while debugging
        if (FindObjectsOfType<ObjectDebug>().Length > 1)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// OnGUI can run several times per frame. Each call recounts every loaded object, including
    /// assets not in the scene.
    /// </summary>
    void OnGUI()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            CheckObjects();
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            RemoveObjects();
        }

        GUILayout.Label("All " + Resources.FindObjectsOfTypeAll<Object>().Length);
        GUILayout.Label("Textures " + Resources.FindObjectsOfTypeAll<Texture>().Length);
        GUILayout.Label("AudioClips " + Resources.FindObjectsOfTypeAll<AudioClip>().Length);
        GUILayout.Label("Meshes " + Resources.FindObjectsOfTypeAll<Mesh>().Length);
        GUILayout.Label("Materials " + Resources.FindObjectsOfTypeAll<Material>().Length);
        GUILayout.Label("GameObjects " + Resources.FindObjectsOfTypeAll<GameObject>().Length);
        GUILayout.Label("Components " + Resources.FindObjectsOfTypeAll<Component>().Length);
    }

    /// <summary>
    /// Holds references to every currently loaded mesh.
    /// </summary>
    void CheckObjects()
    {
        Mesh[] o = Resources.FindObjectsOfTypeAll<Mesh>();

        for (int i = 0; i < o.Length; i++)
        {
            // OnGUI runs several times a frame, so a key press reaches here more than once
            if (!objs.Contains(o[i]))
            {
                objs.Add(o[i]);
            }
        }
    }

    /// <summary>
    /// The list is cleared first so its references no longer keep meshes loaded. UnloadUnusedAssets
    /// can then free them.
    /// </summary>
    void RemoveObjects()
    {
        // Extra cleanup
        for (int i = 0; i < objs.Count; i++)
        {
            objs[i] = null;
        }
        objs.Clear();
        Resources.UnloadUnusedAssets();
    }
}
