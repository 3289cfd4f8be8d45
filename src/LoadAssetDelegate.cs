/*
 * Delegate signature that loads a UnityEngine.Object from a path and a requested Type.
 */
using System;
using UnityEngine;


public delegate UnityEngine.Object LoadAssetDelegate(string path, Type type);
