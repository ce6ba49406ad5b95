/*
 * Wraps a list of Save snapshots in a serializable class, the form that JsonUtility needs to store
 * a list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SaveGroup
{
    [SerializeField]
    public List<Save> saves = new List<Save>();
}
