using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// Clase que controla el comportamietno de la pantalla de seleccion de poder 
/// </summary>
public class SelectPowerUI : MonoBehaviour
{

    #region Variables

    #region Unity Editor

    [Header("Programmer variables")]
    /// <summary>
    ///  Botones de los poderes
    /// </summary>
    public GameObject[] btPower;

    /// <summary>
    /// Descripcion del poder
    /// </summary>
    public TextMeshProUGUI txtDescription;

    /// <summary>
    /// Valores del poder
    /// </summary>
    public TextMeshProUGUI txtValues;

    /// <summary>
    /// Cantidad de oro
    /// </summary>
    public TextMeshProUGUI txtGold;

    /// <summary>
    /// Transform del texto de seleccion de poder
    /// </summary>
    public RectTransform txtSelectPower;

    /// <summary>
    /// Transform de la descripcion y valores del poder
    /// </summary>
    public RectTransform pnlPowerData;

    /// <summary>
    /// Boton de compra
    /// </summary>
    public Button btBuy;

    /// <summary>
    /// Texto del precio
    /// </summary>
    public TextMeshProUGUI txtPrice;

    /// <summary>
    /// Boton de compra con video
    /// </summary>
    public GameObject btVideo;

    /// <summary>
    /// Boton de adquisicion de poder
    /// </summary>
    public GameObject btAcquire;

    /// <summary>
    /// Boton de cancelar
    /// </summary>
    public RectTransform btCancel;

    /// <summary>
    /// Particulas generales de poder
    /// </summary>
    public ParticleSystem spellParticles;

    /// <summary>
    /// Particulas generales de poder
    /// </summary>
    public ParticleSystem talentParticles;

    /// <summary>
    /// Particulas especiales de poder
    /// </summary>
    public ParticleSystem specialSpellParticles;

    /// <summary>
    /// Particulas especiales de poder
    /// </summary>
    public ParticleSystem specialTalentParticles;

    /// <summary>
    /// Color de valor superior
    /// </summary>
    public Color32 colorMoreValue;

    /// <summary>
    /// Color de valor inferior
    /// </summary>
    public Color32 colorLessValue;

    /// <summary>
    /// Color de nuevo valor
    /// </summary>
    public Color32 colorNewValue;

    /// <summary>
    /// Tween ease type del icono (Apertura)
    /// </summary>
    public LeanTweenType iconEaseType;

    /// <summary>
    /// Tween ease type de los elementos (Apertura)
    /// </summary>
    public LeanTweenType elementsEaseType;

    /// <summary>
    /// Tween ease type del icono (Select)
    /// </summary>
    public LeanTweenType selectIconEaseType;

    /// <summary>
    /// Tween ease type de las letras(Select)
    /// </summary>
    public LeanTweenType smashEaseType;
    #endregion

    #region Design variables

    [Header("Game designer variables")]
    /// <summary>
    /// Precio de destruccion del item
    /// </summary>
    public int priceBuy = 100;

    /// <summary>
    /// Cantidad en el que se multiplica el precio
    /// </summary>
    public int priceMultiplicator = 2;

    /// <summary>
    /// Audio al clickar
    /// </summary>
    public EnumAudios clickAudio = EnumAudios.A_UI_Click;

    [Header("Open Animation")]
    /// <summary>
    /// Delay de las particulas con respecto al scale
    /// </summary>
    public float delayOnParticles = 0.25f;

    /// <summary>
    /// Scale en el que termina la aparicion del item
    /// </summary>
    public float iconScaleMax = 8f;

    /// <summary>
    /// Tiempo en el que el icono dura en aparecer
    /// </summary>
    public float iconAnimTime = 0.25f;

    /// <summary>
    /// Tiempo en el que el icono dura en volver a su tamaño original
    /// </summary>
    public float iconBackTime = 0.2f;

    /// <summary>
    /// Delay para que empiecen los demas elementos una vez haya iniciado la apertura
    /// </summary>
    public float delayOnBack = -1;

    /// <summary>
    /// Tiempo en el que los elementos accesorios tardan en aparecer
    /// </summary>
    public float elementsScaleTime = 0.2f;

    /// <summary>
    /// Tiempo en el que tarda en aparecer cada boton
    /// </summary>
    public float timeBetweenButtons = 1f;

    /// <summary>
    /// Tiempo en el que tardan en aparecer los elementos accesorios
    /// </summary>
    public float opacityTime = 0.2f;

