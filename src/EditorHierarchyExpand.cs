/*
 * Declares an empty component with no fields or behaviour of its own.
 */
using UnityEngine;
using M8;

public class EditorHierarchyExpand : MonoBehaviour {
    
}
