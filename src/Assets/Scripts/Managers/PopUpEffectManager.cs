/*
 * Pooled floating numbers and particle effects: LoadPool creates every pool up front, and
 * PopUpEffect and PopUpParticleSystem reuse the objects in round-robin order through each pool's
 * cont index. The static ids index directly into the inspector arrays pools and ps_pools, so the
 * array order must match those constants. LoadPool must run, through autoload or a direct call,
 * before any popup is requested, because the pool arrays are created there.
 */
using UnityEngine;
using TMPro;
using System.Text;

public class PopUpEffectManager : SemiSingleton<PopUpEffectManager>
{
    public static int HEAL_EFFECT=1;
    public static int CRIT_EFFECT=2;
    public static int DAMAGE_EFFECT = 0;

    /// <summary>
    /// Particle ids index ps_pools; the two potion ids are handled by PopUpPotion instead.
    /// </summary>
    public static int PS_DESTROYHIT = 1;
    public static int PS_SMOKE = 2;
    public static int PS_BALL_EXPLOSION = 3;
    public static int PS_BALLGHOST_EXPLOSION = 4;
    public static int PS_ARROWHIT=5;
    public static int PS_SMALLHIT = 0;
    public static int PS_GOLD = 6;
    public static int PS_POTIONMANA=7;
    public static int PS_POTIONHEALT=8;


    public bool autoload;
    public GameObject enemyDamagePrefab;
    public GameObject healPrefab;
    public ParticleSystem healPotion;
    public ParticleSystem manaPotion;
    [SerializeField]
    EffectForPool[] pools;
    [SerializeField]
    PS_EffectForPool[] ps_pools;
    private bool _isPoolLoaded;

    private void Awake()
    {
        base.Awake();
        _isPoolLoaded=false;
        if(autoload)
        {
            LoadPool();
        }
    }

    //el pool es publico porque hace falta ejecutarlo desde el loadingScreen.
    public void LoadPool()
    {
        _isPoolLoaded = true;
        for (int i = 0; i < pools.Length; i++)
        {
            //Cargamos los "TEXTOS"
            pools[i].pool = new TextMeshPro[pools[i].poolSize];
            for (int j = 0; j < pools[i].poolSize; j++)
            {
                GameObject go=GameObject.Instantiate(pools[i].prefab,this.transform);
                pools[i].pool[j] = go.GetComponent<TextMeshPro>();
                go.SetActive(false);
            }
        }

        //Cargamos las particulas
        for(int i=0; i<ps_pools.Length; i++)
        {
            ps_pools[i].pool = new ParticleSystem[ps_pools[i].poolSize];
				for (int j = 0; j < ps_pools[i].poolSize; j++)
				{
                    // Particles are created at (-100,-100), away from the play area, and the loop
                    // below activates and plays all of them once.
                    GameObject go = GameObject.Instantiate(ps_pools[i].prefab,new Vector3(-100,-100,0),Quaternion.identity, this.transform);
                    ps_pools[i].pool[j] = go.GetComponent<ParticleSystem>();
                    go.SetActive(false);
                }
        }

        for(int i=0; i<ps_pools.Length; i++)
        {
            for(int j=0; j<ps_pools[i].poolSize; j++)
            {
                    ps_pools[i].pool[j].gameObject.SetActive(true);
                    ps_pools[i].pool[j].Play();
            }
        }
        

        //Cargamos ejemplos de todo, para que se genere una alerta y se guarden en gpu
        for (int i = 0; i < pools[DAMAGE_EFFECT].poolSize; i++)
        {
            PopUpEffect(DAMAGE_EFFECT, new Vector3(-100, -100, 0), 123);
        }
        for(int i=0; i<pools[HEAL_EFFECT].poolSize; i++)
        {
            PopUpEffect(HEAL_EFFECT, new Vector3(-100, -100, 0), 123);
        }
        for (int i = 0; i < pools[CRIT_EFFECT].poolSize; i++)
        {
            PopUpEffect(CRIT_EFFECT, new Vector3(-100, -100, 0), 123);
        }
    }

    private void Update()
    {
        // Comma and Period show a test damage or crit number of 123 at the player.
        if(Input.GetKeyDown(KeyCode.Comma))
		{
            PopUpEffect(DAMAGE_EFFECT,SemiSingleton<PlayerManager>.Instance.transform.position,123);
		}
		if(Input.GetKeyDown(KeyCode.Period))
		{
            PopUpEffect(CRIT_EFFECT, SemiSingleton<PlayerManager>.Instance.transform.position, 123);
        }
    }

    public void PopUpEffect(int effect, Vector3 pos, int amount)
    {
        // One random value shifts both axes, placing the number between -0.5 and 0.5 to the side
        // and 0.7 to 1.7 above pos; when every entry is in use, the oldest is reused.
        float random = Random.Range(-0.5f, 0.5f);
        pools[effect].pool[pools[effect].cont].transform.localPosition = pos + (new Vector3(random, 1.2f + random, 0));
        StringBuilder amountText = new StringBuilder(5);
        amountText.Append(amount);
        pools[effect].pool[pools[effect].cont].text = amountText.ToString();
        pools[effect].pool[pools[effect].cont].gameObject.SetActive(true);
        pools[effect].cont++;
        if (pools[effect].cont >= pools[effect].poolSize)
        {
            pools[effect].cont = 0;
        }
    }

    public void PopUpParticleSystem(int ps, Vector3 pos,bool random=false)
    {
        float _rand = 0;
        if(random)
            _rand = Random.Range(-0.5f, 0.5f);
        // Only a sideways jitter is optional; Clear then Play restarts a system still running from
        // an earlier use.
        ps_pools[ps].pool[ps_pools[ps].cont].transform.localPosition=pos+(new Vector3(_rand, 0, 0));
        ps_pools[ps].pool[ps_pools[ps].cont].Clear();
        ps_pools[ps].pool[ps_pools[ps].cont].gameObject.SetActive(true);
        ps_pools[ps].pool[ps_pools[ps].cont].Play();
        ps_pools[ps].cont++;
        if(ps_pools[ps].cont >= ps_pools[ps].poolSize)
        {
            ps_pools[ps].cont = 0;
        }
    }

    public void PopUpPotion(int ps)
    {
        // Plays the dedicated potion systems rather than the pools; any other id does nothing.
        if (ps == PS_POTIONHEALT)
        {
            if (healPotion != null)
            {
                healPotion.Play();
            }
        }
        else if (ps == PS_POTIONMANA)
        {
            if (manaPotion != null)
            {
                manaPotion.Play();
            }
        }
    }

    public bool GetIsPoolLoaded()
    {
        return _isPoolLoaded;
    }

}
