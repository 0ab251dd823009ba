/*
 * Springs a UI Slider back towards 0 after release and stretches an optional connector image to
 * follow the value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderSnapBack : MonoBehaviour
{
    [Range(0.1f, 10f)]
    public float Speed = 3;
    public Image RotationStickConnection;

    private Slider _Slider;
    private bool _Active;

    public void OnPointerDown()
    {
        // Pressing the slider stops the spring so that the user controls the value. Releasing
        // restarts it.
        _Active = false;
    }

    public void OnPointerUp()
    {
        _Active = true;
    }

	private void Awake ()
    {
        _Slider = GetComponent<Slider>();
	}
	
	private void Update ()
    {
	    if (_Active)
        {
            // Each frame removes a Speed * deltaTime share of the value, for example 5% per frame
            // at Speed 3 and 60 fps. Snapping stops once the value is within 1% of maxValue.
            _Slider.value = Mathf.Lerp(_Slider.value, 0, Speed * Time.deltaTime);
            if (Mathf.Abs(_Slider.value / _Slider.maxValue) < 0.01f)
                _Active = false;
        }

        if (RotationStickConnection != null)
        {
            // The value is divided by 7 both to scale the connector and to offset it from its
            // parent, so a value of 7 gives x scale 1 and a 1-unit shift.
            RotationStickConnection.transform.localScale = new Vector3(_Slider.value / 7f, 1f, 1f);
            RotationStickConnection.transform.position = RotationStickConnection.transform.parent.transform.position + new Vector3(_Slider.value / 7f, 0f, 0f);
        }
	}
}
