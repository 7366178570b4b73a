using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Text;
using UnityEngine.Events;

public class SpellShortcutManagerUI : MonoBehaviour
{
    #region Variables

    #region Design Variables
    [Header("Design variables")]
    /// <summary>
    /// Ancho de celda
    /// </summary>
    public float tamCellX;

    /// <summary>
    /// Alto de celda
    /// </summary>
    public float tamCellY;

    /// <summary>
    /// Cantidad de filas maxima
    /// </summary>
    public int maxNumRows;

    /// <summary>
    /// Cantidad de columnas maxima
    /// </summary>
    public int maxNumColums;
    #endregion

    #region Unity Editor Variables

    [Header("Programmer variables")]
    /// <summary>
    /// Prefab del boton
    /// </summary>
    public GameObject prefabButton;

    /// <summary>
    /// Cantidad de poderes
    /// </summary>
    private int numPowers;

    /// <summary>
    /// Cantidad de poderes anterior
    /// </summary>
    private int previousNumPowers;

    /// <summary>
    /// Cantidad filas anterior
    /// </summary>
    private int previousNumRows = 1;
    #endregion
    #endregion

    #region Methods
    private void Start()
    {
        CreatePanel();

        // The panel is built while active and then hidden. OnEnable pops it in from scale zero
        // each time it is shown.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Emparejamos los hechizos con los botones del panel de shortcuts
    /// </summary>
    public void CreatePanel()
    {
        //Gestionamos el ancho y altura del panel
        numPowers = SemiSingleton<InventoryManager>.Instance.acquiredSpells.Length;
        float columns = numPowers;
        // The row count uses integer division before the float conversion. For example, 7 spells
        // with maxNumColums 3 give (6 / 3) + 1 = 3 rows. With 0 spells, -1 / 3 truncates to 0,
        // giving 1 row. Columns are the spell count capped at maxNumColums.
        float rows = ((numPowers - 1) / maxNumColums) + 1;
        if (numPowers > maxNumColums)
        {
            //Si tiene columnas todas rellenas la anchura se reincia a la maxima
            columns = maxNumColums;
        }
        //Calculamos el alto y el ancho del panel
        float tamX = tamCellX * columns;
        float tamY = tamCellY * rows;

        //Colocamos el tamaño del panel
        RectTransform panelRectTrans = GetComponent<RectTransform>();
        if (panelRectTrans)
        {
            panelRectTrans.sizeDelta = new Vector2(tamX, tamY);
        }

        // Child 0 is the template row, which is why previousNumRows starts at 1. Only rows beyond
        // those already built are cloned, and rows are never removed.
        GameObject row = transform.GetChild(0).gameObject;
        //Creamos las files
        for (int i = previousNumRows; i < rows; i++)
        {
            var newRow = Instantiate(row, transform);
            newRow.name = "Row" + i;
            //La fila nueva empieza sin las celdas de la primera
            for (int j = 0; j < newRow.transform.childCount; j++)
            {
                // Destroy takes effect at the end of the frame, so childCount stays fixed and
                // indexing by j reaches every copied cell.
                Destroy(newRow.transform.GetChild(j).gameObject);
            }
        }
        previousNumRows = (int)rows;

        //Empezamos a colocar las celdas. Recorremos los spells
        var spellsArray = SemiSingleton<InventoryManager>.Instance.acquiredSpells;
        var sb = new StringBuilder(30);
        // Cells are added only for spells past previousNumPowers, so acquiredSpells must only grow
        // and keep its order between calls. Cell i goes into row i / maxNumColums.
        for (int i = previousNumPowers; i < numPowers; i++)
        {
            //Creamos el ShortcutButton Prefab
            GameObject hechizoCell = Instantiate(prefabButton, transform.GetChild(i / maxNumColums).transform);
            hechizoCell.name = "btPower_" + spellsArray[i].name;
            //Le asignamos un sprite
            hechizoCell.transform.GetChild(1).GetComponent<Image>().sprite = spellsArray[i].iconShorcut;
            //Creamos una cadena con stringbuilder
            sb.Length = 0;
            if (spellsArray[i].manaCost > 0)
            {
                sb.Append(spellsArray[i].manaCost + " <sprite=5>  ");
            }
            if (spellsArray[i].lifeCost > 0)
            {
                sb.Append(spellsArray[i].lifeCost + " <sprite=6>");
            }
            hechizoCell.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = sb.ToString();
            // pos is a per-iteration copy; the click handler would otherwise see the loop
            // variable's final value.
            int pos = i;
            hechizoCell.GetComponent<Button>().onClick.AddListener(() =>
            {
                PressButton(pos);
            });
        }

        previousNumPowers = numPowers;
    }

    /// <summary>
    /// Equipa el spell, cierra el panel
    /// </summary>
    /// <param name="pos">Indice del arrai de spells</param>
    public void PressButton(int pos)
    {
        //Comprobamos las pulsaciones de los botones de los spells
        //Protecciones
        if (pos >= 0 && pos < numPowers)
        {
            var spell = SemiSingleton<InventoryManager>.Instance.acquiredSpells[pos];
            //Antes de llamar a changeSpell, comprobamos que el spell pulsado no sea el equippedSpell.
            if (spell != SemiSingleton<InventoryManager>.Instance.equippedSpell)
            {
                SemiSingleton<InventoryManager>.Instance.ChangeSpell(spell);
            }

            ClosePanel();
        }
    }

    private void OnEnable()
    {
        gameObject.transform.localScale = new Vector3(0, 0, 0);
        LeanTween.scale(gameObject, new Vector3(1, 1, 1), 0.3f).setEaseOutBack();
    }

    public void ClosePanel()
    {
        LeanTween.scale(gameObject, new Vector3(0, 0, 0), 0.3f).setEaseInBack().setOnComplete(() =>
        {
            gameObject.SetActive(false);
        });

    }
    #endregion
}
