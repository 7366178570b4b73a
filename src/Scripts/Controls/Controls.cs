/*
 * Asset holding a list of Control entries; GetPosById returns the first index whose ID matches, or
 * -1 if none.
 */
using UnityEngine;

public class Controls : ScriptableObject {

    public Control[] controls;
    public int GetPosById(int id)
    {
        var index = -1;
        for (int indice = 0; indice < controls.Length; indice++) {

            if(controls[indice].ID == id) {
                index = indice;
                break;
            }
        }
        return index;
    }
}
