/*
 * Abstract base with four pet stats that anyone can read but only this class can set.
 */
using UnityEngine;

public abstract class PetParams : MonoBehaviour
{
    public float friendship { get; private set; }
    public float feel { get; private set; }
    public float eat { get; private set; }
    public float sleep { get; private set; }
}
