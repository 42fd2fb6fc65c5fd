/*
 * An image whose width follows how far Value lies between Min and Max; each setter and SetProgress
 * recomputes the width at once.
 */
using UnityEngine;

public class iGUICGProgressBar : iGUI.iGUIImage
{
	private float _min = 0.0f;
	private float _value = 0.0f;
	private float _max = 100.0f;

	public float Min
	{
        get { return _min; }
        set 
		{
			_min = value;
			ComputeWidth();
		}
	}

	public float Max
	{
        get { return _max; }
        set 
		{
			_max = value;
			ComputeWidth();
		}
	}

	public float Value
	{
        get { return _value; }
        set 
		{
			_value = value;
			ComputeWidth();
		}
	}

    public float Ratio
    {
        get
        {
            // Example: min 0, max 200, value 50 gives 0.25; values outside the range clamp to 0 or
            // 1.
            float ratio = (_value - _min) / (_max - _min);
            ratio = Mathf.Min(Mathf.Max(0, ratio), 1);
            return ratio;
        }
        // Not clamped, so the stored Value can leave the range while the drawn width stays
        // clamped.
        set
        {
            _value = _min + (_max - _min) * value;
            ComputeWidth();
        }
    }

    /// <summary>
    /// Sets all three before a single width update.
    /// </summary>
    public void SetProgress(float min, float max, float value)
    {
        _min = min;
        _max = max;
        _value = value;

        ComputeWidth();
    }

    private void ComputeWidth()
    {
        this.setWidth(this.Ratio);
    }
}
