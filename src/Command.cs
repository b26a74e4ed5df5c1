/*
 * Abstract base for commands whose Execute does nothing unless a subclass overrides it.
 */
using UnityEngine;

public abstract class Command
{
    public virtual void Execute()
    {
        
    }
}
