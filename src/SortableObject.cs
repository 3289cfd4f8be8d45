using System.Collections;
using System.Collections.Generic;
using UnityEngine;


// This object must be used with SortedList.
public class SortableObject
{
    protected virtual float GetValue()
    {
        Debug.LogError("ERROR: need to override this method to be sortable");
        return 0f;
    }
}
