/*
 * Callback returning the path string for a given Unity asset object.
 */
using System;
using UnityEngine;

public delegate string GetAssetPathDelegate(UnityEngine.Object asset);
