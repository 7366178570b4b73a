using UnityEngine;

public class Gold : Collectable
{
    /// <summary>
    /// Hereda de este y se asigna un oro predeterminado a cada clase.
    /// </summary>
}
