/*
 * Counts calls to CalculateFPS and turns that count into frames per second once more than
 * updateInterval milliseconds have passed. For example, 61 calls over 1016 ms gives about 60.04.
 * Between samples it returns the last rate, and IsChanged reports false.
 */
using System;

public class FrameRateCalc
{
    private int frames = 0;
    private double frameRate = 0;
    private bool isChanged = false;
    private DateTime startTime = DateTime.Now;

    public double updateInterval = 1000;

    public double CalculateFPS()
    {
        DateTime endTime = DateTime.Now;
        double elapsedTime = ( endTime - startTime ).TotalMilliseconds;
        ++frames;

        if (elapsedTime > this.updateInterval)
        {
            frameRate = frames / elapsedTime * 1000;
            frames = 0;
            startTime = endTime;
            isChanged = true;
        }
        else
        {
            isChanged = false;
        }
        return frameRate;

    }

    public bool IsChanged()
    {
        return isChanged;
    }
}
