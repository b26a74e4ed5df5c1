using Dravirel.Game;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One saved-world button of the world list that InstantiateWorldButtons builds: Build gives it the
/// slot's save, and TestWorld plays that world: it becomes the chosen world (as WorldButton.SelectWorld
/// does) and the world scene loads.
/// </summary>
public class NewWorld : MonoBehaviour
{
    public TextMeshProUGUI textMesh;

    public string worldName;
    public int index;
    public string id;
    public int seed;

    public void Build(string name, int index, string id, int seed)
    {
        worldName = name;
        this.index = index;
        this.id = id;
        this.seed = seed;
        if (textMesh != null)
            textMesh.text = name;
    }

    public void TestWorld()
    {
        // A saved world is loaded, not made anew: its seed rebuilds the same layout.
        World.id = id;
        World.index = index;
        World.worldName = worldName;
        World.seed = seed;
        World.worldNew = false;
        SceneManager.LoadScene("MONWorld");
    }
}