    [Header("Idle Animation")]
    /// <summary>
    /// Scale al que llega el icono en el pulso de Idle
    /// </summary>
    public float idleIconScale = 1.1f;

    /// <summary>
    /// Tiempo que tarda en llegar al pulso de Idle
    /// </summary>
    public float idleIconScaleTime = 2.5f;

    /// <summary>
    /// Tween ease del pulso del iddle
    /// </summary>
    public LeanTweenType idleScaleEaseType = LeanTweenType.linear;

    /// <summary>
    /// Valor de la cantidad en la que flota el icono
    /// </summary>
    public float idlePosLevitate = 30f;

    /// <summary>
    /// Tiempo que tarda en llegar al Pulso de flotacion
    /// </summary>
    public float idleLevitateTime = 3f;

    /// <summary>
    /// Tween Ease de la flotacion
    /// </summary>
    public LeanTweenType idleLevitateEaseType = LeanTweenType.easeInOutQuad;

    [Header("Select Animation")]
    /// <summary>
    /// Scale Maximo del icono en el Select
    /// </summary>
    public float selectIconScaleMax = 8f;

    /// <summary>
    /// Scale Minimo del icono en el Select
    /// </summary>
    public float selectIconScaleMin = 0.8f;

    /// <summary>
    /// Tiempo que tarda en llegar al scale maximo el icono
    /// </summary>
    public float selectIconScaleUpTime = 0.2f;

    /// <summary>
    /// Tiempo que tiempo que tarda en llegar al scale minimo el icono
    /// </summary>
    public float selectIconScaleDownTime = 0.2f;

    /// <summary>
    /// Opacidad a la que llega el icono cuando no esta seleccionado
    /// </summary>
    public float selectOpacity = 0.5f;

    [Header("Smash Animation")]
    /// <summary>
    /// Scale inicial de la descripcion y los valores en el Smash
    /// </summary>
    public float smashScaleInit = 10f;

    /// <summary>
    /// Tiempo que tarda en llegar la descripcion y los valores del poder a su scale original
    /// </summary>
    public float smashTime = 0.5f;
    #endregion

    #region Private variables
    /// <summary>
    /// Array de los poderes aleatorios seleccionados
    /// </summary>
    Power[] powers;

    /// <summary>
    /// Posicion del boton seleccionada
    /// </summary>
    int _btPowerSelected;

    /// <summary>
    /// Posiciones iniciales de los poderes
    /// </summary>
    Vector3[] _buttonsPosition;

    /// <summary>
    /// True cuando este inicializado la interfaz
    /// </summary>
    bool _init;

    /// <summary>
    /// True cuando se multiplica el valor de destruccion
    /// </summary>
    bool _priceMultiplicated;

    /// <summary>
    /// Coroutine de la animacion de apertura en curso
    /// </summary>
    Coroutine _openAnimationRoutine;
    #endregion

    #endregion

    public GameObject tutorialCanvas;

    #region Methods

    /// <summary>
    /// Collocamos los poderes en los botones y los acciones necesarias en apertura de panel
    /// </summary>
    private void Start()
    {
        // Button rest positions are cached here, before any tween moves them; IdleAnimation and
        // the deselect tweens return the buttons to these values. Exactly three buttons are
        // assumed here and in every loop of this class, so btPower needs at least three entries.
        _buttonsPosition = new Vector3[3];
        _buttonsPosition[0] = btPower[0].transform.localPosition;
        _buttonsPosition[1] = btPower[1].transform.localPosition;
        _buttonsPosition[2] = btPower[2].transform.localPosition;

        // FillData must run before OpenAnimation because the opening coroutine reads powers to
        // choose between spell and talent particles.
        FillData();
        _btPowerSelected = -1;
        OpenAnimation();
        // Set last so that the OnEnable call Unity makes before Start on first activation skips
        // setup; after this, every re-enable refills the data and replays the opening.
        _init = true;

        if(!Singleton<SaveManager>.Instance.saveData.TutorialSelectPower)
        {
            tutorialCanvas.SetActive(true);
        }

    }

    /// <summary>
    /// Volvemos a asignar los poderes y hacemos la apertura de panel
    /// </summary>
    private void OnEnable()
    {
        // Without this guard the first activation would fill the data twice and start the opening
        // before Start has cached the button positions. The price would also be multiplied one
        // extra time.
        if (_init)
        {

            FillData();
            _btPowerSelected = -1;
            OpenAnimation();
        }
    }

