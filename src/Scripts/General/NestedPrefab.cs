/*
 * Unity component that only stores a type value and two integer arrays, stage and variant, on its
 * GameObject.
 */
using UnityEngine;

public class NestedPrefab : MonoBehaviour
{
    public NestedType type;
    public int[] stage;
    public int[] variant;
}
