/*
 * Wraps the required Slider. Awake caches the Slider and subscribes OnValueChanged, so Set, Get
 * and GetNormalized work only after Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class ProgressBar : MonoBehaviour
{
    Slider slider;
    float min;
    float max;
    float val;
    public void Set(float min,float max,float val)
    {
        this.min = min;
        this.max = max;
        this.val = val;
        slider.minValue = this.min;
        slider.maxValue = this.max;
        slider.value = this.val;
    }

    public float Get()
    {
        return slider.value;
    }

    public float GetNormalized()
    {
        // normalizedValue maps the value into 0..1 between min and max; for example, min 0, max 10
        // and value 5 give 0.5.
        return slider.normalizedValue;
    }


    public void OnValueChanged(float f)
    {

    }
    private void Awake()
    {
        slider = GetComponent<Slider>();
        slider.onValueChanged.AddListener(OnValueChanged);
    }
}
