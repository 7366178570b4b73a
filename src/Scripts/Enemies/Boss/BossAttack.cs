using UnityEngine;

// Se utiliza en el script BossPhaseData, que es un script de sbjects que guarda datos por fases
[System.Serializable]
public class BossAttack : ScriptableObject {
    public string attackName;
    public int weight;
    public float timeCooldown;
    public AttackSource source;
    public AttackType type;

    public bool available = true;

    float elapsedTime;

    public void UseAttack() {
        available = false;
    }

    void SetAvailable() {
        available = true;
    }

    // El return de la función avisa si se tiene que volver a ejecutar el comportamiento
    public bool ElapseTime(float time) {
        elapsedTime += time;
        if (elapsedTime >= timeCooldown) {
            elapsedTime = 0;
            SetAvailable();
            return true;
        }
        return false;
    }
}
