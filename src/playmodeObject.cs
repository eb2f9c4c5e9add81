/*
 * Holds two play-mode settings as public fields, with no behaviour.
 */
using JetBrains.Annotations;
using UnityEngine;

public class playmodeObject
{
    public int tickOn;
    public int allOneColor = 1;

}
