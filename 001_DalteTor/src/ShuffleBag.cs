/*
 * Returns added ints in random order without repeats until a round ends. Next picks from the
 * undrawn prefix 0..currentPosition, swaps the pick to the end of that prefix and shrinks it. Add
 * resets the position, so adding mid-round restarts the round.
 */
using System;
using System.Collections.Generic;


public class ShuffleBag
{
    private List<int> data;
    private int currentItem;
    private int currentPosition = -1;

    private Random random = new Random();
    public ShuffleBag(int initCapacity)
    {
        data = new List<int>(initCapacity); //initialize the capacity

    }

    int Capacity { get { return data.Capacity; } }

    public int Size { get { return data.Count; } }

    public void Add(int item, int amount)
    {
        for (int i = 0; i < amount; i++)
        {

            data.Add(item);
        }

        currentPosition = Size - 1;
    }

    public int Next()
    {
        // With one item left, it returns data[0] and refills the bag; on an empty bag, data[0]
        // throws.
        if (currentPosition < 1)
        {
            currentPosition = Size - 1;
            currentItem = data[0];
            return currentItem;
        }

        // Next(n) returns 0..n-1. The pick comes from 0..currentPosition and is swapped into
        // the drawn tail.
        int pos = random.Next(currentPosition + 1);
        currentItem = data[pos];
        data[pos] = data[currentPosition];
        data[currentPosition] = currentItem;
        currentPosition--;
        return currentItem;

    }

}
