using UnityEngine;

/// <summary>
/// Base for pooled objects: the pool calls PoolAdded, PoolPicked, PoolDrop and Reset, which default
/// to no-ops.
/// </summary>
public class BaseBehaviour : MonoBehaviour
{
    public virtual void PoolAdded()
    {
        // do nothing
    }

    public virtual void PoolPicked()
    {
        // do nothing
    }

    public virtual void PoolDrop()
    {
		// do nothing
    }
	
    public virtual void Reset()
    {
        // do nothing
    }

	protected virtual void Start()
    {
        // do nothing
	}
	
	protected virtual void Update()
    {
        // do nothing
    }
}
