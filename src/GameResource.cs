/*
 * Holds a comparable value clamped to the range from min to max. It calls the change callback only
 * when the clamped value differs from the stored one, and once at construction with the starting
 * value. For Money (0 to 9999), setting 10050 stores 9999 and fires the callback; setting 10050
 * again stores 9999 with no callback.
 */
using System;

public class GameResource<T> where T : IComparable
{
    protected T minValue;
    protected T maxValue;

    public GameResource(T startingValue, T min, T max, Action<T> onValueChange = null)
    {
        minValue = min;
        maxValue = max;
        _value = startingValue;

        OnValueChange = onValueChange;
        if(OnValueChange != null)
        {
            OnValueChange(_value);
        }
    }

    private Action<T> OnValueChange;

    private T _value;
    public T Value
    {
        get
        {
            return _value;
        }

        set
        {
            T currValue = _value;

            T tempValue = value;

            // The max is applied before the min, so a range with min above max would resolve to
            // min.
            int result = tempValue.CompareTo(maxValue);
            if (result > 0)
            {
                tempValue = maxValue;
            }

            result = tempValue.CompareTo(minValue);
            if (result < 0)
            {
                tempValue = minValue;
            }

            // The callback runs before _value is assigned, so reading Value inside the callback
            // still returns the old value.
            if(tempValue.CompareTo(currValue) != 0)
            {
                if (OnValueChange != null)
                {
                    OnValueChange(tempValue);
                }
            }

            _value = tempValue;
        }
    }

    /// <summary>
    /// Lets a resource be used where a plain T is expected, for example comparing
    /// EmploymentStanding.Value with an enum member.
    /// </summary>
    public static implicit operator T(GameResource<T> val)
    {
        return val.Value;
    }
}
