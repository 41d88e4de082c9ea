/*
 * Serializable holder for an array of target Transforms.
 */
using UnityEngine;

[System.Serializable]
public class Location
{
    public Transform[] targets;
}
