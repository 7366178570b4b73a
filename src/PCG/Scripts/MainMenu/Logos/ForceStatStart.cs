/*
 * MonoBehaviour whose Start and Update bodies are empty, so it adds no behaviour.
 */
using UnityEngine;

public class ForceStatStart : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
