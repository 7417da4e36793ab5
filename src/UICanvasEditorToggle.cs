/*
 * Empty component, flagged with ExecuteInEditMode, with no fields or behaviour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UICanvasEditorToggle : MonoBehaviour
{
}
