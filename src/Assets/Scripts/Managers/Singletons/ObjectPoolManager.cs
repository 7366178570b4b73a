/*
 * Keeps fixed-size pools of pre-made GameObjects and hands them out round-robin instead of
 * creating and destroying them during play. LoadPool must run first: it fills every pool with
 * inactive copies of its prefab under this object and caches the indices of named pools for the
 * dedicated Activate methods. ActivateObject looks pools up by name at call time, while the other
 * Activate methods use the cached indices. CreatePools rebuilds the pool list from the entity
 * groups, keeping existing pool settings where names match.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolManager : SemiSingleton<ObjectPoolManager>
{
    #region Variables

    [SerializeField]
    private ObjectForPool[] pools;
    public EntityGroup[] entityGroups;

    /// <summary>
    /// Indices into pools, found by name in LoadPool; a name missing from pools leaves its index at
    /// 0, so calls for it use the first pool.
    /// </summary>
    private int CANON_SHOOT,
                GHOST_CANON_SHOOT,
                COIN,
                COIN_BAG,
                HEALTH_POTION,
                MANA_POTION,
                BOSS_FIREBALL,
                PLAYER_FIREBALL,
                ARROW;

    private bool _isPoolLoaded;

    #endregion

    #region Pool functions

    public void LoadPool()
    {
        // GetIsPoolLoaded reads this flag so callers can check that loading has happened.
        _isPoolLoaded = true;

        for (int i = 0; i < pools.Length; i++)
        {
            pools[i].pool = new GameObject[pools[i].poolSize];

            for (int j = 0; j < pools[i].poolSize; j++)
            {
                // Instances are parented to this object and stay inactive until an Activate method
                // hands them out.
                pools[i].pool[j] = Instantiate(pools[i].prefab, transform);
                pools[i].pool[j].SetActive(false);
            }
        }

        for (int i = 0; i < pools.Length; i++)
        {
            if (pools[i].name.Equals("CANON_SHOOT"))
            {
                CANON_SHOOT = i;
            }
            else if (pools[i].name.Equals("CANON_SHOOT_GHOST"))
            {
                GHOST_CANON_SHOOT = i;
            }
            else if (pools[i].name.Equals("COIN"))
            {
                COIN = i;
            }
            else if (pools[i].name.Equals("COIN_BAG"))
            {
                COIN_BAG = i;
            }
            else if (pools[i].name.Equals("HEALTH_POTION"))
            {
                HEALTH_POTION = i;
            }
            else if (pools[i].name.Equals("MANA_POTION"))
            {
                MANA_POTION = i;
            }
            else if (pools[i].name.Equals("BOSS_LITTLE_FIREBALL"))
            {
                BOSS_FIREBALL = i;
            }
            else if (pools[i].name.Equals("PLAYER_FIREBALL"))
            {
                PLAYER_FIREBALL = i;
            }
            else if (pools[i].name.Equals("ARROW_EASY"))
            {
                ARROW = i;
            }
        }
    }

    private void CreatePools()
    {
        // The first pass counts one pool per entity object across all groups, so the new array is
        // sized exactly.
        int numPools = 0;

        for (int i = 0; i < entityGroups.Length; i++)
        {
            numPools += entityGroups[i].entityObjects.Count;
        }

        ObjectForPool[] oldPools = pools;
        pools = new ObjectForPool[numPools];

        int cont = 0;
        bool found = false;

        for (int i = 0; i < entityGroups.Length; i++)
        {
            for (int j = 0; j < entityGroups[i].entityObjects.Count; j++)
            {
                found = false;

                for (int k = 0; k < oldPools.Length; k++)
                {
                    // An existing pool whose name equals the entity ID is kept whole, including
                    // its size and prefab.
                    if (oldPools[k].name.Equals(entityGroups[i].entityObjects[j].ID))
                    {
                        found = true;
                        pools[cont] = oldPools[k];

                        break;
                    }
                }

                if (!found)
                {
                    // New entries get a size of 10 and an empty instance array; their instances
                    // are created only when LoadPool runs.
                    pools[cont].name = entityGroups[i].entityObjects[j].ID;
                    pools[cont].poolSize = 10;
                    pools[cont].pool = new GameObject[0];
                    pools[cont].prefab = entityGroups[i].entityObjects[j].prefab;
                }

                cont++;
            }
        }
    }

    /// <summary>
    /// Finds the pool named objID by linear search, and logs a warning and returns null when none
    /// matches.
    /// </summary>
    public GameObject ActivateObject(string objID, Vector3 pos, Vector3 info)
    {
        int poolIndex = -1;

        for (int i = 0; i < pools.Length; i++)
        {
            if (pools[i].name.Equals(objID))
            {
                poolIndex = i;
                break;
            }
        }

        if (poolIndex == -1)
        {
            Debug.LogWarning("Could NOT load object with ID: " + objID);

            return null;
        }
        else
        {
            // The cursor points at the next instance to reuse whether or not it is still active,
            // so with poolSize 10 the eleventh call takes back the first object.
            GameObject objectToActivate = pools[poolIndex].pool[pools[poolIndex].cont];

            // Deactivating before moving and reactivating restarts the object's enable logic even
            // while it is in use, and it wakes with the new position and info vector already set.
            objectToActivate.SetActive(false);
            objectToActivate.transform.localPosition = pos;

            Parseable parseable = objectToActivate.GetComponentInChildren<Parseable>();

            if (parseable != null)
            {
                parseable.SetInfoVector(info);
            }

            objectToActivate.SetActive(true);
            pools[poolIndex].cont++;

            // Wraps the cursor: with poolSize 10, cont goes from 9 to 10 here and is reset to 0.
            if (pools[poolIndex].cont >= pools[poolIndex].poolSize)
            {
                pools[poolIndex].cont = 0;
            }

            return objectToActivate;
        }
    }

    /// <summary>
    /// Recycles the same way as ActivateObject, but uses the cached index and also sets local
    /// rotation.
    /// </summary>
    public GameObject ActivateCanonShot(Vector3 pos, Quaternion rot)
    {
        int next = pools[CANON_SHOOT].cont;
        GameObject objectToActivate = pools[CANON_SHOOT].pool[next];

        objectToActivate.SetActive(false);
        objectToActivate.transform.localPosition = pos;
        objectToActivate.transform.localRotation = rot;

        objectToActivate.SetActive(true);
        pools[CANON_SHOOT].cont++;

        if (pools[CANON_SHOOT].cont >= pools[CANON_SHOOT].poolSize)
        {
            pools[CANON_SHOOT].cont = 0;
        }

        return objectToActivate;
    }

    public GameObject ActivateGhostCanonShot(Vector3 pos, Quaternion rot)
    {
        int next = pools[GHOST_CANON_SHOOT].cont;
        GameObject objectToActivate = pools[GHOST_CANON_SHOOT].pool[next];

        objectToActivate.SetActive(false);
        objectToActivate.transform.localPosition = pos;
        objectToActivate.transform.localRotation = rot;

        objectToActivate.SetActive(true);
        pools[GHOST_CANON_SHOOT].cont++;

        if (pools[GHOST_CANON_SHOOT].cont >= pools[GHOST_CANON_SHOOT].poolSize)
        {
            pools[GHOST_CANON_SHOOT].cont = 0;
        }

        return objectToActivate;
    }

    public GameObject ActivateFireBallBoss(Vector3 pos, Quaternion rot)
    {
        int next = pools[BOSS_FIREBALL].cont;
        GameObject objectToActivate = pools[BOSS_FIREBALL].pool[next];

        objectToActivate.SetActive(false);
        objectToActivate.transform.localPosition = pos;
        objectToActivate.transform.localRotation = rot;

        objectToActivate.SetActive(true);
        pools[BOSS_FIREBALL].cont++;

        if (pools[BOSS_FIREBALL].cont >= pools[BOSS_FIREBALL].poolSize)
        {
            pools[BOSS_FIREBALL].cont = 0;
        }

        return objectToActivate;
    }

    /// <summary>
    /// Only the enable cycle is restarted; position and rotation are not set here.
    /// </summary>
    public GameObject ActivatePlayerFireBall()
    {
        int next = pools[PLAYER_FIREBALL].cont;
        GameObject objectToActivate = pools[PLAYER_FIREBALL].pool[next];

        objectToActivate.SetActive(false);
        objectToActivate.SetActive(true);

        pools[PLAYER_FIREBALL].cont++;

        if (pools[PLAYER_FIREBALL].cont >= pools[PLAYER_FIREBALL].poolSize)
        {
            pools[PLAYER_FIREBALL].cont = 0;
        }

        return objectToActivate;
    }

    public GameObject ActivateArrow(int level = 0)
    {
        // Level is an offset from the ARROW_EASY pool, so higher-level arrow pools must follow it
        // in order in pools; level 2 uses index ARROW + 2.
        int arrowPool = ARROW + (level);

        int next = pools[arrowPool].cont;
        GameObject objectToActivate = pools[arrowPool].pool[next];

        objectToActivate.SetActive(false);
        objectToActivate.SetActive(true);

        pools[arrowPool].cont++;

        if (pools[arrowPool].cont >= pools[arrowPool].poolSize)
        {
            pools[arrowPool].cont = 0;
        }

        return objectToActivate;
    }

    public GameObject ActivateCollectable(CollectableType type, Vector3 pos)
    {
        // Types missing from the switch fall back to the coin pool.
        int collectablePool = COIN;

        switch (type)
        {
            case CollectableType.Coin:
                collectablePool = COIN;
                break;
            case CollectableType.CoinBag:
                collectablePool = COIN_BAG;
                break;
            case CollectableType.HealthPotion:
                collectablePool = HEALTH_POTION;
                break;
            case CollectableType.ManaPotion:
                collectablePool = MANA_POTION;
                break;
        }

        int next = pools[collectablePool].cont;
        GameObject objectToActivate = pools[collectablePool].pool[next];

        objectToActivate.SetActive(false);
        objectToActivate.transform.localPosition = pos;
        objectToActivate.SetActive(true);

        pools[collectablePool].cont++;

        if (pools[collectablePool].cont >= pools[collectablePool].poolSize)
        {
            pools[collectablePool].cont = 0;
        }

        return objectToActivate;
    }

    /// <summary>
    /// Hides every instance in every pool, which needs LoadPool to have filled each array up to
    /// poolSize.
    /// </summary>
    public void DeactivateObjects()
    {
        for (int i = 0; i < pools.Length; i++)
        {
            for (int j = 0; j < pools[i].poolSize; j++)
            {
                pools[i].pool[j].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Calls Change on each instance that has a SpriteReplacer, so pooled objects pick up new
    /// sprites without being recreated.
    /// </summary>
    public void UpdateSpritesPrefabs()
    {
        for (int i = 0; i < pools.Length; i++)
        {
            for (int j = 0; j < pools[i].poolSize; j++)
            {
                if (pools[i].pool[j].GetComponent<SpriteReplacer>())
                {
                    pools[i].pool[j].GetComponent<SpriteReplacer>().Change();
                }
            }
        }
    }

    #endregion

    public bool GetIsPoolLoaded() { return _isPoolLoaded; }

    /// <summary>
    /// Counts only instances active in the hierarchy, so a coin under an inactive parent is left
    /// out.
    /// </summary>
    public List<Transform> GetActiveCoins()
    {
        List<Transform> coins = new List<Transform>();

        for (int i = 0; i < pools[COIN].poolSize; i++)
        {
            if (pools[COIN].pool[i].activeInHierarchy)
            {
                coins.Add(pools[COIN].pool[i].transform);
            }
        }

        return coins;
    }

    /// <summary>
    /// Runs the same scan as GetActiveCoins over the coin-bag pool.
    /// </summary>
    public List<Transform> GetActiveBags()
    {
        List<Transform> coinsBag = new List<Transform>();

        for (int i = 0; i < pools[COIN_BAG].poolSize; i++)
        {
            if (pools[COIN_BAG].pool[i].activeInHierarchy)
            {
                coinsBag.Add(pools[COIN_BAG].pool[i].transform);
            }
        }

        return coinsBag;
    }
}
