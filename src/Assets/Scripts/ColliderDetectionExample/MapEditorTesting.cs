/*
 * Loads the object pool on the shared ObjectPoolManager as soon as this component awakes.
 */
using UnityEngine;

public class MapEditorTesting : MonoBehaviour
{
    private void Awake()
    {
        SemiSingleton<ObjectPoolManager>.Instance.LoadPool();
    }
}
