using UnityEngine;

public class Parseable : MonoBehaviour
{
    /// <summary>
    /// Clase padre de la que heredan elementos que necesitan guardar su estado.
    /// 
    /// GetInfoVector devuelve un Vector3 que contiene los datos que se deben guardar.
    /// SetInfoVector carga los datos de un objeto en este gameobject.
    /// </summary>

    public virtual void SetInfoVector(Vector3 infoVector)
    {
        return;
    }

    public virtual Vector3 GetInfoVector()
    {
        return new Vector3(0, 0, 0);
    }
}