    /// <summary>
    /// Dejamos de mostrar las particulas cuando se desactiva el panel
    /// </summary>
    private void OnDisable()
    {
        if (spellParticles != null && spellParticles.gameObject.activeSelf)
        {
            spellParticles.gameObject.SetActive(false);
        }
        if (talentParticles != null && talentParticles.gameObject.activeSelf)
        {
            talentParticles.gameObject.SetActive(false);
        }

        if (specialSpellParticles != null && specialSpellParticles.gameObject.activeSelf)
        {
            specialSpellParticles.gameObject.SetActive(false);
        }

        if (specialTalentParticles != null && specialTalentParticles.gameObject.activeSelf)
        {
            specialTalentParticles.gameObject.SetActive(false);
        }
        // Stopping the coroutine and cancelling the button tweens ends the endless idle loops, so
        // a later re-enable does not stack new tweens on top of old ones on the same buttons.
        if (_openAnimationRoutine != null)
            StopCoroutine(_openAnimationRoutine);
        LeanTween.cancel(btPower[0]);
        LeanTween.cancel(btPower[1]);
        LeanTween.cancel(btPower[2]);
    }

    /// <summary>
    /// Rellenamos los datos
    /// </summary>
    public void FillData()
    {
        //Asignamos los poderes
        powers = SemiSingleton<InventoryManager>.Instance.GetNewRandomPower();
        //Ordenamos los datos del objeto a crear
        for (int i = 0; i < 3; i++)
        {
            //Asignamos el icono del poder
            btPower[i].transform.GetChild(0).GetComponent<Image>().sprite = powers[i].iconSprite;
            //Asignamos el nombre del poder
            btPower[i].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(powers[i].nameKey);
            //Asignamos el tipo del poder
            if (powers[i].isSpell == true)
            {
                // Each button's children are read by index: 0 is the icon Image, 1 the name text,
                // 2 the type text. GetNewRandomPower must return at least three powers for this
                // loop.
                btPower[i].transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("spell");
                btPower[i].transform.GetChild(2).GetComponent<TextMeshProUGUI>().color = SemiSingleton<InGameUI>.Instance.spellColor;
            }
            else
            {
                btPower[i].transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("talent");
                btPower[i].transform.GetChild(2).GetComponent<TextMeshProUGUI>().color = SemiSingleton<InGameUI>.Instance.talentColor;
            }
        }

        // The first FillData call keeps the designed price and each later call multiplies it.
        // Because priceBuy itself is overwritten, the growth lasts for the life of this component.
        // With priceBuy 100 and priceMultiplicator 2, successive openings cost 100, 200, 400, 800.
        if (_priceMultiplicated)
        {
            //Modificamos el precio
            priceBuy *= priceMultiplicator;
        }
        else
        {
            _priceMultiplicated = true;
        }

        //Asignamos el Precio
        txtPrice.text = "" + priceBuy;
        // Owning this item replaces both paid options with the free acquire button, whatever the
        // gold amount.
        if (Singleton<SaveManager>.Instance.saveData.BookOfLegendsItemBought)
        {
            btBuy.gameObject.SetActive(false);
            btVideo.SetActive(false);
            btAcquire.SetActive(true);
        }
        else if (SemiSingleton<PlayerManager>.Instance.GetNGold() < priceBuy)
        {
            //El player no tiene suficiente oro
            btBuy.gameObject.SetActive(true);
            // Without enough gold the buy button stays visible but disabled and greyed, and the
            // video button stays available.
            btVideo.SetActive(true);
            btAcquire.SetActive(false);
            btBuy.interactable = false;
            btBuy.transform.GetChild(0).GetComponent<Image>().color = new Color32(45, 45, 45, 255);
        }
        else
        {
            //El player si que tiene suficiente oro
            btBuy.gameObject.SetActive(true);
            btVideo.SetActive(true);
            btAcquire.SetActive(false);
            btBuy.interactable = true;
            btBuy.transform.GetChild(0).GetComponent<Image>().color = new Color32(10, 74, 40, 255);
        }

        //Asignamos la cantidad de oro
        txtGold.text = "" + SemiSingleton<PlayerManager>.Instance.GetNGold() + "<sprite=0>";
    }

