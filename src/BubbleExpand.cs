using UnityEngine;

/// <summary>
/// Grows the bubble's scale over time up to maxScale. Start sets it back to startScale, so
/// TapToPlay can restart the bubble when the game begins.
/// </summary>
public class BubbleExpand : MonoBehaviour
{
    [Header("Expand Settings")]
    public float startScale = 5f;
    public float maxScale = 12f;
    public float expandSpeed = 0.5f;

    public void Start()
    {
        transform.localScale = new Vector3(startScale, startScale, 1f);
    }

    void Update()
    {
        float scale = Mathf.Min(transform.localScale.x + expandSpeed * Time.deltaTime, maxScale);
        transform.localScale = new Vector3(scale, scale, 1f);
    }
}
