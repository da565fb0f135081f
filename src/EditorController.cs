/*
 * Declares an empty MonoBehaviour component that holds no fields or behaviour.
 */
using UnityEngine;

public class EditorController : MonoBehaviour
{
}