    /// <summary>
    /// Animacion de apertura (correr coroutine)
    /// </summary>
    public void OpenAnimation()
    {
        //Ponemos en Scale 0 los botones
        btPower[0].transform.localScale = Vector3.zero;
        btPower[1].transform.localScale = Vector3.zero;
        btPower[2].transform.localScale = Vector3.zero;

        //Asignamos en opacidad 0 los textos y desactivamos texto de datos del poder
        txtGold.GetComponent<CanvasGroup>().alpha = 0;
        // Gold, cancel and the prompt text start transparent and fade in only after the last icon
        // has appeared. The prompt is reactivated because a previous selection hides it.
        btCancel.GetComponent<CanvasGroup>().alpha = 0;
        txtSelectPower.GetComponent<CanvasGroup>().alpha = 0;
        txtSelectPower.gameObject.SetActive(true);

        //Asignamos la opacidad a los iconos
        btPower[0].GetComponent<CanvasGroup>().alpha = 1;
        // Full opacity undoes the dimming that SelectPower applies to unselected buttons.
        btPower[1].GetComponent<CanvasGroup>().alpha = 1;
        btPower[2].GetComponent<CanvasGroup>().alpha = 1;
        pnlPowerData.gameObject.SetActive(false);
        txtDescription.gameObject.SetActive(false);
        txtValues.gameObject.SetActive(false);

        //Iniciamos la coroutine con la animacion
        _openAnimationRoutine = StartCoroutine(OpenAnimationCoroutine());
    }

