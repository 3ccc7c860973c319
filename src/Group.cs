/*
 * Plain holder for a public list of GameObjects, created empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class Group
{
    public List<GameObject> group = new List<GameObject>();
}
