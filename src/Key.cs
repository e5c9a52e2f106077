/*
 * Holds one saved value as text plus a type tag and turns it back into a bool, number or string.
 */
using UnityEngine;

[System.Serializable]
public class Key
{
  private string value;
  private KeyTypes keyType;

  public object GetValue()
  {
    switch (keyType)
    {
      case KeyTypes.BOOL:
        return value[0] == '1';

      case KeyTypes.FLOAT:
        // Digits are summed by place value, e.g. "12" gives 1·10 + 2 = 12; other characters are
        // skipped but still use up a place.
        float result = 0f;
        int power = value.Length;
        foreach (char symbol in value)
        {
          power--;
          if (char.IsDigit(symbol))
            result += (symbol - '0') * Mathf.Pow(10f, power);
        }
        return result;

      case KeyTypes.STRING:
        return value;

      default:
        return null;
    }
  }

  private enum KeyTypes
  {
    BOOL,
    FLOAT,
    STRING
  }
}
