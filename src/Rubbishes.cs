/*
 * ScriptableObject asset storing a list of int ids and a list of strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class Rubbishes : ScriptableObject
{
    public List<int> ids;
    public List<string> rubbishes;
}
