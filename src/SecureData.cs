/*
 * Abstract base that carries only a public int dataVersion for subclasses.
 */
using UnityEngine;

public abstract class SecureData
{
    public int dataVersion;
}
