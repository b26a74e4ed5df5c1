/*
 * Declares an empty component with no fields or methods, so adding it changes nothing.
 */
using Project.Framework.Spawn.Deprecated;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Project.Framework
{
    public class WorldSaveTest : MonoBehaviour
    {       
    }
}
