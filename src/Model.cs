/*
 * Keeps an inspector-assigned list of audio clips on the tagged model object.
 */
using System.Collections.Generic;
using UnityEngine;

public class Model : MonoBehaviour
{
    [SerializeField] List<AudioClip> _audio;
}