    /// <summary>
    /// Coroutine de la animacion de apertura
    /// </summary>
    /// <returns></returns>
    public IEnumerator OpenAnimationCoroutine()
    {
        //Pequeño delay
        yield return new WaitForSeconds(0.5f);

        //Por cada boton
        for (int i = 0; i < 3; i++)
        {
            // Timeline per button: the special particles fire at once. After delayOnParticles the
            // icon grows to iconScaleMax, and the normal particles fire from that tween's start
            // callback. With the defaults the buttons start at 0.5 s, 1.5 s and 2.5 s, that is 0.5
            // + i × timeBetweenButtons.
            if (powers[i].isSpell)
            {
                // Each particle system is a single shared instance, so every button moves it to
                // its own position and restarts it.
                specialSpellParticles.transform.position = btPower[i].transform.position;
                specialSpellParticles.gameObject.SetActive(true);
                specialSpellParticles.Play();
            }
            else
            {
                specialTalentParticles.transform.position = btPower[i].transform.position;
                specialTalentParticles.gameObject.SetActive(true);
                specialTalentParticles.Play();
            }

            //Animamos el icono
            int pos = i;
            // The callbacks use pos, a per-iteration copy. A lambda that captured the for variable
            // i would see its final value 3 when it runs later.
            LeanTween.scale(btPower[i], new Vector3(iconScaleMax, iconScaleMax, iconScaleMax), iconAnimTime).setDelay(delayOnParticles).setOnStart(() =>
            {
                if (powers[pos].isSpell)
                {
                    spellParticles.transform.position = btPower[pos].transform.position;
                    spellParticles.gameObject.SetActive(true);
                    spellParticles.Play();
                }
                else
                {
                    talentParticles.transform.position = btPower[pos].transform.position;
                    talentParticles.gameObject.SetActive(true);
                    talentParticles.Play();
                }
            }).setOnComplete(() =>
            {
                //Lo bajamos de escala al tamaño original
                LeanTween.scale(btPower[pos], Vector3.one, iconBackTime);
                //Lanzamos el idle
                IdleAnimation(pos);
            });
            //Esperamos hasta volver a iniciar otro icono
            yield return new WaitForSeconds(timeBetweenButtons);
        }
        //Aparicion de los textos
        LeanTween.alphaCanvas(btCancel.GetComponent<CanvasGroup>(), 1, opacityTime);
        // The texts fade in only after the loop, at 0.5 + 3 × timeBetweenButtons seconds (3.5 s
        // with the defaults). All particle systems are then switched off, including any still
        // playing from the last icon.
        LeanTween.alphaCanvas(txtGold.GetComponent<CanvasGroup>(), 1, opacityTime);
        LeanTween.alphaCanvas(txtSelectPower.GetComponent<CanvasGroup>(), 1, opacityTime);
        if (specialSpellParticles.gameObject.activeSelf)
        {
            specialSpellParticles.gameObject.SetActive(false);
        }

        if (specialTalentParticles.gameObject.activeSelf)
        {
            specialTalentParticles.gameObject.SetActive(false);
        }

        if (spellParticles.gameObject.activeSelf)
        {
            spellParticles.gameObject.SetActive(false);
        }

        if (talentParticles.gameObject.activeSelf)
        {
            talentParticles.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Animacion de flotacion de los botones
    /// </summary>
    /// <param name="pos"></param>
    public void IdleAnimation(int pos)
    {

        // The button is snapped back to its cached rest position first because the target height
        // is computed from the current position. Starting mid-float would raise the oscillation on
        // every call. setLoopPingPong(-1) repeats until the tween is cancelled.
        btPower[pos].transform.localPosition = _buttonsPosition[pos];
        float posY = btPower[pos].transform.localPosition.y + idlePosLevitate;
        LeanTween.moveLocalY(btPower[pos], posY, idleLevitateTime).setLoopPingPong(-1).setEase(idleLevitateEaseType);
    }

    /// <summary>
    /// Seleccionar uno de los poderes de la asignacion
    /// </summary>
    /// <param name="buttonPosition">Posicion del boton en la asignacion (0-2)</param>
    public void SelectPower(int buttonPosition)
    {
        //Si no seleccionamos el boton seleccionado
        if (buttonPosition != _btPowerSelected)
        {
            //Sonido de boton
            Singleton<AudioPoolManager>.Instance.PlayAudio(clickAudio);
            //Si no era el primer poder seleccionado
            if (_btPowerSelected != -1)
            {
                //Guardamos el boton al que se le debe bajar la escala
                GameObject btScaleDown = btPower[_btPowerSelected];
                // Reaching here means another power was already chosen; pressing the already
                // selected button skips the whole method, so it plays no sound. The old index is
                // kept in posAnt before _btPowerSelected is overwritten because the deselect
                // callback needs the previous button's rest position.
                int posAnt = _btPowerSelected;
                //Guardamos el boton seleccionado y la posicion
                GameObject btScaleUp = btPower[buttonPosition];
                _btPowerSelected = buttonPosition;
                //Animamos el icono del boton seleccionado
                LeanTween.alphaCanvas(btScaleUp.GetComponent<CanvasGroup>(), 1, selectIconScaleDownTime);
                // The newly selected button grows and then resumes its idle float, which first
                // snaps it back to its rest position.
                LeanTween.scale(btScaleUp, new Vector3(selectIconScaleMax, selectIconScaleMax, selectIconScaleMax), selectIconScaleUpTime).setEase(selectIconEaseType).setOnComplete(() =>
                {
                    //Ponemos la animacion de Idle del boton
                    IdleAnimation(buttonPosition);
                });
                LeanTween.scale(btScaleDown, new Vector3(selectIconScaleMin, selectIconScaleMin, selectIconScaleMin), selectIconScaleDownTime).setEase(selectIconEaseType);
                //Animacion de bajada del boton anterior
                LeanTween.alphaCanvas(btScaleDown.GetComponent<CanvasGroup>(), selectOpacity, selectIconScaleDownTime).setOnComplete(() =>
                {
                    // Cancelling every tween on the old button stops its endless idle float before
                    // it is eased back to its rest height.
                    LeanTween.cancel(btScaleDown);
                    LeanTween.moveLocalY(btScaleDown, _buttonsPosition[posAnt].y, selectIconScaleDownTime);
                });

                //Animacion del panel de datos de un poder
                //Asginamos el texto de descripcion del poder
                txtDescription.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(powers[_btPowerSelected].descriptionKey);
                //Asignamos los textos de los valores

                if (!powers[_btPowerSelected].isSpell)
                {
                    //Si es un talento
                    Talent talent = ((Talent)powers[_btPowerSelected]);
                    // The localized values text holds one line per entry of valuesIcons. It needs
                    // at least as many lines as valuesIcons has entries, or values[i] is out of
                    // range.
                    string[] values = Singleton<LocalizationManager>.Instance.GetLocalizedValue(talent.valuesKey).Split('\n');

                    // X2 writes each byte as two uppercase hex digits, giving RRGGBB for the rich
                    // text color tag. For example, Color32(255, 82, 10) becomes "FF520A". Alpha is
                    // left out.
                    string hexColor = colorMoreValue.r.ToString("X2") + colorMoreValue.g.ToString("X2") + colorMoreValue.b.ToString("X2");
                    int textColor = 0;
                    txtValues.text = "";
                    for (int i = 0; i < talent.valuesIcons.Length; i++)
                    {
                        // Each icon character adds one sprite, and the last '+', '-' or 'N'/'n' in
                        // the entry sets the color of its text line. Any other character still
                        // adds a sprite but keeps the index and color from the previous character
                        // or line. For example, "+-" gives sprite 0, then sprite 1, with the line
                        // in colorLessValue.
                        foreach (char c in talent.valuesIcons[i].ToCharArray())
                        {
                            //Segun el icono asignaremos un color
                            if (c == '+')
                            {
                                textColor = 0;
                                hexColor = colorMoreValue.r.ToString("X2") + colorMoreValue.g.ToString("X2") + colorMoreValue.b.ToString("X2");
                            }
                            else if (c == '-')
                            {
                                textColor = 1;
                                hexColor = colorLessValue.r.ToString("X2") + colorLessValue.g.ToString("X2") + colorLessValue.b.ToString("X2");
                            }
                            else if (c == 'N' || c == 'n')
                            {
                                textColor = 2;
                                hexColor = colorNewValue.r.ToString("X2") + colorNewValue.g.ToString("X2") + colorNewValue.b.ToString("X2");
                            }

                            txtValues.text += "<sprite=" + textColor + ">";
                        }
                        txtValues.text += "<color=#" + hexColor + ">" + values[i] + "</color>\n";
                    }
                }
                else
                {
                    //Si es un hechizo
                    Spell spell = ((Spell)powers[_btPowerSelected]);
                    //Veremos cuanto mana y cuanta vida cuesta el hechizo
                    txtValues.text = string.Empty;
                    // Mana cost comes first, and the newline is added only when both costs are
                    // shown. A spell with both costs at zero leaves the values text empty.
                    if (spell.manaCost > 0)
                    {
                        txtValues.text = "<sprite=3><color=#3CA3B6FF>" + spell.manaCost + "</color>";
                    }

                    if (spell.lifeCost > 0)
                    {
                        if (txtValues.text != string.Empty)
                        {
                            txtValues.text += "\n";
                        }

                        txtValues.text += "<sprite=4><color=#FF5252FF>" + spell.lifeCost + "</color>";
                    }

                }

                //Ponemos las escalas de los textos anteriores y su opacidad a 0
                txtDescription.transform.localScale = new Vector3(smashScaleInit, smashScaleInit, smashScaleInit);
                // Only the description and values texts are re-smashed here; the data panel stays
                // open from the first selection.
                txtDescription.GetComponent<CanvasGroup>().alpha = 0;
                txtValues.transform.localScale = new Vector3(smashScaleInit, smashScaleInit, smashScaleInit);
                txtValues.GetComponent<CanvasGroup>().alpha = 0;
                txtDescription.gameObject.SetActive(true);
                txtValues.gameObject.SetActive(true);
                //Iniciamos la animacion de valores y descripcion de arriba a abajo
                LeanTween.scale(txtDescription.rectTransform, Vector3.one, smashTime).setEase(smashEaseType);
                LeanTween.alphaCanvas(txtDescription.GetComponent<CanvasGroup>(), 1, smashTime);
                LeanTween.scale(txtValues.rectTransform, Vector3.one, smashTime).setEase(smashEaseType);
                LeanTween.alphaCanvas(txtValues.GetComponent<CanvasGroup>(), 1, smashTime);
            }
            else
            {
                //Si era la primera vez que se presionaba
                _btPowerSelected = buttonPosition;

                //Por cada boton
                for (int i = 0; i < 3; i++)
                {
                    // pos is a per-iteration copy so that the completion callback acts on this
                    // button and not on the final loop value.
                    int pos = i;
                    //Si es el boton seleccionado
                    if (_btPowerSelected == i)
                    {
                        //Llegaran a maxima escala
                        LeanTween.scale(btPower[i], new Vector3(selectIconScaleMax, selectIconScaleMax, selectIconScaleMax), selectIconScaleUpTime).setEase(selectIconEaseType);
                    }
                    else
                    {
                        //Si no, llegaran a scale minima y se le bajara la opacidad 
                        LeanTween.scale(btPower[i], new Vector3(selectIconScaleMin, selectIconScaleMin, selectIconScaleMin), selectIconScaleDownTime).setEase(selectIconEaseType);
                        // Unselected buttons fade to selectOpacity. When the fade ends they lose
                        // their idle float and drop back to rest height. The selected button keeps
                        // floating because its tweens are not cancelled.
                        LeanTween.alphaCanvas(btPower[i].GetComponent<CanvasGroup>(), selectOpacity, selectIconScaleDownTime).setOnComplete(() =>
                        {
                            LeanTween.cancel(btPower[pos]);
                            LeanTween.moveLocalY(btPower[pos], _buttonsPosition[pos].y, 0.1f);
                        });
                    }
                }

                //Animacion del panel de datos de un poder
                //Ponemos la escala de la descripcion y valores y su opacidad
                pnlPowerData.transform.localScale = new Vector3(smashScaleInit, smashScaleInit, smashScaleInit);
                // The whole data panel starts at smashScaleInit and fully transparent, then
                // shrinks to scale one while fading in.
                pnlPowerData.GetComponent<CanvasGroup>().alpha = 0;

                //Asignamos los textos de los valores
                if (!powers[_btPowerSelected].isSpell)
                {
                    //Si es un talento
                    Talent talent = ((Talent)powers[_btPowerSelected]);
                    // Built the same way as in the branch above: one line per valuesIcons entry,
                    // each colored by its last sign character.
                    string[] values = Singleton<LocalizationManager>.Instance.GetLocalizedValue(talent.valuesKey).Split('\n');

                    string hexColor = colorMoreValue.r.ToString("X2") + colorMoreValue.g.ToString("X2") + colorMoreValue.b.ToString("X2");
                    int textColor = 0;
                    txtValues.text = "";
                    for (int i = 0; i < talent.valuesIcons.Length; i++)
                    {
                        foreach (char c in talent.valuesIcons[i].ToCharArray())
                        {
                            //Segun el icon asignamos un color
                            if (c == '+')
                            {
                                textColor = 0;
                                hexColor = colorMoreValue.r.ToString("X2") + colorMoreValue.g.ToString("X2") + colorMoreValue.b.ToString("X2");
                            }
                            else if (c == '-')
                            {
                                textColor = 1;
                                hexColor = colorLessValue.r.ToString("X2") + colorLessValue.g.ToString("X2") + colorLessValue.b.ToString("X2");
                            }
                            else if (c == 'N' || c == 'n')
                            {
                                textColor = 2;
                                hexColor = colorNewValue.r.ToString("X2") + colorNewValue.g.ToString("X2") + colorNewValue.b.ToString("X2");
                            }

                            txtValues.text += "<sprite=" + textColor + ">";
                        }
                        txtValues.text += "<color=#" + hexColor + ">" + values[i] + "</color>\n";
                    }
                }
                else
                {
                    //Si es un hechizo
                    Spell spell = ((Spell)powers[_btPowerSelected]);
                    //Evaluaremos cuanto mana y cuanta vida cuesta el hechizo
                    txtValues.text = string.Empty;
                    if (spell.manaCost > 0)
                    {
                        txtValues.text = "<sprite=3><color=#3CA3B6FF>" + spell.manaCost + "</color>";
                    }

                    if (spell.lifeCost > 0)
                    {
                        if (txtValues.text != string.Empty)
                        {
                            txtValues.text += "\n";
                        }

                        txtValues.text += "<sprite=4><color=#FF5252FF>" + spell.lifeCost + "</color>";
                    }

                }

                //Activamos el panel
                pnlPowerData.gameObject.SetActive(true);
                //Asignamos la descripcion
                txtDescription.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(powers[_btPowerSelected].descriptionKey);
                //Activamos los textos
                txtDescription.gameObject.SetActive(true);
                txtValues.gameObject.SetActive(true);
                //Animamos el panel
                LeanTween.scale(pnlPowerData, Vector3.one, smashTime).setEase(smashEaseType);
                LeanTween.alphaCanvas(pnlPowerData.GetComponent<CanvasGroup>(), 1, smashTime);
            }
            //Desactivamos el texto de seleccionar poder
            txtSelectPower.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// Compramos el boton con oro
    /// </summary>
    /// <param name="showCompulsoryAd"></param>
    public void BuyPower(bool showCompulsoryAd)
    {
        //Le restamos a oro al player (si no lo ha conseguido con el video)
        if (showCompulsoryAd && priceBuy > 0 && SemiSingleton<PlayerManager>.Instance.GetNGold() >= priceBuy)
        {
            // Gold is taken only on the normal buy path (showCompulsoryAd true) and only while the
            // player can still afford the price. The video path calls BuyPower(false) and pays
            // nothing.
            SemiSingleton<PlayerManager>.Instance.SubstractGold(priceBuy);
        }

        //Dependiendo de que tipo de power sea
        if (powers[_btPowerSelected].isSpell == true)
        {
            //Agregamos el spell al inventario
            SemiSingleton<InventoryManager>.Instance.AddSpell((Spell)powers[_btPowerSelected]);
        }
        else
        {
            //Si no es spell asignamos el talento
            SemiSingleton<InventoryManager>.Instance.AddTalent((Talent)powers[_btPowerSelected]);
        }

        //Llamamos al rewardsystem para avisar que se consigue un poder
        Singleton<MissionManager>.Instance.AddToMission(MissionType.GetPower, MissionInfo.None);
        //Si se colocara el ad obligatorio detrar del boton
        if (showCompulsoryAd)
        {
            //Si el item esta comprado
            if (Singleton<SaveManager>.Instance.saveData.VisionaryItemBought)
            {
                // Owning this item skips the interstitial, and the reward screen opens straight
                // away.
                CompulsoryAd_OK();
            }
            else
            {
                // Both the success and failure callbacks open the reward screen. The power has
                // already been added above, so the outcome of the ad does not change what the
                // player gets.
                Singleton<AdManager>.Instance.ShowInterstitial(CompulsoryAd_OK, CompulsoryAd_FAIL);
            }
        }
        else
        {
            CompulsoryAd_OK();
        }
    }

    /// <summary>
    /// Adquieres el poder gratis
    /// </summary>
    public void AcquirePower()
    {
        //Agregamos el poder en el inventario
        //Dependiendo de que tipo de power sea
        if (powers[_btPowerSelected].isSpell == true)
        {
            //Agregamos el spell al inventario
            SemiSingleton<InventoryManager>.Instance.AddSpell((Spell)powers[_btPowerSelected]);
        }
        else
        {
            //Si no es spell asignamos el talento
            SemiSingleton<InventoryManager>.Instance.AddTalent((Talent)powers[_btPowerSelected]);
        }

        // Acquiring grants the power without gold or ads and opens the reward screen directly.
        SemiSingleton<InGameUI>.Instance.OpenReward(powers[_btPowerSelected]);
    }

    /// <summary>
    /// Avisamos al inGameUI para descartar la pantalla de reward cuando se muestra el poder y se pasa al siguiente nivel
    /// </summary>
    public void CancelAndStartNewLvl()
    {
        SemiSingleton<InGameUI>.Instance.DiscardReward();
    }

    /// <summary>
    /// Metodo de apertura del reward si se ha acabado has dado el video o la publi
    /// </summary>
    private void CompulsoryAd_OK()
    {
        SemiSingleton<InGameUI>.Instance.OpenReward(powers[_btPowerSelected]);
    }

    /// <summary>
    /// Metodo de apertura del reward si ha fallado el ad
    /// </summary>
    private void CompulsoryAd_FAIL()
    {
        SemiSingleton<InGameUI>.Instance.OpenReward(powers[_btPowerSelected]);
    }

    /// <summary>
    /// Avisamos al admanager de mostrar el anuncio para el poder
    /// </summary>
    public void WatchAddForPower()
    {
        // Only the success callback grants the power, through BuyPower(false), which takes no gold
        // and shows no interstitial.
        Singleton<AdManager>.Instance.ShowRewardBasedVideo(WatchAddForPower_OK, WatchAddForPower_FAIL, WatchAddForPower_FAIL);
    }

    /// <summary>
    /// Avisamos que el anuncio ha acabado y se premia cerrando el panel dandonos el poder y contando en elo
    /// </summary>
    private void WatchAddForPower_OK()
    {
        BuyPower(false);
    }

    /// <summary>
    /// Avisamos que el anuncio ha fallado
    /// </summary>
    private void WatchAddForPower_FAIL()
    {
    }

    /// <summary>
    /// Devolvemos el boton segun su posicion
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    GameObject GetButtonFromPosition(int pos)
    {
        if (pos == 1)
        {
            return btPower[0];
        }
        else if (pos == 2)
        {
            return btPower[1];
        }
        else if (pos == 3)
        {
            return btPower[2];
        }

        return null;
    }

    #endregion
}
