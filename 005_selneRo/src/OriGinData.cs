/*
 * Holds three particle start values (speed, size and gravity modifier), which are set together
 * through the constructor in that order.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OriGinData
{
    public float startSpeed;
    public float startSize;
    public float gravityModifier;
    public OriGinData(float arg1, float arg2, float arg3)
    {
        this.startSpeed = arg1;
        this.startSize = arg2;
        this.gravityModifier = arg3;
    }
}
