using UnityEngine;

// Catalogue of the entities the room editor paints: the same groups (id + prefab) the object pools are built from
public class RoomEditorEntityManager : MonoBehaviour
{
    public EntityGroup[] entityGroups;
}
