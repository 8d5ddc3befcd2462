/*
 * Holds an integer value bounded by a maximum and raises OnMaxValueChange and OnValueChange when
 * either is changed through ChangeMaxValue or ChangeValue.
 */
using UnityEngine;
using UnityEngine.Events;

public class CharacterAttribute
{
    private int _Value;

    private int _MaxValue;

    public UnityAction<int> OnValueChange;

    public UnityAction<int> OnMaxValueChange;

    public CharacterAttribute(int maxValue = 0, int _value = 0, UnityAction<int> MaxValueChangeEvent = null, UnityAction<int> ValueChangeEvent = null)
    {
        this._MaxValue = maxValue;
        // The starting value is clamped to [0, maxValue], e.g. (10, 15) starts at 10; the
        // constructor fires no callbacks.
        this._Value = Mathf.Clamp(_value, 0, maxValue);
        this.OnMaxValueChange = MaxValueChangeEvent;
        this.OnValueChange = ValueChangeEvent;
    }

    public int GetValue()
    {
        return _Value;
    }

    public int GetMaxValue()
    {
        return _MaxValue;
    }

    public void ChangeMaxValue(int value)
    {
        // The argument is a delta, and the result is kept between 0 and 9999.
        this._MaxValue = Mathf.Clamp(this._MaxValue + value, 0, 9999);
        if (OnMaxValueChange != null)
        {
            OnMaxValueChange(_MaxValue);
        }
        if (this._Value > this._MaxValue)
        {
            // The positive difference pushes the sum past the cap, so the clamp lands on the new
            // maximum: with max 10 and value 10, ChangeMaxValue(-4) gives max 6, then
            // ChangeValue(4) clamps 14 to 6.
            ChangeValue(this._Value - this._MaxValue);
        }
    }

    public void ChangeValue(int value)
    {
        // A zero delta returns without firing OnValueChange; a nonzero delta fires it even when
        // clamping leaves the value unchanged.
        if (value == 0)
        {
            return;
        }
        this._Value = Mathf.Clamp(this._Value + value, 0, this._MaxValue);

        if (OnValueChange != null)
        {
            OnValueChange(_Value);
        }
    }

}
