using UnityEngine;

// Fits the height of a scroll's content to the rows of its children
public class DynamicScrollFitter : MonoBehaviour
{
    public RectTransform content;
    public int columns = 1;
    public float cellHeight = 100f;
    public float spacing = 10f;
    public float minHeight;

    public void ChangeSize()
    {
        int rows = Mathf.CeilToInt((float)content.childCount / columns);
        float height = rows * cellHeight + Mathf.Max(rows - 1, 0) * spacing;
        if (height < minHeight)
            height = minHeight;
        content.sizeDelta = new Vector2(content.sizeDelta.x, height);
    }

    // Back to the top of the list
    public void SetPosition()
    {
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0f);
    }
}
