/*
 * Delegate signature that maps a GUID string to a path string.
 */
using UnityEngine;


public delegate string PathFromGUIDDelegate(string guid);
