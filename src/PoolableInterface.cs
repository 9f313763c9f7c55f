/*
 * Base with overridable Kill and Finished hooks; by default Kill does nothing and Finished reports
 * true.
 */
using UnityEngine;

public class PoolableInterface : BaseBehaviour {

	public virtual void Kill()
	{
	}

	public virtual bool Finished ()
	{
		return true;
	}
}
