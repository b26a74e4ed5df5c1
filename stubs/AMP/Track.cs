// Stand-in for the AMP audio asset: a music or ambience track asset that the game manager holds (forestBGS); the game reads nothing from it.
using UnityEngine;

public class Track : ScriptableObject
{
}
