/*
 * Maps a resistance level stored as a float to a short label: 1 gives "Low", 2 "Med", 3 "High",
 * anything else "None".
 */
using UnityEngine;

public class FloatToResistanceLevelValueConverter : ValueConverter
{
    public override object Convert(object source)
    {
        float value = (float)source;
        if (value == 1f)
        {
            return "Low";
        }
        else if (value == 2f)
        {
            return "Med";
        }
        else if (value == 3f)
        {
            return "High";
        }
        else
        {
            return "None";
        }
    }
}
