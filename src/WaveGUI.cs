/*
 * Shows a wave's faction sprite and its ETA, with children switched on and off through Visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveGUI : MonoBehaviour
{
    public bool Visible { get; set; }

    public Sprite FactionSprite
    {
        set { _FactionImage.sprite = value; }
    }

    public float ETA
    {
        // The cast truncates, so 12.9 is shown as "ETA: 12".
        set { _ETA.text = string.Format("ETA: {0}", (int)value); }
    }

    private Image _FactionImage;
    private Text _ETA;

    private void Awake()
    {
        _FactionImage = GetComponentInChildren<Image>();
        _ETA = GetComponentInChildren<Text>();
    }

    private void Update()
    {
        for (int index = 0; index < transform.childCount; index++)
        {
            // Only the children are toggled, so this root object stays active and its Update keeps
            // running.
            transform.GetChild(index).gameObject.SetActive(Visible);
        }
    }
}
