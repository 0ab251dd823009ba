/*
 * Provides an integer value that is changed by dragging the mouse horizontally, clamped to
 * MinValue..MaxValue and mirrored into a child Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderHandler : MonoBehaviour
{
    public int MinValue = 0;
    public int MaxValue = 100;
    public int StartValue;
    public float Sensitivity = 1f;

    private Text _Text;
    private int _Value;
    private int _DragStartValue;
    private float _DragOriginX = -1;
    private float _DragOriginY = -1;

    private void Start ()
    {
        _Text = GetComponentInChildren<Text>();
        // Start must run first, because the Value setter writes to _Text.
        Value = StartValue;
    }
	
	private void Update ()
    {
        // Only the upper bound is enforced again here, which covers MaxValue being lowered while
        // running.
        if (Value > MaxValue)
            Value = MaxValue;
    }

    public void OnBeginDrag()
    {
        _DragStartValue = Value;
        _DragOriginX = Input.mousePosition.x;
        _DragOriginY = Input.mousePosition.y;
    }

    public void OnDrag()
    {
        // The value is the start value plus the horizontal drag scaled by Sensitivity.
        // Convert.ToInt32 rounds half to even, so Sensitivity 0.5 and a 37 px drag give +18.
        Value = _DragStartValue + System.Convert.ToInt32(Sensitivity * (Input.mousePosition.x - _DragOriginX));        
    }

    public int Value
    {
        get { return _Value; }
        private set
        {
            _Value = Mathf.Clamp(value, MinValue, MaxValue);
            _Text.text = _Value.ToString();
        }
    }
}
