/*
 * Mirrors a ScrollRect's vertical position onto a Slider: the view is reset to the top on start
 * and each re-enable, UpdateScrollbar copies the position when called, and drag callbacks track
 * whether the user is dragging.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollbarScript : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public Slider slider;
    
    private bool _scrolling, _init;

    private void Awake()
    {

    }

    private void Start()
    {
        Init();

        _init = true;
    }

    private void OnEnable()
    {
        if(_init)
        {
            Init();
        }
    }

    public void Init()
    {
        // A normalized vertical position of 1 is the top of the content.
        GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
        slider.value = GetComponent<ScrollRect>().verticalNormalizedPosition;
    }

    public void OnBeginDrag(PointerEventData data)
    {
        _scrolling = true;
    }

    public void OnEndDrag(PointerEventData data)
    {
        _scrolling = false;
    }

    public void UpdateScrollbar()
    {
        slider.value = GetComponent<ScrollRect>().verticalNormalizedPosition;
    }

    public bool GetIsScrolling()
    {
        return _scrolling;
    }
}
