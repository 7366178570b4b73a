// Record of a room entity: its id (the pool/prefab id that names its kind) and whether it was already destroyed
[System.Serializable]
public class ItemData
{
    public string objID;
    public bool destroyed;
}
