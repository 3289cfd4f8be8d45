/*
 * Callback signature that loads a Unity object from a path and a requested type.
 */
using System;
using UnityEngine;

public delegate UnityEngine.Object AssetLoaderDelegate(string path, Type type);
