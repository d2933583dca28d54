/*
 * An immutable holder for two interval values and two spacing values, all set once in the
 * constructor.
 */
using UnityEngine;

public class IntervalInfo
{
    public readonly float IntervX;
    public readonly float IntervY;
    public readonly float SpaceX;
    public readonly float SpaceY;


    public IntervalInfo(float intervalX, float intervalY, float spaceX, float spaceY) {
        IntervX = intervalX;
        IntervY = intervalY;
        SpaceX = spaceX;
        SpaceY = spaceY;
    }
}
