using UnityEngine;

// Receives the world bounds of the generated map (MapGenerator.minimapFunction)
public delegate void MiniMapBorder(Vector2 min, Vector2 max);
