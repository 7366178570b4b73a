/*
 * Lets the player type a hero name and pick one of two portraits, keeping both in SaveManager's
 * saveData. OnEnable loads the saved portrait choice and repaints, Start restores a saved name,
 * and OnValueChange uppercases the text and shows the done button only while the field is
 * non-empty. The choice lives in _selectedSir until a done handler copies it and the name into
 * saveData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HeroNameUI : MonoBehaviour
{
    public InputField input;
    public GameObject btDone;
    public Image imgSir, imgLady;
    public GameObject lightSir, lightLady;
    public GameObject bntOther;

    /// <summary>
    /// Dark tint applied to whichever portrait is not selected; the chosen one is set to plain
    /// white.
    /// </summary>
    private Color unselectedColor = new Color(0.09411765f, 0.12941177f, 0.16470589f);
    
    //False es LadyKnight
    private bool _selectedSir = true; 
    void Start()
    {
        if(Singleton<SaveManager>.Instance.saveData.HeroName != string.Empty)
        {
            input.text = Singleton<SaveManager>.Instance.saveData.HeroName;
            btDone.SetActive(true);
        }
        else 
        {
            btDone.SetActive(false);
        }
        
    }
    
    private void OnEnable()
    {
        _selectedSir = Singleton<SaveManager>.Instance.saveData.isSir;
        UpdateUI();
    }

    public void OnValueChange()
    {
        //Upper case all words
        input.text = input.text.ToUpper();
        
        if(input.text != string.Empty )
        {
            btDone.SetActive(true);
        }
        else 
        {
            btDone.SetActive(false);
        }
    }

    /// <summary>
    /// Writes the name and the choice with no empty check and without calling SaveLocal.
    /// </summary>
    public void OnNameDoneTutorial()
    {
        Singleton<SaveManager>.Instance.saveData.HeroName = input.text;
        Singleton<SaveManager>.Instance.saveData.isSir = _selectedSir;
    }

    /// <summary>
    /// Ignores an empty name; otherwise it stores both values, opens the camp when the menu manager
    /// reports coming from the hero screen, then calls SaveLocal.
    /// </summary>
    public void OnNameDone()
    {
        if(input.text != string.Empty)
        {
            Singleton<SaveManager>.Instance.saveData.HeroName = input.text;
            Singleton<SaveManager>.Instance.saveData.isSir = _selectedSir;
            if (SemiSingleton<UIMenuManager>.Instance.GetComingFromMyHero())
            {
                SemiSingleton<UIMenuManager>.Instance.OpenCamp();
            }
            Singleton<SaveManager>.Instance.SaveLocal();
        }
    }


    public void SetSirSelected(bool value)
    {
        _selectedSir = value;
        UpdateUI();
    }

    public void ChangeSelected()
    {
        _selectedSir = !_selectedSir;
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (_selectedSir)
        {
            imgSir.color = Color.white;
            imgLady.color = unselectedColor;
            lightSir.SetActive(true);
            lightLady.SetActive(false);
            // Mirrors the switch button horizontally while the first portrait is selected; the
            // other branch restores normal scale.
            bntOther.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            imgSir.color = unselectedColor;
            imgLady.color = Color.white;
            lightSir.SetActive(false);
            lightLady.SetActive(true);
            bntOther.transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
