/*
 * Empty abstract ScriptableObject base for character parameter assets.
 */
using UnityEngine;

public abstract class CharacterParam : ScriptableObject
{
}
